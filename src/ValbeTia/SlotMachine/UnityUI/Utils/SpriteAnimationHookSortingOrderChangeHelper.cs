/*
 * Changes a SpriteRenderer's sorting order when the linked Sprite2DAnimation reports playing a key
 * that matches a configured entry. Awake hooks the play notification and records the renderer's
 * starting order.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteAnimationHookSortingOrderChangeHelper : MonoBehaviour
    {
        [SerializeField]
        Sprite2DAnimation animationComponent;
        [SerializeField]
        SpriteRenderer spriteComponent;
        [SerializeField]
        Properties[] propertieses;

        [Serializable]
        public class Properties
        {
            public string key;
            public int destinatedLayerOrder;
        }

        int defaultSortingOrder;

        private void Awake()
        {
            animationComponent.onAnimationPlay += OnAnimationPlayed;
            // Recorded before any play notification can change the order, so it always holds the
            // order set in the scene.
            defaultSortingOrder = spriteComponent.sortingOrder;
        }

        void OnAnimationPlayed(string targetKey)
        {
            // Every entry is checked. If several entries share the played key, the last one in the
            // array decides the order. A key with no match leaves the order unchanged.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].key == targetKey)
                {
                    spriteComponent.sortingOrder = propertieses[i].destinatedLayerOrder;
                }
            }
        }

        /// <summary>
        /// Puts back the order recorded in Awake.
        /// </summary>
        void OnAnimationStopped()
        {
            spriteComponent.sortingOrder = defaultSortingOrder;
        }
    }
}
