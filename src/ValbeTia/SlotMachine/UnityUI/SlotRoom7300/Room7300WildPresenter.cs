/*
 * Turns each reel whose result symbols all equal targetId into a sticky wild during respins. When
 * such a reel stops, a wild reel object is spawned over it with a random up or down orientation.
 * It stays across respins until nextRespin reaches zero, and is then sent OnDestroyed.
 * ExecuteSetup must run first, since it creates the collections and spawn positions that
 * everything else reads. Symbols on matched reels get their sprites chosen, and their state
 * changes are relayed to the wild object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom7300
{
    public class Room7300WildPresenter : ReelResultPresentExecutor
    {
        public class WildPresentProperties
        {
            /// <summary>
            /// isDown picks the wild's orientation. freshData is true only on the spin that created
            /// the entry, so sprites are chosen once and left alone on later matching spins.
            /// </summary>
            public bool isDown;
            public bool freshData;

            public WildPresentProperties(bool isDown)
            {
                this.isDown = isDown;
                this.freshData = true;
            }
        }

        [SerializeField]
        private int targetId;
        [SerializeField]
        private GenericUnityEventTriggerHandler wildReelPrefab;
        [SerializeField]
        private float presentationDuration;
        [SerializeField]
        private SlotMachineController smc;

        private bool isPresentationValid;
        private List<int> matchedIdReelIndexes;
        private Vector3[] wildSpawnPositions;
        private Dictionary<int, GenericUnityEventTriggerHandler> generatedWildReelObjects;
        private Dictionary<int, WildPresentProperties> generatedWildPresentPropertieses;
        private List<ReelObjectSymbol> listenedSymbols;
        /// <summary>
        /// Records whether the previous result had a valid presentation; the spin start and result
        /// hooks use it to tell whether a wild is in play.
        /// </summary>
        private bool lastResultPresented;

        public void DoInitChecking()
        {
            // With no respin pending there is nothing to restore. Otherwise wilds for the current
            // reel symbols are rebuilt and spawned on every matched reel at once, without waiting
            // for reel stops.
            if (smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0) return;

            HandleSpinResult(reelController.GetSymbolIds());

            isPresentationValid = matchedIdReelIndexes.Count != 0;

            for (int i = 0; i < ReelObjects.Length; i++)
            {
                HandleReelStopMatured(i);
            }
        }

        public void OnSpinStarted()
        {
            ClearListnedSymbolObjects();

            if (lastResultPresented)
            {
                if (smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
                {
                    DestroyGeneratedWildReelObjects();
                }
            }

            foreach (KeyValuePair<int, GenericUnityEventTriggerHandler> item in generatedWildReelObjects)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Surviving wilds get WildStickReset for rows 0 to 2.
                    item.Value.TriggerEventWithKey("Symbol" + i + ":" + "WildStickReset");
                }
            }

            // Saves the validity of the last result before the new one is computed.
            lastResultPresented = isPresentationValid;
        }

        public void OnResultMatured()
        {
            if (lastResultPresented)
            {
                if (smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
                {
                    // Fades out the music that was faded in when the wilds spawned, then removes
                    // them because the respins have ended.
                    smc.FadeOutNormalEmpBGM();
                    DestroyGeneratedWildReelObjects();
                }
            }
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            generatedWildPresentPropertieses = new Dictionary<int, WildPresentProperties>();
            generatedWildReelObjects = new Dictionary<int, GenericUnityEventTriggerHandler>();

            wildSpawnPositions = new Vector3[ReelObjects.Length];

            listenedSymbols = new List<ReelObjectSymbol>();

            for (int i = 0; i < ReelObjects.Length; i++)
            {
                // Copy of i, so each callback captures its own reel index instead of sharing the
                // loop variable.
                int targetIndex = i;
                ReelObjects[i].reelStopMaturedCallback +=
                    (x) => HandleReelStopMatured(targetIndex);

                // Wild objects are placed at the world position of index 1 of their reel.
                wildSpawnPositions[i] = ReelObjects[i].GetIndexGlobalPos(1);
            }
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {

        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            HandleSpinResult(presentProperties.resultData[0].symbolIds);
        }

        protected override bool IsPresentationValid()
        {
            return isPresentationValid;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (isPresentationValid)
            {
                // A valid presentation holds the Stopped state for presentationDuration before
                // reporting completion; otherwise completion is reported at once.
                StartCoroutine(NotifyPresentationCompleted());
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }

        protected override void ExecuteSkip()
        {

        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            // ResultIndex.x is the reel and ResultIndex.y is the row. Only symbols on matched
            // reels that have stored properties are handled.
            int targetIndex = (int)targetSymbolObj.ResultIndex.x;

            if (matchedIdReelIndexes.Contains(targetIndex))
            {
                if (generatedWildPresentPropertieses.ContainsKey(targetIndex))
                {
                    if (generatedWildPresentPropertieses[targetIndex].freshData)
                    {
                        WildPresentProperties properties = generatedWildPresentPropertieses[targetIndex];

                        int symbolIndex = (int)targetSymbolObj.ResultIndex.y;

                        // The actual wild sprite goes on row 2 when the wild is down and on row 0
                        // when it is up. For example, with isDown true, rows 0 and 1 get random
                        // sprites.
                        int actualSymbolIndex = (properties.isDown ? 2 : 0);

                        if (symbolIndex == actualSymbolIndex)
                        {
                            targetSymbolObj.FireEvent("SetActualSprite");
                        }
                        else
                        {
                            targetSymbolObj.FireEvent("SetRandomSprite");
                        }
                    }

                    // Registered symbols are tracked so ClearListnedSymbolObjects can unregister
                    // them at the next spin or on destroy.
                    targetSymbolObj.RegisterCallback(HandleSymbolStateChange);

                    listenedSymbols.Add(targetSymbolObj);
                }
            }
        }

        private void HandleSpinResult(int[][] resultSymbolIds)
        {
            matchedIdReelIndexes = new List<int>();

            for (int i = 0; i < resultSymbolIds.Length; i++)
            {
                // A reel matches only if every symbol equals targetId. With targetId 9, reel
                // {9,9,9} matches, while {9,3,9} fails at the second symbol; an empty reel also
                // matches.
                bool isMatched = true;

                for (int j = 0; j < resultSymbolIds[i].Length; j++)
                {
                    if (resultSymbolIds[i][j] != targetId)
                    {
                        isMatched = false;
                        break;
                    }
                }

                if (isMatched)
                {
                    matchedIdReelIndexes.Add(i);

                    if (!generatedWildPresentPropertieses.ContainsKey(i))
                    {
                        generatedWildPresentPropertieses.Add(i, ConstructNewPresentProperties());
                    }
                    else
                    {
                        // A reel that already holds a wild keeps its orientation and is marked not
                        // fresh.
                        generatedWildPresentPropertieses[i].freshData = false;
                    }
                }
            }

            // Presentation only counts while another respin is pending.
            isPresentationValid = matchedIdReelIndexes.Count != 0 && smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0;
        }

        private void HandleReelStopMatured(int reelIndex)
        {
            if (matchedIdReelIndexes.Contains(reelIndex))
            {
                // The dictionary check spawns one wild per reel until they are cleared, and the
                // music fade-in runs once per spawned wild.
                if (!generatedWildReelObjects.ContainsKey(reelIndex))
                {
                    GenerateWildReel(reelIndex);
                    smc.FadeInNormalEmpBGM();
                }
            }
        }

        private void ClearListnedSymbolObjects()
        {
            if(listenedSymbols != null)
            {
                if(listenedSymbols.Count > 0)
                {
                    for (int i = 0; i < listenedSymbols.Count; i++)
                    {
                        listenedSymbols[i].UnRegisterCallback(HandleSymbolStateChange);
                    }

                    listenedSymbols.Clear();
                }
            }
        }

        private void GenerateWildReel(int targetIndex)
        {
            GenericUnityEventTriggerHandler wildReelObject =
                Instantiate(wildReelPrefab).GetComponent<GenericUnityEventTriggerHandler>();

            wildReelObject.transform.SetParent(transform);

            wildReelObject.transform.localScale = Vector3.one;

            wildReelObject.transform.position = wildSpawnPositions[targetIndex];

            wildReelObject.gameObject.SetActive(true);

            WildPresentProperties properties = generatedWildPresentPropertieses[targetIndex];

            if (properties.isDown)
            {
                wildReelObject.TriggerEvent("OnGenerated:Down");
            }
            else
            {
                wildReelObject.TriggerEvent("OnGenerated:Up");
            }

            // Add throws on a duplicate key; HandleReelStopMatured checks for one first. The
            // properties lookup above relies on HandleSpinResult having stored this reel.
            generatedWildReelObjects.Add(targetIndex, wildReelObject);
        }

        private void HandleSymbolStateChange(ReelObjectSymbol symbol, ReelSymbolState state)
        {
            NotifyWildObjectOfSymbolStateChange((int)symbol.ResultIndex.x, (int)symbol.ResultIndex.y, state);
        }

        private void NotifyWildObjectOfSymbolStateChange(int targetWildObjectIndex, int posIndex, ReelSymbolState state)
        {
            // The key combines row and state name; for example, row 2 entering Idle gives
            // Symbol2:Idle. The reel must already have a wild object in the dictionary.
            generatedWildReelObjects[targetWildObjectIndex].TriggerEventWithKey("Symbol" + posIndex + ":" + state.ToString());
        }

        private void DestroyGeneratedWildReelObjects()
        {
            foreach (KeyValuePair<int, GenericUnityEventTriggerHandler> item in generatedWildReelObjects)
            {
                // Wild objects are only sent OnDestroyed; this method does not destroy their
                // GameObjects itself.
                item.Value.TriggerEventWithKey("OnDestroyed");
            }

            generatedWildReelObjects.Clear();

            // Clearing the properties gives the next matching reel a new random orientation.
            generatedWildPresentPropertieses.Clear();

            ClearListnedSymbolObjects();
        }

        private WildPresentProperties ConstructNewPresentProperties()
        {
            // Random.Range with int bounds excludes the upper bound, so it yields 0 or 1 and a
            // wild is down about half the time.
            return new WildPresentProperties(UnityEngine.Random.Range(0, 2) == 0 ? true : false);
        }

        private IEnumerator NotifyPresentationCompleted()
        {
            yield return new WaitForSeconds(presentationDuration);

            StateExecuteCompleted(ExecutorState.Stopped);
        }
    }
}
