/*
 * Moves the anchored positions of a set of RectTransforms by a fixed offset each time Execute is
 * called; with no targets assigned, Awake falls back to this object's own RectTransform.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AnchoredPositionOffsetHelper : MonoBehaviour
    {

        [SerializeField] private Vector2 offsetValue;

        [SerializeField] private RectTransform[] targetRectTransforms;

        private void Awake()
        {
            if(targetRectTransforms == null || targetRectTransforms.Length == 0)
            {
                targetRectTransforms = new RectTransform[] { GetComponent<RectTransform>() };
            }
        }

        /// <summary>
        /// The offset adds up over calls: two calls with offset (10, 0) move each target 20 units
        /// right.
        /// </summary>
        public void Execute()
        {
            for (int i = 0; i < targetRectTransforms.Length; i++)
            {
                targetRectTransforms[i].anchoredPosition += offsetValue;
            }
        }
    }

}
