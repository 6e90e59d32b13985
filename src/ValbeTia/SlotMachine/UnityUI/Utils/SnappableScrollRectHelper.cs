/*
 * Connects a SnappableScrollRect to a UnityEvent. It reports snapped indices outward and snaps the
 * content when an index comes in. One flag makes the first incoming index after a snap be skipped
 * instead of snapping again.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SnappableScrollRectHelper : MonoBehaviour
    {
        #region inspector
        [SerializeField]
        private SnappableScrollRect component;
        [SerializeField]
        private IntEvent onSnapped;
        #endregion

        private bool overflowBlock = false;

        private void Awake()
        {
            component.SetupCallBacks(OnContentAssigned);
        }

        void OnContentAssigned(int targetIndex)
        {
            // Set before invoking. If a listener of onSnapped calls
            // OverflowPreventionSetContentIndex, that call only clears the flag and does not snap
            // again.
            overflowBlock = true;
            if (onSnapped != null) onSnapped.Invoke(targetIndex);
        }

        public void OverflowPreventionSetContentIndex(int targetIndex)
        {
            // Each snap skips only one incoming index. Later calls snap normally.
            if (overflowBlock)
            {
                overflowBlock = false;
            }
            else
            {
                component.SnapContentHolderByPosIndex(targetIndex);
            }
        }
    }
}
