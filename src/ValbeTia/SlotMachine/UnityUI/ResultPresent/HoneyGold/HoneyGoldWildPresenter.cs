/*
 * Finds reels whose top four symbols are all relevant ids and makes those reels keep drawing
 * symbol 1 while they spin. At setup it keeps default Normal reel properties next to a reference
 * to the live ones. On each result, or on login, it works out the qualifying reels, returns every
 * reel to the defaults, and then narrows the qualifying reels' distribution. On a result it also
 * tells the reel-by-reel presenter to skip the climax on those reels. In the spinning state it
 * holds back completion for DelayBeforeStoppingSpin seconds unless a skip cuts the wait short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
    public class HoneyGoldWildPresenter : ReelResultPresentExecutor
    {
        public GameObject SpawnWildPresenterPrefab;
        public ReelByReelReelResultPresentor ReelByReelResultPresenterReference;
        public int[] RelevantSymbols;
        public float DelayBeforeStoppingSpin = 1.0f;

        /// <summary>
        /// Filled from RelevantSymbols in ExecuteSetup and used for membership checks on symbol
        /// ids.
        /// </summary>
        private HashSet<int> m_RelevantSymbolSet = new HashSet<int>();
        private int[][] m_CacheSymbolsDatas;
        private ReelObject[] m_CacheReelObjects;
        /// <summary>
        /// Rebuilt by every ValidateForPresentation call; its values are reel positions, used both
        /// in m_CacheSymbolsDatas and in the reel arrays.
        /// </summary>
        private HashSet<int> m_ReelThatNeedsPresentation;
        private HashSet<GameObject> m_AllSpawnedObjects = new HashSet<GameObject>();

        private SymbolsDistributionHandler.ReelProperties[] m_NormalReelPropertiesReference;
        private SymbolsDistributionHandler.ReelProperties[] m_DefaultCopyProperties;

        private Coroutine m_DelayExecutionCoroutine;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            // Without inspector values, the only relevant symbol id is 1.
            if(RelevantSymbols == null || RelevantSymbols.Length <= 0)
            {
                RelevantSymbols = new int[] {1};
            }
            
            foreach (var index in RelevantSymbols)
            {
                m_RelevantSymbolSet.Add(index);
            }
            
            m_CacheReelObjects = reelController.GetReelObjects();
            
            // Built from the Normal properties at setup time; SetupPoolObject puts these values
            // back on every reel before narrowing some of them.
            m_DefaultCopyProperties = new SymbolsDistributionHandler.ReelProperties[reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal").Length];
            for (int i = 0; i < reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal").Length; i++)
            {
                m_DefaultCopyProperties[i] = new SymbolsDistributionHandler.ReelProperties(reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal")[i]);
            }

            // The live reel properties are filled in through a ref parameter, and SetupPoolObject
            // writes into these entries.
            reelController.GetSymbolsDistributionHandler().GetReelPropertiesesInReference("Normal", ref m_NormalReelPropertiesReference);
        }


        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        /// <param name="presentProperties">Holds all the necessary data to perform a result presentation</param>
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            
            // Only the first result entry is read.
            m_CacheSymbolsDatas = presentProperties.resultData[0].symbolIds;

            ValidateForPresentation();

            SetupPoolObject();
            
            int[] indexes = new int[m_ReelThatNeedsPresentation.Count];
            m_ReelThatNeedsPresentation.CopyTo(indexes);
            
            // Reels that qualify here are left out of the climax presentation.
            ReelByReelResultPresenterReference.SetClimaxReelIndexToIgnore(indexes);
        }

        protected override bool IsPresentationValid()
        {
            // No qualifying reel means no presentation for this result.
            return m_ReelThatNeedsPresentation.Count > 0;
        }

        /// <summary>
        /// Called whenever reel controller changes its state. Note not all state might be needed, so check the implementation and InvolvedStates.
        /// </summary>
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Spinning)
            {
                // The spinning state is reported finished only after the delay, unless ExecuteSkip
                // stops the coroutine first.
                m_DelayExecutionCoroutine = StartCoroutine(DelayExecuteComplete(targetState, DelayBeforeStoppingSpin));
            }
        }


        /// <summary>
        /// Called when skipping is needed to be executed.
        /// </summary>
        protected override void ExecuteSkip()
        {
            //Stop the delayed coroutine.
            if(m_DelayExecutionCoroutine != null)
            {
                // Skip finishes the spinning state at once; if no delay was ever started, nothing
                // happens.
                StopCoroutine(m_DelayExecutionCoroutine);
                StateExecuteCompleted(ExecutorState.Spinning);
            }
        }


        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning };
        }

        public void OnPlayerLogin()
        {
            // With no result data at login, the symbols now on the reels are checked instead, and
            // no climax reels are set.
            m_CacheSymbolsDatas = reelController.GetSymbolIds();
            
            ValidateForPresentation();
            
            SetupPoolObject();
        }

        protected IEnumerator DelayExecuteComplete(ExecutorState TargetedState, float DelayAmount)
        {
            yield return new WaitForSeconds(DelayAmount);
            StateExecuteCompleted(TargetedState);
        }

        private void ValidateForPresentation()
        {
            HashSet<int> indexes = new HashSet<int>();
            m_ReelThatNeedsPresentation = new HashSet<int>();
            
            // This first pass keeps only reels whose top symbol is relevant, so the full check
            // below runs on fewer reels.
            for (int i = 0; i < m_CacheSymbolsDatas.Length; i++)
            {
                var symbolDatas = m_CacheSymbolsDatas[i];
                int index = symbolDatas[0];
                if(!m_RelevantSymbolSet.Contains(index)) continue;
                indexes.Add(i);
            }

            foreach (var reelIndex in indexes)
            {
                var containsRelevantSymbols = true;
                // Rows 0 to 3 must all be relevant, so each reel needs at least four symbol ids.
                // Example with the relevant set {1}: ids [1,1,1,1] qualify, but [1,1,5,1] do not.
                for (int j = 0; j < 4; j++)
                {
                    var symbolIndex = m_CacheSymbolsDatas[reelIndex][j];
                    containsRelevantSymbols &= m_RelevantSymbolSet.Contains(symbolIndex);
                }
                
                if(!containsRelevantSymbols) continue;

                m_ReelThatNeedsPresentation.Add(reelIndex);
            }
        }

        private void SpawnPresenterInReelThatNeedsPresentation()
        {
            // A new set is made on each call, so objects spawned by an earlier call are no longer
            // tracked here.
            m_AllSpawnedObjects = new HashSet<GameObject>();
            foreach (var reelIndex in m_ReelThatNeedsPresentation)
            {
                var temp = Instantiate(SpawnWildPresenterPrefab, m_CacheReelObjects[reelIndex].transform);
                temp.SetActive(true);
                temp.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                
                m_AllSpawnedObjects.Add(temp);
            }
        }

        private void SetupPoolObject()
        {
            // Every reel is first returned to its default distribution, so a reel that qualified
            // last time does not keep drawing only one symbol.
            for (int i = 0; i < m_NormalReelPropertiesReference.Length; i++)
            {
                m_NormalReelPropertiesReference[i].SetSymbolProperties(m_DefaultCopyProperties[i].GetSymbolProperties());
                m_NormalReelPropertiesReference[i].Setup();
                reelController.RefreshGenerateBackgroundSymbol(i);
            }
            
            // A single entry with id 1 and strength 1 means background symbols on a qualifying
            // reel come only from id 1, whatever RelevantSymbols holds.
            var temp = new SymbolsDistributionHandler.ReelProperties.SymbolProperties();
            temp.symbolId = 1;
            temp.distributeStrength = 1f;
                
            SymbolsDistributionHandler.ReelProperties.SymbolProperties[] array;
            
            foreach (var i in m_ReelThatNeedsPresentation)
            {
                array = new SymbolsDistributionHandler.ReelProperties.SymbolProperties[] { temp };
                m_NormalReelPropertiesReference[i].SetSymbolProperties(array);
                m_NormalReelPropertiesReference[i].Setup();
                reelController.RefreshGenerateBackgroundSymbol(i);
            }
        }
    }
}
