using UnityEngine;

/// <summary>
/// Keeps the first object with the persistent tag and destroys later copies, so reloading a scene
/// does not duplicate it.
/// </summary>
public class PersistentObject : MonoBehaviour {

	// The first copy, which persists with its runtime state.
	static GameObject keptObject;

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(this.gameObject);
        if (keptObject == null)
            keptObject = this.gameObject;
	}
    // Called when a scene is loaded. 
    void OnLevelWasLoaded(int level)
    {
        GameObject[] goArr = GameObject.FindGameObjectsWithTag(Tags.TagValues[(int) Tags.GameTags.PersistenObject]);
        if (goArr.Length > 1) {
            // The first copy is kept, wherever FindGameObjectsWithTag lists it.
            for (int i = 0; i < goArr.Length; i++) {
                if (goArr[i] != keptObject)
                    Destroy(goArr[i]);
            }
        }
    }

    void Start () {
	}
}
