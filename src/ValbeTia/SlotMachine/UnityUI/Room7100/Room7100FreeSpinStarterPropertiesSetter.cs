/*
 * Fills in a free-spin intro pop-out from the slot data controller passed as the first parameter.
 * It reads the free-spin state when one has a non-zero total count, and otherwise the
 * pre-free-spin state. It then shows the reel set count and activates the reel object whose row
 * count matches. Finally it switches each wild reel object on or off from the wild activation
 * queue.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100FreeSpinStarterPropertiesSetter : PropertiesSetter
    {
        [SerializeField]
        private Text reelSetCountText;

        [SerializeField]
        private ReelObjectReference[] reelObjectReferences;
        
        
        /// <summary>
        /// parameter[0] must be a SlotDataController, because the cast throws on any other type.
        /// </summary>
        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            var controller = (SlotDataController) parameter[0];
            var data = new Room7100PreFreeSpinGame.Data();
            // A total count of zero means free spins have not begun, so the pre-free-spin state
            // supplies the counts instead.
            if (controller.GetFreeSpinDataClone.freeSpinTotalCount != 0)
            {
                data.Resolve(controller.GetFreeSpinDataClone.freeSpinStateData);
            }
            else
            {
                data.Resolve(controller.GetPreFreeSpinDataClone.preFreeSpinStateData);
            }

            reelSetCountText.text = data.reelSetCount.ToString();
            // Every reel object is hidden first, so that only the one matching the current row
            // count ends up visible.
            DeactiveAllObjectReference();
            // This expects an entry whose rowCount equals data.totalRow. With no match, null is
            // returned and the next line throws.
            var objectReference = GetReelObjectReference(data.totalRow);
            
            objectReference.reelObject.SetActive(true);

            // A queue value of 1 shows that reel's wild object, and any other value hides it.
            // wildreelObjects needs at least as many entries as the queue.
            for (int index = 0; index < data.wildReelActivationQueue.Length; index++)
            {
                if (data.wildReelActivationQueue[index] == 1)
                {
                    objectReference.wildreelObjects[index].SetActive(true);
                }
                else
                {
                    objectReference.wildreelObjects[index].SetActive(false);
                }
            }
        }

        void DeactiveAllObjectReference()
        {
            for (int i = 0; i < reelObjectReferences.Length; i++)
            {
                reelObjectReferences[i].reelObject.SetActive(false);
            }
        }

        /// <summary>
        /// This returns the first entry with the given row count, or null when there is none.
        /// </summary>
        ReelObjectReference GetReelObjectReference(int rowCount)
        {
            for (int i = 0; i < reelObjectReferences.Length; i++)
            {
                if (reelObjectReferences[i].rowCount == rowCount)
                {
                    return reelObjectReferences[i];
                }
            }

            return null;
        }
        
        [System.Serializable]
        public class ReelObjectReference
        {
            public int rowCount;
            public GameObject reelObject;
            public GameObject[] wildreelObjects;
        }
    }
}
