using UnityEngine;

namespace SolveTia
{
    /// <summary>
    /// Single-instance base for the inspector. It defines no Awake: subclasses call awake() from
    /// their own Awake.
    /// </summary>
    public class VELTEREL_Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                return _instance;
            }
        }

        // A second copy destroys its own GameObject.
        protected void awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this as T;
        }
    }
}
