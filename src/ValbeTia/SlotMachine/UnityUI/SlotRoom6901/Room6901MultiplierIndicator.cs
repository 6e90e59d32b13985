/*
 * Shows a row of multiplier nodes during normal spins and a single text readout during free spins.
 * lastSDC comes from ResolveResult (parameter 0) or LoggedIn (parameter 2) and must be set before
 * InitIndicatorPresentation, the free spin branch of ReceiveChangeLayout or
 * RefreshFreeSpinMultiplier reads it. In normal mode currentHighlightedIndex tracks the lit node:
 * OnSpinRequested resets to node 0 when no respin is pending, or moves up one node when a respin
 * continues and neither feature type is 1. ReceiveChangeLayout swaps the indicator objects and
 * sets freeSpinMode, which turns spin requests into no-ops and sends win highlights to the single
 * free spin node.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901 {
    public class Room6901MultiplierIndicator : MonoBehaviour {
        [SerializeField]
        private GenericUnityEventTriggerHandler[] nodes;
        [SerializeField]
        private GameObject normalSpinIndicatorObject;
        [SerializeField]
        private GameObject freeSpinIndicatorObject;
        [SerializeField]
        private Transform freeSpinMultiplierLocationTransform;
        [SerializeField]
        private GenericUnityEventTriggerHandler freeSpinNode;
        [SerializeField]
        private ImageTextHandler freeSpinImageTextHandler;

        private SlotDataController lastSDC;
        private bool freeSpinMode;
        [SerializeField]
        private string highlightKey = "Highlight";
        [SerializeField]
        private string unHighlightKey = "UnHighlight";
        [SerializeField]
        private string resetKey = "Reset";
        [SerializeField]
        private string winKey = "Win";

        /// <summary>
        /// -1 means no node is lit yet; Reset and IncreaseIndicator both handle that case.
        /// </summary>
        private int currentHighlightedIndex = -1;
        /// <summary>
        /// The first Reset call is swallowed, so the first switch to the normal layout or the first
        /// spin request leaves the nodes untouched.
        /// </summary>
        private bool skipFirstReset = true;

        private void Awake() {
            for(int a = 0; a < nodes.Length; a++) {
                nodes[a].TriggerEventWithKey("Init");
            }
        }

        public void ResolveResult(object[] parameter) {
            lastSDC = (SlotDataController)parameter[0];
        }

        public void LoggedIn(object[] parameter) {
            lastSDC = (SlotDataController)parameter[2];
        }

        public void InitIndicatorPresentation() {
            InitIndicator(lastSDC.LastMultiplier);
        }

        public void ReceiveChangeLayout(object[] parameter) {
            SlotMachineController.MainLayoutHandler.Layout layout = (SlotMachineController.MainLayoutHandler.Layout)parameter[0];
            if(layout == SlotMachineController.MainLayoutHandler.Layout.Normal) {
                freeSpinIndicatorObject.SetActive(false);
                normalSpinIndicatorObject.SetActive(true);
                Reset();
                freeSpinMode = false;
            } else if(layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin) {
                freeSpinIndicatorObject.SetActive(true);
                normalSpinIndicatorObject.SetActive(false);
                int multiplierValue = lastSDC.Multiplier; //歷史倍數購買時必為0.
                // Falls back to LastMultiplier when the current multiplier reads 0.
                if(multiplierValue == 0) {
                    multiplierValue = lastSDC.LastMultiplier;
                }
                freeSpinImageTextHandler.SetText(multiplierValue.ToString());
                freeSpinMode = true;
            }
        }

        public void OnSpinRequested() {
            if(freeSpinMode) {
                return;
            }
            // A missing lastSDC or a nextRespin of 0 resets; otherwise, unless feature type 1 is
            // current or last, the indicator moves up one node.
            if(lastSDC == null || lastSDC.GetRespinDataClone.nextRespin == 0) {
                Reset();
            } else if(lastSDC.GetSubFeatureDataClone.featureType != 1 &&
                lastSDC.GetSubFeatureDataClone.lastFeatureType != 1) {
                IncreaseIndicator();
            }
        }

        public void OnShowWinLine() {
            if(freeSpinMode) {
                freeSpinNode.TriggerEventWithKey("Highlight");
                return;
            }
            if(currentHighlightedIndex != -1) {
                nodes[currentHighlightedIndex].TriggerEvent(winKey);
            }
        }

        public void RefreshFreeSpinMultiplier() {
            freeSpinImageTextHandler.SetText(lastSDC.Multiplier.ToString());
        }

        /// <summary>
        /// Example: with node 3 lit, nodes 1 to 3 get the reset key and node 0 is highlighted. Node
        /// 0 never gets the reset key, and nothing happens when it is already lit.
        /// </summary>
        private void Reset() {
            if(skipFirstReset) {
                skipFirstReset = false;
                return;
            }
            if(currentHighlightedIndex == 0) {
                return;
            }
            if(currentHighlightedIndex != -1) {
                for(int a = 1; a <= currentHighlightedIndex; a++) {
                    nodes[a].TriggerEvent(resetKey);
                }
            }
            currentHighlightedIndex = 0;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }

        /// <summary>
        /// Stops at the last node; from -1 it lights node 0 without unhighlighting anything.
        /// </summary>
        private void IncreaseIndicator() {
            int targetIndex = currentHighlightedIndex + 1;
            if(targetIndex >= nodes.Length) {
                return;
            }
            //UnHighlight targetItem.
            if(currentHighlightedIndex != -1 && targetIndex != currentHighlightedIndex) {
                nodes[currentHighlightedIndex].TriggerEvent(unHighlightKey);
            }
            nodes[targetIndex].TriggerEvent(highlightKey);
            currentHighlightedIndex = targetIndex;
        }

        /// <summary>
        /// A multiplier m lights node m - 1, so 3 lights index 2; 0, or a value past the node
        /// count, leaves the nodes unchanged. It does not unhighlight a node that is already lit.
        /// </summary>
        private void InitIndicator(int targetMultiplier) {
            if(targetMultiplier == 0) {
                return;
            }
            if(targetMultiplier - 1 >= nodes.Length) {
                return;
            }
            currentHighlightedIndex = targetMultiplier - 1;
            nodes[currentHighlightedIndex].TriggerEvent(highlightKey);
        }
    }
}
