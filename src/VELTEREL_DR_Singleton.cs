/*
 * Generic singleton base. Instance finds the scene's component of type T under a per-type lock,
 * and creates a persistent GameObject for it when none exists. Awake keeps the first object of
 * each T and destroys later ones; every object still registers with UISplashScreen.
 */
using UnityEngine;

public class VELTEREL_DR_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static object _lock = new object();
	private T[] objs;

	/// <summary>
	/// Static fields of a generic class exist once per T, so each singleton type keeps its own
	/// flag, lock and instance.
	/// </summary>
	private static bool isCreated = false;
    void Awake()
    {
        if (!isCreated)
        {
            isCreated = true;         
        }
        else
        {
            Destroy(gameObject);
        }
        UISplashScreen.RegisterSingleton(this.gameObject);
    }

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // If the scene holds duplicates, an error is logged and the first one found is
                    // cached and returned anyway.
                    if(FindObjectsOfType(typeof(T)).Length>1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                        " - there should never be more than 1 singleton!" +
                        " Reopenning the scene might fix it.");
                        return _instance;
                    }
                    if (_instance == null)
                    {
                        GameObject go = new GameObject();
                        _instance = go.AddComponent<T>();
                        go.name = "(singleton) " + typeof(T).ToString();
                        DontDestroyOnLoad(go);
                        Debug.Log("[Singleton] An instance of " + typeof(T) +
                           " is needed in the scene, so '" + go +
                           "' was created with DontDestroyOnLoad.");
                    }
                }

                return _instance;
            }
        }
    }
}
