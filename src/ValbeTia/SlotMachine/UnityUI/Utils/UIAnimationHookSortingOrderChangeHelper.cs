/*
 * Raises a Canvas to a configured sorting order while a UIImageAnimation plays a matching key, and
 * restores it when the animation stops. Awake subscribes to the play and stop callbacks. It also
 * records the Canvas's starting sortingOrder, which becomes the restore value.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UIAnimationHookSortingOrderChangeHelper : MonoBehaviour
    {
        [SerializeField]
        private UIImageAnimation animationComponent;
        [SerializeField]
        private Canvas canvasComponent;
        [SerializeField]
        private Properties[] propertieses;

        int defaultSortingOrder;

        void Awake()
        {
            animationComponent.onAnimationPlay += OnAnimationPlayed;
            animationComponent.onAnimationStop += OnAnimationStopped;
            // Read once here, so a sortingOrder changed later by other code is not what gets
            // restored.
            defaultSortingOrder = canvasComponent.sortingOrder;
        }

        /// <summary>
        /// When several entries share the key, the last one's order wins. An unmatched key leaves
        /// the Canvas as it is.
        /// </summary>
        void OnAnimationPlayed(string targetKey)
        {
            for (int a = 0; a < propertieses.Length; a++)
            {
                if (propertieses[a].key == targetKey)
                {
                    canvasComponent.overrideSorting = true;
                    canvasComponent.sortingOrder = propertieses[a].destinatedLayerOrder;
                }
            }
        }

        /// <summary>
        /// Runs on every stop, whatever key was played: it turns overrideSorting off and puts back
        /// the order recorded in Awake.
        /// </summary>
        void OnAnimationStopped()
        {
            canvasComponent.overrideSorting = false;
            canvasComponent.sortingOrder = defaultSortingOrder;
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public int destinatedLayerOrder;
        }
    }
}
