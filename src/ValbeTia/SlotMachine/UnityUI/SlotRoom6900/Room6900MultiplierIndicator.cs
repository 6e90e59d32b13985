/*
 * Shows the normal-spin multiplier as one highlighted node in a row, and shows it as text in the
 * free spin layout. ResolveResult and LoggedIn keep the latest slot data controller, which later
 * calls read; LoggedIn also highlights the node for the last multiplier. Before each normal spin,
 * the highlight returns to the first node when no respin is pending, and otherwise steps one node
 * on. Layout changes switch between the two displays and set freeSpinMode, which keeps spin
 * requests and win lines away from the node row.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class Room6900MultiplierIndicator : MonoBehaviour
    {
        [SerializeField]
        GenericUnityEventTriggerHandler[] nodes;
        [SerializeField]
        string highlightKey = "Highlight";
        [SerializeField]
        string unHighlightKey = "UnHighlight";
        [SerializeField]
        string activateKey = "Activate";
        [SerializeField]
        GameObject normalSpinIndicatorObject;
        [SerializeField]
        GameObject freeSpinIndicatorObject;
        [SerializeField]
        Transform freeSpinMultiplierLocationTransform;
        [SerializeField]
        GenericUnityEventTriggerHandler freeSpinNode;

        [SerializeField]
        ImageTextHandler freeSpinImageTextHandler;

        /// <summary>
        /// Holds whichever controller ResolveResult or LoggedIn passed last. The free spin paths
        /// read it without a null check, so one of those two must run first.
        /// </summary>
        SlotDataController lastSDC;

        /// <summary>
        /// -1 means no node is highlighted yet; any other value is an index into nodes.
        /// </summary>
        int currentHighlightedIndex = -1;
        bool freeSpinMode = false;
        /// <summary>
        /// Makes the first Reset call after creation do nothing, so a highlight set by
        /// InitIndicator survives it.
        /// </summary>
        bool skipFirstReset = true;

        private void Awake()
        {

        }

        public void ResolveResult(object[] parameter)
        {
            lastSDC = (SlotDataController)parameter[0];
        }

        public void LoggedIn(object[] parameter)
        {   
            // The login event carries the controller as its third parameter, while ResolveResult
            // reads the first.
            lastSDC = (SlotDataController)parameter[2];
            InitIndicator(lastSDC.LastMultiplier);
        }

        public void ReceiveChangeLayout(object[] parameter)
        {
            SlotMachineController.MainLayoutHandler.Layout targetLayout = (SlotMachineController.MainLayoutHandler.Layout)(parameter[0]);
            if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.Normal)
            {
                freeSpinIndicatorObject.SetActive(false);
                normalSpinIndicatorObject.SetActive(true);
                Reset();
                freeSpinMode = false;
            }
            else if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                freeSpinIndicatorObject.SetActive(true);
                normalSpinIndicatorObject.SetActive(false);

                int multiplier = lastSDC.Multiplier;
                // A Multiplier of 0 falls back to LastMultiplier for the text.
                if (multiplier == 0)
                {
                    multiplier = lastSDC.LastMultiplier;
                }
                freeSpinImageTextHandler.SetText(multiplier.ToString());
                freeSpinMode = true;
            }
        }

        public void OnSpinRequested()
        {
            if (freeSpinMode)
            {
                return;
            }
            if (lastSDC == null || lastSDC.GetRespinDataClone.nextRespin == 0)
            {
                Reset();
            }
            else if (lastSDC.GetSubFeatureDataClone.featureType != 1 && lastSDC.GetSubFeatureDataClone.lastFeatureType != 1)
            {
                // During a pending respin, feature type 1 as the current or last feature keeps the
                // highlight in place.
                IncreaseIndicator();
            }
        }

        public void OnShowWinLine()
        {
            if (freeSpinMode)
            {
                freeSpinNode.TriggerEventWithKey("Highlight");
            }
            else
            {
                if (currentHighlightedIndex != -1)
                {
                    nodes[currentHighlightedIndex].TriggerEvent(activateKey);
                }
            }
        }

        public void RefreshFreeSpinMultiplier()
        {
            freeSpinImageTextHandler.SetText(lastSDC.Multiplier.ToString());
        }

        private void Reset()
        {
            if (skipFirstReset)
            {
                skipFirstReset = false;
                return;
            }
            // The first node is already lit, so there is nothing to switch.
            if (currentHighlightedIndex == 0)
            {
                return;
            }
            if (currentHighlightedIndex != -1)
            {
                nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
            }
            currentHighlightedIndex = 0;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }

        private void IncreaseIndicator()
        {
            int targetIndex = currentHighlightedIndex + 1;
            // Stops at the last node. For example, with 5 nodes and node 4 lit, the target 5 is
            // out of range and the highlight stays.
            if (targetIndex >= nodes.Length)
            {
                return;
            }
            else
            {
                if (currentHighlightedIndex != -1 && targetIndex != currentHighlightedIndex)
                {
                    nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
                }
                nodes[targetIndex].TriggerEvent(highlightKey);
                currentHighlightedIndex = targetIndex;
            }
        }

        private void InitIndicator(int targetMultiplier)
        {
            // A multiplier m lights node m-1, e.g. 3 lights nodes[2]. A value of 0 or one above
            // nodes.Length is ignored, and any earlier highlight is not cleared here.
            if (targetMultiplier == 0 || (targetMultiplier - 1) >= nodes.Length)
            {
                return;
            }
            currentHighlightedIndex = (targetMultiplier - 1);
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }
    }
}
