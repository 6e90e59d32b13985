// Project class: the one-instance rule of the objects the baccarat game keeps across its scenes (GameImpl, Baccarat_DataManager).
using UnityEngine;

namespace CybeTra
{
    /// <summary>
    /// The instance brought from an earlier scene stays; a scene's own copy goes at once, so
    /// FindObjectOfType finds the live one.
    /// </summary>
    public static class Baccarat_KeptObject
    {
        /// <summary>
        /// Called from Awake: true when self is (now) the kept instance.
        /// </summary>
        public static bool Keep<T>(ref T instance, T self) where T : MonoBehaviour
        {
            if (instance != null && instance != self)
            {
                Object.DestroyImmediate(self.gameObject);
                return false;
            }
            instance = self;
            Object.DontDestroyOnLoad(self.gameObject);
            return true;
        }

        /// <summary>
        /// Called from OnDestroy.
        /// </summary>
        public static void Release<T>(ref T instance, T self) where T : MonoBehaviour
        {
            if (instance == self)
            {
                instance = null;
            }
        }
    }
}
