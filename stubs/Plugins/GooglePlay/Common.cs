// Stand-in for the Android Native (Stan's Assets) common helpers: the scene-singleton base, operation results and the id counter.
using UnityEngine;

namespace SA.Common.Pattern
{
    // A component reached through Instance; created on a kept-alive GameObject on first use.
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if ((MonoBehaviour)instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                    if ((MonoBehaviour)instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool succeeded) { IsSucceeded = succeeded; }
        public bool IsSucceeded { get; }
        public bool IsFailed => !IsSucceeded;
    }
}

namespace SA.Common.Util
{
    // Hands out increasing ids, remembered in PlayerPrefs across runs.
    public static class IdFactory
    {
        const string Key = "SA.Common.Util.IdFactory";

        public static int NextId
        {
            get { int id = PlayerPrefs.GetInt(Key, 0) + 1; PlayerPrefs.SetInt(Key, id); return id; }
        }
    }
}
