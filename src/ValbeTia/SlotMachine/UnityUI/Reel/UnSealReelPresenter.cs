/*
 * Tracks which grid cells hold the seal symbol and fires seal or unseal events on the objects
 * placed at those cells when that set changes. Setup marks every configured object as sealed.
 * After that, each result in the Stopped state, or a call to InitUnsealChecking on the reel's
 * current symbols, compares the new seal cells with the stored list, notifies only the differences
 * and stores the new list. The force methods and UnsealRemainingSealedObjects edit the same stored
 * list directly, so the next check compares against whatever they left.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class UnSealReelPresenter : ReelResultPresentExecutor
    {
        [SerializeField]
        private ObjectProperties[] objectsReference;
        [SerializeField]
        private int objectsCountToNotifyPerSuccession = 2;
        [SerializeField]
        private int sealSymbolId;
        [SerializeField]
        private EventKey eventKey;

        private bool shouldPresent;
        private int objectNotifyTrackerIndex;
        /// <summary>
        /// Grid cells treated as sealed after the last check or forced change; the next capture is
        /// compared against this list to find what changed.
        /// </summary>
        private List<Vector2Int> lastSealedIndexes;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            objectNotifyTrackerIndex = 0;
            // Every object starts marked as sealed, so a first result without the seal symbol at
            // an object's cell sends that object an unseal event.
            InitLastSealIndex();
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {

        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Only the symbol grid of the first result entry is examined.
            UnsealChecking(presentProperties.resultData[0].symbolIds);
        }

        protected override bool IsPresentationValid()
        {
            return false;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Completes every requested state change at once, with no work of its own.
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {

        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        public void InitUnsealChecking()
        {
            UnsealChecking(reelController.GetSymbolIds());
        }

        public void UnsealRemainingSealedObjects()
        {
            List<Vector2Int> targetedIndexes = new List<Vector2Int>();
            // Each object whose cell is still listed as sealed is collected and removed from the
            // list. Afterwards the list keeps only cells that have no configured object.
            for (int i = 0; i < objectsReference.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < lastSealedIndexes.Count; j++)
                {
                    if (objectsReference[i].locationIndex == lastSealedIndexes[j])
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    targetedIndexes.Add(objectsReference[i].locationIndex);
                    lastSealedIndexes.Remove(objectsReference[i].locationIndex);
                }
            }
            NotifyObjects(targetedIndexes, eventKey.unSealEventKey);
            ReportState("UnsealRemainingSealedObjects");
        }

        public void ForceSealSelectedObject(int index)
        {
            List<Vector2Int> targetedLocationIndexes = new List<Vector2Int>();
            // index points into objectsReference, not into the grid. The object's cell is appended
            // to the sealed list without checking for an existing entry.
            targetedLocationIndexes.Add(objectsReference[index].locationIndex);
            NotifyObjects(targetedLocationIndexes, eventKey.sealEventKey);
            lastSealedIndexes.Add(objectsReference[index].locationIndex);
        }

        public void ForceSealAllObjects()
        {
            // Replaces the stored list and triggers the seal key on each object directly instead
            // of going through NotifyObjects.
            lastSealedIndexes = new List<Vector2Int>();
            for (int i = 0; i < objectsReference.Length; i++)
            {
                lastSealedIndexes.Add(objectsReference[i].locationIndex);
                objectsReference[i].objectRereference.TriggerEventWithKey(eventKey.sealEventKey);
            }
            ReportState("ForceSealAllObjects");
        }

        private void UnsealChecking(int[][] examineIds)
        {
            List<Vector2Int> sealedIndexes = CaptureSealIndexes(examineIds);
            // Example: a stored list of {(0,1),(2,0)} and a current capture of {(2,0),(3,1)} give
            // a seal event for (3,1) and an unseal event for (0,1), and (2,0) gets no event.
            // Except also drops duplicate cells.
            var sealedChangePair = new List<Vector2Int>(sealedIndexes.Except(lastSealedIndexes));
            var unsealedChangePair = new List<Vector2Int>(lastSealedIndexes.Except(sealedIndexes));
            NotifyObjects(sealedChangePair, eventKey.sealEventKey);
            if (sealedChangePair.Count > 0)
            {
                ReportState("OnSealedObjects");
            }
            NotifyObjects(unsealedChangePair, eventKey.unSealEventKey);
            if (unsealedChangePair.Count > 0)
            {
                ReportState("OnUnsealedObjects");
            }
            lastSealedIndexes = CaptureSealIndexes(examineIds);
        }

        private void InitLastSealIndex()
        {
            lastSealedIndexes = new List<Vector2Int>();
            for (int i = 0; i < objectsReference.Length; i++)
            {
                lastSealedIndexes.Add(objectsReference[i].locationIndex);
            }
        }

        private List<Vector2Int> CaptureSealIndexes(int[][] examineIds)
        {
            List<Vector2Int> indexes = new List<Vector2Int>();
            for (int i = 0; i < examineIds.Length; i++)
            {
                for (int j = 0; j < examineIds[i].Length; j++)
                {
                    // Cells are keyed as (outer array index, inner array index), so each object's
                    // locationIndex must use the same order to match.
                    if (examineIds[i][j] == sealSymbolId)
                    {
                        indexes.Add(new Vector2Int(i, j));
                    }
                }
            }
            return indexes;
        }

        /// <summary>
        /// An object is triggered at most once per call even if its cell appears twice in the list.
        /// Cells with no configured object are ignored.
        /// </summary>
        private void NotifyObjects(List<Vector2Int> targetedLocationIndexes, string notifyKey)
        {
            for (int i = 0; i < objectsReference.Length; i++)
            {
                for (int j = 0; j < targetedLocationIndexes.Count; j++)
                {
                    if (objectsReference[i].locationIndex == targetedLocationIndexes[j])
                    {
                        objectsReference[i].objectRereference.TriggerEventWithKey(notifyKey);
                        break;
                    }
                }
            }
        }

        [System.Serializable]
        public class ObjectProperties
        {
            public Vector2Int locationIndex;
            public GenericUnityEventTriggerHandler objectRereference;
        }

        [System.Serializable]
        public class EventKey
        {
            public string sealEventKey = "Seal";
            public string unSealEventKey = "UnSeal";
        }

    }
}
