/*
 * Drives a pick game in which each picked item's result key steps a matching category group and
 * can fire numeric events parsed from prefixed result strings. Before each showing it resets every
 * item and every category helper. On a selected reveal, it lets the item handle its result twice
 * (plain and with the "Selected:" prefix), steps the first group whose key equals the result key,
 * raises the int events and finally reports the key as state. Unselected reveals only pass their
 * parameters to the item.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class MultipleSelectionGame : RevealSelectionBase
    {
        [SerializeField]
        private CategoryControlReference[] categoryControlReferences;

        [SerializeField]
        private PrefixNumberEventReference[] prefixNumberEventReferences;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            for (int i = 0; i < SelectableItemReferences.Length; ++i)
                SelectableItemReferences[i].FireState("Reset");

            for (int i = 0; i < categoryControlReferences.Length; ++i)
            {
                // Reports the reset, clears the index tracker and notifies the members, so state
                // left from the previous showing does not carry over.
                categoryControlReferences[i].groupHelper.ReportState("Reset");
                categoryControlReferences[i].groupHelper.ResetIndexTracker();
                categoryControlReferences[i].groupHelper.NotifyAll("Reset");
            }
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteSelectedItemRevealResult(selectedObject, resultParameter);

            // The first result parameter is the key; it selects the category group and is reported
            // as state at the end.
            string key = (string)resultParameter[0];
            selectedObject.HandleResultParameters(resultParameter, string.Empty);
            selectedObject.HandleResultParameters(resultParameter, "Selected:");

            for (int i = 0; i < categoryControlReferences.Length; ++i)
            {
                // Only the first group with a matching key is stepped; a key that matches no group
                // steps none.
                if (categoryControlReferences[i].groupKey == key)
                {
                    categoryControlReferences[i].groupHelper.NotifyNext(key);
                    break;
                }
            }

            for (int p = 0; p < prefixNumberEventReferences.Length; p++)
            {
                PrefixNumberEventReference target = prefixNumberEventReferences[p];
                // Every result parameter is cast to string, so any element of another type throws
                // here.
                for (int i = 0; i < resultParameter.Length; ++i)
                {
                    string stateResult = (string)resultParameter[i];
                    // Contains matches the prefix anywhere, and Replace strips every occurrence.
                    // With prefix "Coin:", the string "Coin:25" yields 25; leftover text that is
                    // not an integer is logged as an error and raises nothing.
                    if (stateResult.Contains(target.prefixKey) == true)
                    {
                        string strValue = stateResult.Replace(target.prefixKey, string.Empty);
                        int intValue = 0;
                        if (int.TryParse(strValue, out intValue) == true)
                            target.triggerEvent.Invoke(intValue);
                        else
                            Debug.LogError(string.Format("{0} -> MultipleSelectionGame -> ExecuteSelectedItemRevealResu: detected prefix event, but subset unable to convert to int!", gameObject.name));
                    }
                }
            }

            ReportState(key);
        }

        protected override void ExecuteUnselectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteUnselectedItemRevealResult(selectedObject, resultParameter);

            string key = (string)resultParameter[0];
            selectedObject.HandleResultParameters(resultParameter, string.Empty);
        }

        /// <summary>
        /// Pairs a result key with the group helper that is stepped when that key is picked.
        /// </summary>
        [Serializable]
        public class CategoryControlReference
        {
            public string groupKey;
            public GenericUnityEventObjectGroupHelper groupHelper;
        }

        [Serializable]
        public class IntEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class PrefixNumberEventReference
        {
            public string prefixKey;
            public IntEvent triggerEvent;
        }
    }
}
