/*
 * Reconfigures reels, paylines and the paytable line indicator whenever the main layout changes,
 * ignoring the first notification. In free-spin mode it reads the reel set and row count from the
 * free-spin state, or from the pre-free-spin state when no free spins are recorded. It then
 * activates the matching reel holder, gives its controllers to the reel flow handler and sticks
 * wilds on the marked reels. For any other layout it hides and clears every free-spin holder and
 * restores the base reel controllers and paytable indicator. Line properties then follow the row
 * count, and free-spin bet amounts are refreshed last.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Room7100;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100LayoutSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Room7100ReelResultMutator reelMutator;
        
        [SerializeField]
        private SlotMachineController coreController;

        [SerializeField]
        private ReelFlowHandler reelFlowHandler;

        [SerializeField]
        private LineController lineController;
        
        [SerializeField]
        private ReelController[] baseSpinReelControllers;

        [SerializeField]
        private ReelControllerProperties[] reelControllerProperties;
        
        [Header("Layout custom propertieas")]
        [SerializeField]
        private LineController.LinePropertiesHandler.LineProperties[] fourRowLinePresentProperties;
        
        [SerializeField]
        private LineController.LinePropertiesHandler.LineProperties[] threeRowLinePresentProperties;

        [Header("Paytable")]
        [SerializeField]
        private PaytableController paytableController;
        
        [SerializeField]
        private PaytableLineIndicator PaytableLineIndicator;

        /// <summary>
        /// The first OnLayoutSwitched call is ignored, and every later call is handled.
        /// </summary>
        private bool skipFirst = true;
        
        /// <summary>
        /// Falls back to a SlotMachineController on the same GameObject when none is assigned in
        /// the inspector.
        /// </summary>
        void Awake()
        {
            if (coreController == null)
            {
                coreController = GetComponent<SlotMachineController>();
            }
        }

        /// <summary>
        /// parameters[0] must be a MainLayoutHandler.Layout value.
        /// </summary>
        public void OnLayoutSwitched(object[] parameters)
        {
            if (skipFirst)
            {
                skipFirst = false;
                return;
            }
            
            var mode = (SlotMachineController.MainLayoutHandler.Layout) parameters[0];
            
            // These defaults make the base layout use the four-row line set.
            var reelSetCount = 1;
            var rowCount = 4;
            
            if (mode == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                reelMutator.SetFreeSpinMode(true);
                
                var freeSpinData = coreController.SlotDataHandler.GetFreeSpinDataClone;
                var data = new Room7100PreFreeSpinGame.Data();
                // Free-spin state is used only when it exists, has entries and has a non-zero
                // total count. Otherwise the pre-free-spin state is resolved.
                if (freeSpinData != null && freeSpinData.freeSpinStateData != null && freeSpinData.freeSpinStateData.Count != 0 && freeSpinData.freeSpinTotalCount != 0)
                {
                    data.Resolve(freeSpinData.freeSpinStateData);
                }
                else
                {
                    data.Resolve(coreController.SlotDataHandler.GetPreFreeSpinDataClone.preFreeSpinStateData);
                }

                reelSetCount = data.reelSetCount;
                rowCount = data.totalRow;

                // For example, a state with reelSetCount 2 and totalRow 3 selects the entry
                // configured with reelSetCount 2 and rowCount 3.
                var layoutProperties = GetProperties(reelSetCount, rowCount);

                // With no matching entry, the method returns after the mutator is already in
                // free-spin mode. Line properties and the bet refresh are then left unchanged.
                if (layoutProperties == null) return;

                layoutProperties.reelHolder.SetActive(true);
                // Controllers are replaced before the foreground symbols are refreshed, so the
                // refresh runs against the new reels.
                reelFlowHandler.ReplaceReelControllers(layoutProperties.reelControllers, null);
                reelFlowHandler.RefreshSetupForegroundSymbols(true, null);

                ApplyStickyWilds(layoutProperties.reelHolder, data.GetActivatedWildReelIndexes());
                paytableController.PayLineIndicator = null;
            }
            else
            {
                reelMutator.SetFreeSpinMode(false);
                rowCount = 4;
                // Every free-spin holder is hidden and cleared, whichever one was active.
                for (var i = 0; i < reelControllerProperties.Length; i++)
                {
                    reelControllerProperties[i].reelHolder.SetActive(false);
                    RemoveStickyWilds(reelControllerProperties[i].reelHolder);
                }
                
                reelFlowHandler.ReplaceReelControllers(baseSpinReelControllers, null);
                reelFlowHandler.RefreshSetupForegroundSymbols(true, null);
                paytableController.PayLineIndicator = PaytableLineIndicator;
            }

            // Only the four-row branch updates TotalLines, setting it to the number of four-row
            // line entries.
            if (rowCount == 4)
            {
                lineController.ReplaceLineProperties(fourRowLinePresentProperties);
                coreController.SlotDataHandler.TotalLines = fourRowLinePresentProperties.Length;
            }
            else
            {
                lineController.ReplaceLineProperties(threeRowLinePresentProperties);

            }
            
            // This runs after the line properties are replaced, so the bet refresh follows the new
            // line setup.
            if (mode == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                coreController.RefreshFreeSpinBetAmount();
            }
        }

        /// <summary>
        /// Returns the first entry matching both reel set count and row count, or null.
        /// </summary>
        ReelControllerProperties GetProperties(int reelSetCount, int rowCount)
        {
            for (int i = 0; i < reelControllerProperties.Length; i++)
            {
                if (reelControllerProperties[i].reelSetCount == reelSetCount && reelControllerProperties[i].rowCount == rowCount)
                {
                    return reelControllerProperties[i];
                }
            }

            return null;
        }

        void ApplyStickyWilds(GameObject reelHolder, int[] reelIndexes)
        {
            // Passing true includes presenters on inactive children.
            var stickyReelPresenters = reelHolder.GetComponentsInChildren<ManualVerticalStickyWildReelPresenter>(true);
            for (int i = 0; i < stickyReelPresenters.Length; i++)
            {
                stickyReelPresenters[i].StickWild(reelIndexes);
            }
        }

        void RemoveStickyWilds(GameObject reelHolder)
        {
            // Inactive children are included, which matters here because the holder was
            // deactivated just before this call.
            var stickyReelPresenters = reelHolder.GetComponentsInChildren<ManualVerticalStickyWildReelPresenter>(true);
            for (int i = 0; i < stickyReelPresenters.Length; i++)
            {
                stickyReelPresenters[i].ClearItems();
            }
        }
        
        /// <summary>
        /// One free-spin reel layout, keyed by reel set count and row count, with the holder to
        /// show and the controllers to hand to the reel flow handler.
        /// </summary>
        [System.Serializable]
        public class ReelControllerProperties
        {
            public int reelSetCount;
            public int rowCount;
            public GameObject reelHolder;
            public ReelController[] reelControllers;
        }
    }
}
