// Missing own class (BriveMex): the persistent singleton base of the Gen B managers, written from its callers
// (ValbeTiaGameManager, LobbyServiceManager, PopupManager, the tournament managers) and the older UtilityBox.Singleton<T>.
using UnityEngine;

namespace BriveMex
{
    /// <summary>
    /// One live instance per type, kept across scene loads. Instance finds a scene copy first and
    /// otherwise creates a GameObject carrying T; a second copy destroys itself in Awake.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        // Awake runs inside AddComponent and already sets _instance.
                        T component = go.AddComponent<T>();
                        if (_instance == null)
                        {
                            _instance = component;
                        }
                    }
                }
                return _instance;
            }
        }

        public static bool IsAlive
        {
            get { return _instance != null; }
        }

        public static void DestroySingleton()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
            }
            _instance = null;
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
            else if (_instance != this)
            {
                Debug.LogWarning("Singleton: a second " + typeof(T).Name + " is destroyed.");
                Destroy(gameObject);
                return;
            }

            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
