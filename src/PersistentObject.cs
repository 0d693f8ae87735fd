using UnityEngine;

/// <summary>
/// Keeps the first object with the persistent tag and destroys later copies, so reloading a scene
/// does not duplicate it.
/// </summary>
public class PersistentObject : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(this.gameObject);
	}
    // Called when a scene is loaded. 
    void OnLevelWasLoaded(int level)
    {
        GameObject[] goArr = GameObject.FindGameObjectsWithTag(Tags.TagValues[(int) Tags.GameTags.PersistenObject]);
        if (goArr.Length > 1) {
            // Index 0 is kept. Which copy sits first depends on FindGameObjectsWithTag order.
            for (int i = 1; i < goArr.Length; i++) {
                Destroy(goArr[i]);
            }
        }
    }

    void Start () {
	}
}
