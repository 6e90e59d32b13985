// Project class (was missing): the G3 pick game base: the player picks items until the evaluated result is revealed, then the rest are shown and the pop-out completes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    /// <summary>
    /// The result is evaluated when the pop-out is prepared (from its parameters, e.g. the jackpot won); each pick reveals
    /// the next entry of it. After the last pick the unpicked items reveal the unselected results and the panel hides.
    /// </summary>
    public abstract class RevealSelectionBase : PopOutPanel
    {
        [SerializeField] private SelectableItem[] selectableItemReferences = new SelectableItem[0];
        [SerializeField] private RevealResultEvaluator resultEvaluator;
        [SerializeField] private int itemRequiredCount = 1;
        [SerializeField] private float revealUnselectedDelay = 1f;
        [SerializeField] private float hideDelay = 2f;

        private ResultProperties result;
        private string resultKey;
        private int revealedCount;
        private List<SelectableItem> selectedItems = new List<SelectableItem>();

        protected SelectableItem[] SelectableItemReferences { get { return selectableItemReferences; } }
        protected ResultProperties Result { get { return result; } }

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
            for (int i = 0; i < selectableItemReferences.Length; i++)
            {
                selectableItemReferences[i].Setup(i, OnItemClicked);
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            revealedCount = 0;
            selectedItems.Clear();
            result = resultEvaluator != null
                ? resultEvaluator.EvaluateResult(new RevealResultEvaluator.CountProperties(itemRequiredCount), randomer, parameters, out resultKey)
                : new ResultProperties(new List<object[]>(), null);
            for (int i = 0; i < selectableItemReferences.Length; i++)
            {
                selectableItemReferences[i].SetInteractable(true);
            }
        }

        /// <summary>
        /// The number of picks that reveal results (the evaluated result may need more or fewer than the inspector's).
        /// </summary>
        protected void UpdateItemRequiredCount(int count)
        {
            itemRequiredCount = count;
        }

        private void OnItemClicked(int itemIndex)
        {
            SelectableItem item = selectableItemReferences[itemIndex];
            if (selectedItems.Contains(item) || result == null || revealedCount >= Mathf.Min(itemRequiredCount, result.result.Count))
            {
                return;
            }
            selectedItems.Add(item);
            item.SetInteractable(false);
            ExecuteSelectedItemRevealResult(item, result.result[revealedCount]);
            revealedCount++;
            if (revealedCount >= Mathf.Min(itemRequiredCount, result.result.Count))
            {
                StartCoroutine(FinishSelection());
            }
        }

        private IEnumerator FinishSelection()
        {
            for (int i = 0; i < selectableItemReferences.Length; i++)
            {
                selectableItemReferences[i].SetInteractable(false);
            }
            yield return new WaitForSeconds(revealUnselectedDelay);
            int unselectedIndex = 0;
            for (int i = 0; i < selectableItemReferences.Length; i++)
            {
                if (selectedItems.Contains(selectableItemReferences[i]))
                {
                    continue;
                }
                if (result.unSelectedResult != null && unselectedIndex < result.unSelectedResult.Count)
                {
                    ExecuteUnselectedItemRevealResult(selectableItemReferences[i], result.unSelectedResult[unselectedIndex]);
                }
                unselectedIndex++;
            }
            ReportState("SelectionCompleted");
            yield return new WaitForSeconds(hideDelay);
            Hide();
        }

        protected virtual void ExecuteSelectedItemRevealResult(SelectableItem selectedItem, object[] resultParameter)
        {
        }

        protected virtual void ExecuteUnselectedItemRevealResult(SelectableItem unselectedItem, object[] resultParameter)
        {
        }
    }
}
