// Project class (was missing): the G3 reel set: holds the reels, lands them on a server result one after another, and answers symbol look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Setup gives each reel its prototypes and a strip provider, and StartSpin sets all reels
    /// turning. ApplyResult stores the result and queues each reel's ids, then lands the reels at
    /// once or through a coroutine, reel by reel. StopSpin cuts that coroutine short.
    /// </summary>
    public class ReelController : MonoBehaviour
    {
        [SerializeField] private ReelObject[] reelObjects = new ReelObject[0];
        /// <summary>
        /// Index of the result entry this reel set shows. When the result has no entry there, entry
        /// 0 is used instead.
        /// </summary>
        [SerializeField] private int reelSetIndex;
        /// <summary>
        /// Seconds between one reel landing and the next one's turn. There is no wait after the
        /// last reel.
        /// </summary>
        [SerializeField] private float reelStopInterval = 0.2f;
        [SerializeField] private SymbolsDistributionHandler symbolsDistributionHandler = new SymbolsDistributionHandler();

        /// <summary>
        /// Extra wait before a reel stops (climax on that reel), asked just before each reel lands.
        /// </summary>
        public Func<int, float> reelStopExtraDelayProvider;
        /// <summary>
        /// Called with the reel index right after each reel lands in the reel-by-reel sequence. It
        /// is not called on the immediate path, nor for reels that StopSpin lands.
        /// </summary>
        public Action<int> reelStoppedCallback;

        private ReelResultData.ReelData[] resultData = new ReelResultData.ReelData[0];
        private Action allReelsStoppedCallback;
        private Coroutine stopCoroutine;

        /// <summary>
        /// The last result, one entry per reel set (and state) the server sent.
        /// </summary>
        public ReelResultData.ReelData[] ResultData { get { return resultData; } }

        public int ReelSetIndex { get { return reelSetIndex; } }

        public void Setup(List<ReelObjectSymbol> symbolPrototypes, Action allReelsStoppedCallback)
        {
            this.allReelsStoppedCallback = allReelsStoppedCallback;
            for (int i = 0; i < reelObjects.Length; i++)
            {
                // The loop index is copied so each lambda keeps its own reel. Capturing i directly
                // would leave every closure reading the final value of i.
                int reelIndex = i;
                reelObjects[i].Setup(i, symbolPrototypes);
                // With no distribution handler the provider returns -1, which ReelObject treats as
                // "pick any prototype".
                reelObjects[i].stripSymbolProvider = () => symbolsDistributionHandler != null ? symbolsDistributionHandler.PickSymbolId(reelIndex) : -1;
                // Reels already showing symbols keep them. Only empty reels get random strip
                // symbols, so the frame is not blank before the first result.
                if (reelObjects[i].GetForegroundSymbolObjects().Count == 0)
                {
                    reelObjects[i].FillWithStripSymbols();
                }
            }
        }

        public SymbolsDistributionHandler GetSymbolsDistributionHandler()
        {
            return symbolsDistributionHandler;
        }

        public ReelObject[] GetReelObjects()
        {
            return reelObjects;
        }

        public void StartSpin()
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].StartSpin();
            }
        }

        /// <summary>
        /// Lands the reels on the result: at once (login, skip) or reel by reel, then reports that all reels stopped.
        /// </summary>
        public void ApplyResult(ReelResultData result, bool immediate)
        {
            // Every entry is copied, so presenters can read other reel sets through ResultData
            // even though only one is shown.
            resultData = new ReelResultData.ReelData[result.GetTotalDataCount()];
            for (int i = 0; i < resultData.Length; i++)
            {
                resultData[i] = result.GetReelData(i);
            }
            // When neither entry exists, no reel gets new ids, and landing leaves the symbols
            // already shown.
            ReelResultData.ReelData data = result.GetReelData(reelSetIndex) ?? result.GetReelData(0);
            // Reels past the number of columns are skipped. For example, a 5-reel set given 3
            // columns leaves reels 3 and 4 without new ids.
            for (int i = 0; i < reelObjects.Length && data != null && i < data.symbolIds.Length; i++)
            {
                reelObjects[i].SetPendingForegroundSymbols(data.symbolIds[i]);
            }
            // A sequence still running from an earlier result is cancelled, so two coroutines
            // never land reels. The reels it had not reached take the new ids.
            if (stopCoroutine != null)
            {
                StopCoroutine(stopCoroutine);
            }
            if (immediate)
            {
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    // Passing true also stops each reel, so every reel's stop callbacks fire in
                    // reel order before the all-stopped callback.
                    reelObjects[i].ApplyPendingForegroundSymbolUpdate(true);
                }
                if (allReelsStoppedCallback != null) allReelsStoppedCallback();
            }
            else
            {
                stopCoroutine = StartCoroutine(StopReelsOneByOne());
            }
        }

        private IEnumerator StopReelsOneByOne()
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                // Asked right before reel i lands, so the provider can start its own effect at
                // that moment. A positive value adds that many seconds; zero or a negative value
                // adds none.
                float extraDelay = reelStopExtraDelayProvider != null ? reelStopExtraDelayProvider(i) : 0f;
                if (extraDelay > 0)
                {
                    yield return new WaitForSeconds(extraDelay);
                }
                reelObjects[i].ApplyPendingForegroundSymbolUpdate(true);
                if (reelStoppedCallback != null) reelStoppedCallback(i);
                // Example: five reels, interval 0.2 and a 1.5 s delay on reel 3 give landings at
                // 0, 0.2, 0.4, 2.1 and 2.3 seconds.
                if (i < reelObjects.Length - 1 && reelStopInterval > 0)
                {
                    yield return new WaitForSeconds(reelStopInterval);
                }
            }
            // Cleared before the callback, so a StopSpin made from inside it sees no sequence
            // running.
            stopCoroutine = null;
            if (allReelsStoppedCallback != null) allReelsStoppedCallback();
        }

        /// <summary>
        /// Stop pressed: the reels still turning land at once.
        /// </summary>
        public void StopSpin()
        {
            // During the sequence, reels still spinning land on their pending ids at once and the
            // all-stopped callback fires here. reelStoppedCallback is not raised for those reels.
            if (stopCoroutine != null)
            {
                StopCoroutine(stopCoroutine);
                stopCoroutine = null;
                for (int i = 0; i < reelObjects.Length; i++)
                {
                    if (reelObjects[i].IsSpinning) reelObjects[i].ApplyPendingForegroundSymbolUpdate(true);
                }
                if (allReelsStoppedCallback != null) allReelsStoppedCallback();
                return;
            }
            // With no sequence running, spinning reels stop where they are without landing a
            // result. No all-stopped or stop-matured report follows.
            for (int i = 0; i < reelObjects.Length; i++)
            {
                if (reelObjects[i].IsSpinning) reelObjects[i].StopSpin();
            }
        }

        /// <summary>
        /// The ids shown now, [reel][row].
        /// </summary>
        public int[][] GetSymbolIds()
        {
            // Rows with no symbol read as -1.
            int[][] ids = new int[reelObjects.Length][];
            for (int i = 0; i < reelObjects.Length; i++)
            {
                ids[i] = reelObjects[i].GetForegroundSymbolIds();
            }
            return ids;
        }

        public ReelObjectSymbol GetSymbolObject(int reelIndex, int posIndex)
        {
            if (reelIndex < 0 || reelIndex >= reelObjects.Length)
            {
                return null;
            }
            return reelObjects[reelIndex].GetSymbolObject(posIndex);
        }

        /// <summary>
        /// Float indexes are cast toward zero, so 1.9 reads as 1. This lets Vector2 cells be passed
        /// directly.
        /// </summary>
        public ReelObjectSymbol GetSymbolObject(float reelIndex, float posIndex)
        {
            return GetSymbolObject((int)reelIndex, (int)posIndex);
        }

        public List<ReelObjectSymbol> GetSymbolObjects()
        {
            List<ReelObjectSymbol> list = new List<ReelObjectSymbol>();
            for (int i = 0; i < reelObjects.Length; i++)
            {
                list.AddRange(reelObjects[i].GetForegroundSymbolObjects());
            }
            return list;
        }

        /// <summary>
        /// reelIndex must lie within the reel array. This and the two position methods below do no
        /// range check, unlike GetSymbolObject.
        /// </summary>
        public ReelObjectSymbol ReplaceForegroundSymbol(int symbolId, int reelIndex, int posIndex)
        {
            return reelObjects[reelIndex].ReplaceForegroundSymbol(symbolId, posIndex, Vector2.zero);
        }

        public Vector3 GetForegroundSymbolPosition(int reelIndex, int posIndex)
        {
            return reelObjects[reelIndex].GetIndexGlobalPos(posIndex);
        }

        public Vector3 GetReelIndexPos(int reelIndex, int posIndex)
        {
            return reelObjects[reelIndex].GetIndexGlobalPos(posIndex);
        }

        public void SetForegroundSymbolState(Vector2Int[] locations, ReelSymbolState state)
        {
            for (int i = 0; i < locations.Length; i++)
            {
                // x is the reel and y is the row. Cells with no symbol are skipped.
                ReelObjectSymbol symbol = GetSymbolObject(locations[i].x, locations[i].y);
                if (symbol != null) symbol.TriggerState(state);
            }
        }

        /// <summary>
        /// Rebuilds the spinning strip of one reel (after presenters changed which symbols may show).
        /// </summary>
        public void RefreshGenerateBackgroundSymbol(int reelIndex)
        {
            // Restarting the spin destroys the strip and draws a new one from the provider. A
            // stopped reel is left as it is and picks up the change at its next spin.
            if (reelObjects[reelIndex].IsSpinning)
            {
                reelObjects[reelIndex].StartSpin();
            }
        }
    }
}
