/*
 * Runs a staged pick game in which only one group of items is interactive at a time and each pick
 * moves to the next stage. Before showing, it resets items and stage nodes, sizes the pick count
 * and last stage index from the result count, and opens stage 0. Each selected reveal closes the
 * current stage. It then opens the next stage at once or, when configured to wait, leaves that to
 * NotifyCustomPresentationBetweenProgressCompleted after an external presentation.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class ProgressiveSelectionGame : RevealSelectionBase
    {
        [SerializeField]
        private ProgressNode[] progressNodeReferences;
        [SerializeField]
        private bool waitForCustomPresentationBetweenProgress;

        private int currentProgress;
        /// <summary>
        /// Index of the last stage: with 3 results it is 2, and a currentProgress of 3 means every
        /// stage is done.
        /// </summary>
        private int maxProgress;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            for (int i = 0; i < SelectableItemReferences.Length; ++i)
                SelectableItemReferences[i].FireState("Reset");

            for (int i = 0; i < progressNodeReferences.Length; ++i)
                progressNodeReferences[i].TriggerEvent("Reset");

            // One pick is required per result entry, so the node array needs at least as many
            // entries as there are results.
            UpdateItemRequiredCount(Result.result.Count);

            maxProgress = Result.result.Count - 1;

            currentProgress = 0;
            NotifyGroupActive(currentProgress);
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteSelectedItemRevealResult(selectedObject, resultParameter);

            string key = (string)resultParameter[0];
            selectedObject.HandleResultParameters(resultParameter, string.Empty);

            ReportState(key);

            progressNodeReferences[currentProgress].TriggerEvent("ExitSelection");
            // Passing false disables the items of every node, not only the current one.
            SetItemGroupActive(currentProgress, false);

            ++currentProgress;
            // The bound check keeps the final pick from indexing past the last node.
            if ((currentProgress <= maxProgress) && (waitForCustomPresentationBetweenProgress == false))
                NotifyGroupActive(currentProgress);
        }

        protected override void ExecuteUnselectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteUnselectedItemRevealResult(selectedObject, resultParameter);

            string key = (string)resultParameter[0];
            selectedObject.HandleResultParameters(resultParameter, string.Empty);
            selectedObject.FireState(key);
        }

        public void NotifyCustomPresentationBetweenProgressCompleted()
        {
            // After the final stage there is nothing to open, so a late call does nothing.
            if (currentProgress > maxProgress)
                return;
            NotifyGroupActive(currentProgress);
        }

        int GetItemBelongedProgressGroupIndex(SelectableItem targetItem)
        {
            for (int i = 0; i < progressNodeReferences.Length; ++i)
            {
                var node = progressNodeReferences[i];
                for (int p = 0; p < node.items.Length; ++p)
                {
                    if (node.items[p] == targetItem)
                        return i;
                }
            }
            return -1;
        }

        void SetItemGroupActive(int targetIndex, bool toActive)
        {
            for (int i = 0; i < progressNodeReferences.Length; ++i)
            {
                var node = progressNodeReferences[i];
                // Only the target node's items become interactive, and only when toActive is true;
                // all other nodes are disabled in the same pass.
                bool active = ((toActive == true) && (i == targetIndex)) ? true : false;
                for (int p = 0; p < node.items.Length; ++p)
                    node.items[p].SetInteractable(active);
            }
        }

        void NotifyGroupActive(int targetIndex)
        {
            progressNodeReferences[targetIndex].TriggerEvent("EnterSelection");
            SetItemGroupActive(targetIndex, true);
        }

        [Serializable]
        public class ProgressNode
        {
            public GenericUnityEventTriggerHandler stateReporter;
            public SelectableItem[] items;

            /// <summary>
            /// A node without a reporter skips its events, but its items are still enabled and
            /// disabled.
            /// </summary>
            public void TriggerEvent(string key)
            {
                if (stateReporter != null)
                    stateReporter.TriggerEvent(key);
            }
        }
    }
}
