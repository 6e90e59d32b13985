// Project class (was missing): the G3 reel: one column of symbols that spins (background strip) and lands on its result (foreground rows).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Foreground symbols are the rows the player sees (row 0 at the top); background symbols are the strip that runs past
    /// while the reel spins. Subclasses (UI or sprite based) give the sizes and the in-frame tests.
    /// </summary>
    public abstract class ReelObject : MonoBehaviour
    {
        /// <summary>
        /// Append adds a strip symbol at the end of the strip; Replace swaps out the one at a given
        /// strip index.
        /// </summary>
        public enum GenerateSymbolVariant
        {
            Append,
            Replace,
        }

        [SerializeField] protected Transform container;
        [SerializeField] protected int maxSymbolDisplay = 3;
        /// <summary>
        /// Strip symbols made for each spin. Added to maxSymbolDisplay, it gives the count passed
        /// to the sizing hook.
        /// </summary>
        [SerializeField] protected int backgroundSymbolCount = 6;

        /// <summary>
        /// Local units per second the strip moves down. Zero keeps it still even while spinning.
        /// Stop resets it to zero, and StartSpin does not set it.
        /// </summary>
        public float spinSpeed;

        /// <summary>
        /// Gives the next symbol id of the spinning strip (e.g. from a SymbolsDistributionHandler); -1 means any symbol.
        /// </summary>
        public Func<int> stripSymbolProvider;

        public Action<List<ReelObjectSymbol>> foregroundSymbolsAppliedCallback;
        public Action<List<ReelObjectSymbol>> foregroundActivatedCallback;
        public Action<List<ReelObjectSymbol>> foregroundDeactivatedCallback;
        public Action<List<ReelObjectSymbol>> backgorundSymbolsUpdatedCallback;
        /// <summary>
        /// Raised only when a spinning reel lands on a result, before its symbols go idle.
        /// </summary>
        public Action<List<ReelObjectSymbol>> reelStopMaturedCallback;
        public Action<ReelResultPresentExecutor.ExecutorState, List<ReelObjectSymbol>> reelStateUpdatedCallback;

        /// <summary>
        /// Not assigned in this class. With symbolHeight at zero or less, Update never moves the
        /// strip.
        /// </summary>
        protected float symbolHeight;
        /// <summary>
        /// Lower wrap limit in Update, and the base from which GetSlotIndexPos measures row 0.
        /// </summary>
        protected float yStartPos;
        protected float yTopEndPos;
        protected Vector2 symbolSize;
        /// <summary>
        /// Every symbol made through CreateSymbol, foreground and strip alike. Each one is removed
        /// here whenever this class destroys it.
        /// </summary>
        protected List<ReelObjectSymbol> symbols = new List<ReelObjectSymbol>();

        private int reelIndex;
        /// <summary>
        /// Keyed by symbol id. prototypeIds keeps the first-seen order used for random picks.
        /// </summary>
        private Dictionary<int, ReelObjectSymbol> symbolPrototypes = new Dictionary<int, ReelObjectSymbol>();
        private List<int> prototypeIds = new List<int>();
        /// <summary>
        /// One slot per visible row, null for an empty row.
        /// </summary>
        private ReelObjectSymbol[] foregroundSymbols = new ReelObjectSymbol[0];
        private List<ReelObjectSymbol> backgroundSymbols = new List<ReelObjectSymbol>();
        /// <summary>
        /// Set by SetPendingForegroundSymbols and cleared on the next landing, so a queued result
        /// lands only once.
        /// </summary>
        private int[] pendingSymbolIds;
        private bool spinning;
        /// <summary>
        /// Unseeded generator used only when the provider gives no usable id.
        /// </summary>
        private System.Random strip = new System.Random();

        public int MaxSymbolDisplay { get { return maxSymbolDisplay; } }
        public float SymbolHeight { get { return symbolHeight; } }
        public bool IsSpinning { get { return spinning; } }
        public int ReelIndex { get { return reelIndex; } }

        public void Setup(int reelIndex, List<ReelObjectSymbol> prototypes)
        {
            this.reelIndex = reelIndex;
            if (container == null)
            {
                container = transform;
            }
            symbolPrototypes.Clear();
            prototypeIds.Clear();
            for (int i = 0; i < prototypes.Count; i++)
            {
                // With duplicate ids, the first prototype is kept.
                if (!symbolPrototypes.ContainsKey(prototypes[i].Id))
                {
                    symbolPrototypes.Add(prototypes[i].Id, prototypes[i]);
                    prototypeIds.Add(prototypes[i].Id);
                }
            }
            // The row array is kept when its size already matches, so a repeated Setup keeps the
            // shown symbols. A new size starts with empty rows.
            if (foregroundSymbols.Length != maxSymbolDisplay)
            {
                foregroundSymbols = new ReelObjectSymbol[maxSymbolDisplay];
            }
            ExecuteCaptureReelSizingProperties(maxSymbolDisplay + backgroundSymbolCount);
        }

        /// <summary>
        /// Shows strip symbols on every row, for a reel that has no result yet (before the first login result).
        /// </summary>
        public void FillWithStripSymbols()
        {
            int[] ids = new int[maxSymbolDisplay];
            for (int row = 0; row < ids.Length; row++)
            {
                int id = stripSymbolProvider != null ? stripSymbolProvider() : -1;
                // A provider id is used only if a prototype exists for it. Otherwise a random
                // prototype is picked, or 0 when there are none, which CreateSymbol then rejects
                // with a logged error.
                ids[row] = id >= 0 && symbolPrototypes.ContainsKey(id) ? id : (prototypeIds.Count > 0 ? prototypeIds[strip.Next(prototypeIds.Count)] : 0);
            }
            SetPendingForegroundSymbols(ids);
            // Passing false places the rows without running Stop, so no idle state and no
            // activated or stopped callbacks are raised.
            ApplyPendingForegroundSymbolUpdate(false);
        }

        #region Spin
        public void StartSpin()
        {
            spinning = true;
            // The previous strip is destroyed first, so each spin has exactly
            // backgroundSymbolCount strip symbols.
            ClearBackground();
            for (int i = 0; i < backgroundSymbolCount; i++)
            {
                int id = stripSymbolProvider != null ? stripSymbolProvider() : -1;
                if (id < 0 || !symbolPrototypes.ContainsKey(id))
                {
                    id = prototypeIds.Count > 0 ? prototypeIds[strip.Next(prototypeIds.Count)] : 0;
                }
                // Strip index i is placed at row -1-i, stacking the strip upward above row 0.
                GenerateSymbol(id, i, GenerateSymbolVariant.Append, ReelSymbolState.Spining, -1, Vector2.zero);
            }
            // The foreground stays where it is but switches to the spinning state and is reported
            // as deactivated.
            SetForegroundState(ReelSymbolState.Spining);
            if (foregroundDeactivatedCallback != null) foregroundDeactivatedCallback(GetForegroundSymbolObjects());
            if (backgorundSymbolsUpdatedCallback != null) backgorundSymbolsUpdatedCallback(GetBackgroundSymbolObjects());
            if (reelStateUpdatedCallback != null) reelStateUpdatedCallback(ReelResultPresentExecutor.ExecutorState.Spinning, GetForegroundSymbolObjects());
        }

        public void SetPendingForegroundSymbols(int[] symbolIds)
        {
            // The array is read only at landing, so a caller's changes to it before then are seen.
            pendingSymbolIds = symbolIds;
        }

        /// <summary>
        /// Lands the reel on the pending ids. Symbols whose id is in replacePreventionIds are kept where they are.
        /// </summary>
        public void ApplyPendingForegroundSymbolUpdate(bool stopImmediately, List<int> replacePreventionIds = null)
        {
            if (pendingSymbolIds != null)
            {
                // Rows past the pending array keep their symbols. Ids beyond maxSymbolDisplay are
                // ignored.
                for (int row = 0; row < maxSymbolDisplay && row < pendingSymbolIds.Length; row++)
                {
                    ReelObjectSymbol current = foregroundSymbols[row];
                    // A protected symbol stays on its row, and the pending id for that row is
                    // discarded.
                    if (current != null && replacePreventionIds != null && replacePreventionIds.Contains(current.Id))
                    {
                        continue;
                    }
                    // A new object is always made, even when the id is unchanged.
                    ReplaceForegroundSymbol(pendingSymbolIds[row], row, Vector2.zero);
                }
                // Even with no pending ids, the applied callback fires and the reel can still
                // stop.
                pendingSymbolIds = null;
            }
            if (foregroundSymbolsAppliedCallback != null) foregroundSymbolsAppliedCallback(GetForegroundSymbolObjects());
            if (stopImmediately)
            {
                Stop(true);
            }
        }

        public void StopSpin()
        {
            Stop(false);
        }

        /// <summary>
        /// Stops the strip. Only a reel landing on a result from a spin reports that its stop matured (not the reels laid out
        /// at login, nor a spin given up).
        /// </summary>
        private void Stop(bool landed)
        {
            // Captured before the flag is cleared, so a reel that was not spinning never reports a
            // matured stop.
            bool wasSpinning = spinning;
            spinning = false;
            spinSpeed = 0f;
            // The strip is removed and the rows snapped to their slots, so a reel stopped
            // mid-scroll shows aligned rows.
            ClearBackground();
            ResetSymbolsPosition();
            // The reel has landed (its listeners set up what covers it), then its symbols settle.
            if (reelStopMaturedCallback != null && wasSpinning && landed) reelStopMaturedCallback(GetForegroundSymbolObjects());
            SetForegroundState(ReelSymbolState.Idle);
            if (foregroundActivatedCallback != null) foregroundActivatedCallback(GetForegroundSymbolObjects());
            if (reelStateUpdatedCallback != null) reelStateUpdatedCallback(ReelResultPresentExecutor.ExecutorState.Stopped, GetForegroundSymbolObjects());
        }

        protected virtual void Update()
        {
            // Nothing moves while stopped, at zero speed, or before a positive symbol height is
            // known.
            if (!spinning || spinSpeed == 0 || symbolHeight <= 0)
            {
                return;
            }
            // The strip moves down and wraps at the bottom.
            for (int i = 0; i < backgroundSymbols.Count; i++)
            {
                Transform t = backgroundSymbols[i].transform;
                Vector3 pos = t.localPosition;
                pos.y -= spinSpeed * Time.deltaTime;
                // A strip symbol that falls below yStartPos jumps straight to yTopEndPos.
                if (pos.y < yStartPos)
                {
                    pos.y = yTopEndPos;
                }
                t.localPosition = pos;
            }
        }

        public void ResetSymbolsPosition()
        {
            for (int row = 0; row < foregroundSymbols.Length; row++)
            {
                if (foregroundSymbols[row] != null)
                {
                    foregroundSymbols[row].transform.localPosition = GetSlotIndexPos(row);
                }
            }
            for (int i = 0; i < backgroundSymbols.Count; i++)
            {
                // Strip symbol i goes to row -1-i, matching where GenerateSymbol's Append path
                // puts it.
                backgroundSymbols[i].transform.localPosition = GetSlotIndexPos(-1 - i);
            }
        }
        #endregion

        #region Symbols
        /// <summary>
        /// Makes a symbol on the background strip: appended, or replacing the one at posIndex.
        /// </summary>
        public ReelObjectSymbol GenerateSymbol(int symbolId, int posIndex, GenerateSymbolVariant variant, ReelSymbolState state, int resultIndex, Vector2 offset)
        {
            ReelObjectSymbol symbol = CreateSymbol(symbolId);
            if (symbol == null)
            {
                return null;
            }
            // Replace with an out-of-range index falls through to append, and posIndex becomes the
            // new last strip index.
            if (variant == GenerateSymbolVariant.Replace && posIndex >= 0 && posIndex < backgroundSymbols.Count)
            {
                symbols.Remove(backgroundSymbols[posIndex]);
                Destroy(backgroundSymbols[posIndex].gameObject);
                backgroundSymbols[posIndex] = symbol;
            }
            else
            {
                backgroundSymbols.Add(symbol);
                posIndex = backgroundSymbols.Count - 1;
            }
            // Strip symbols are set up with negative infinity as the row of the first vector and
            // false as the last argument. Foreground symbols pass their row and true.
            symbol.Setup(state, new Vector2(reelIndex, float.NegativeInfinity), new Vector2(reelIndex, resultIndex), false);
            symbol.SetBackgroundIndex(reelIndex);
            symbol.transform.localPosition = (Vector3)GetSlotIndexPos(-1 - posIndex) + (Vector3)offset;
            return symbol;
        }

        public ReelObjectSymbol ReplaceForegroundSymbol(int symbolId, int posIndex, Vector2 offset = default(Vector2))
        {
            // An out-of-range row, or an id with no prototype, returns null and leaves the row
            // unchanged. The old symbol is destroyed only after the new one exists.
            if (posIndex < 0 || posIndex >= foregroundSymbols.Length)
            {
                return null;
            }
            ReelObjectSymbol symbol = CreateSymbol(symbolId);
            if (symbol == null)
            {
                return null;
            }
            if (foregroundSymbols[posIndex] != null)
            {
                symbols.Remove(foregroundSymbols[posIndex]);
                Destroy(foregroundSymbols[posIndex].gameObject);
            }
            foregroundSymbols[posIndex] = symbol;
            // A symbol placed mid-spin starts in the spinning state; otherwise it starts idle.
            symbol.Setup(spinning ? ReelSymbolState.Spining : ReelSymbolState.Idle, new Vector2(reelIndex, posIndex), new Vector2(reelIndex, posIndex), true);
            symbol.transform.localPosition = (Vector3)GetSlotIndexPos(posIndex) + (Vector3)offset;
            return symbol;
        }

        /// <summary>
        /// Moves a symbol already on this reel from its row to another (cascades); the symbol there is destroyed.
        /// </summary>
        public ReelObjectSymbol ReplaceForegroundSymbol(ReelObjectSymbol symbol, int targetPosIndex, int originPosIndex, bool snapToPosition, Vector2 resultIndex)
        {
            if (symbol == null || targetPosIndex < 0 || targetPosIndex >= foregroundSymbols.Length)
            {
                return null;
            }
            // The origin slot is cleared only if it still holds this symbol, so a stale origin
            // cannot wipe another symbol.
            if (originPosIndex >= 0 && originPosIndex < foregroundSymbols.Length && foregroundSymbols[originPosIndex] == symbol)
            {
                foregroundSymbols[originPosIndex] = null;
            }
            // Whatever occupies the target is destroyed. A symbol moved onto its own slot is kept.
            if (foregroundSymbols[targetPosIndex] != null && foregroundSymbols[targetPosIndex] != symbol)
            {
                symbols.Remove(foregroundSymbols[targetPosIndex]);
                Destroy(foregroundSymbols[targetPosIndex].gameObject);
            }
            foregroundSymbols[targetPosIndex] = symbol;
            // The symbol keeps its state and is not set up again. With snapToPosition false, its
            // placement is left to the caller.
            symbol.SetForegroundIndex(new Vector2(reelIndex, targetPosIndex));
            if (snapToPosition)
            {
                symbol.transform.localPosition = GetSlotIndexPos(targetPosIndex);
            }
            return symbol;
        }

        public void DestroyForegroundSymbol(int posIndex)
        {
            if (posIndex >= 0 && posIndex < foregroundSymbols.Length && foregroundSymbols[posIndex] != null)
            {
                // The Destroyed state is raised before the object is destroyed, so the symbol can
                // react to it first.
                foregroundSymbols[posIndex].TriggerState(ReelSymbolState.Destroyed);
                symbols.Remove(foregroundSymbols[posIndex]);
                Destroy(foregroundSymbols[posIndex].gameObject);
                foregroundSymbols[posIndex] = null;
            }
        }

        private ReelObjectSymbol CreateSymbol(int symbolId)
        {
            ReelObjectSymbol prototype;
            if (!symbolPrototypes.TryGetValue(symbolId, out prototype))
            {
                // Unknown ids are logged and return null, and callers then leave the slot as it
                // was.
                Debug.LogError("ReelObject -> no symbol object for id " + symbolId);
                return null;
            }
            // Instantiated under the container, which Setup defaults to this transform.
            ReelObjectSymbol symbol = Instantiate(prototype, container);
            symbol.InitId(symbolId);
            symbol.gameObject.name = "Symbol" + symbolId;
            symbol.gameObject.SetActive(true);
            symbols.Add(symbol);
            // The hook runs after the symbol is active and listed in symbols.
            OnSymbolGenerated(symbol);
            return symbol;
        }

        private void ClearBackground()
        {
            for (int i = 0; i < backgroundSymbols.Count; i++)
            {
                symbols.Remove(backgroundSymbols[i]);
                Destroy(backgroundSymbols[i].gameObject);
            }
            backgroundSymbols.Clear();
        }

        private void SetForegroundState(ReelSymbolState state)
        {
            for (int row = 0; row < foregroundSymbols.Length; row++)
            {
                if (foregroundSymbols[row] != null)
                {
                    foregroundSymbols[row].TriggerState(state);
                }
            }
        }

        public int[] GetForegroundSymbolIds()
        {
            int[] ids = new int[foregroundSymbols.Length];
            for (int row = 0; row < foregroundSymbols.Length; row++)
            {
                // Empty rows read as -1.
                ids[row] = foregroundSymbols[row] != null ? foregroundSymbols[row].Id : -1;
            }
            return ids;
        }

        public ReelObjectSymbol GetSymbolObject(int posIndex)
        {
            return posIndex >= 0 && posIndex < foregroundSymbols.Length ? foregroundSymbols[posIndex] : null;
        }

        public List<ReelObjectSymbol> GetForegroundSymbolObjects()
        {
            List<ReelObjectSymbol> list = new List<ReelObjectSymbol>();
            for (int row = 0; row < foregroundSymbols.Length; row++)
            {
                if (foregroundSymbols[row] != null) list.Add(foregroundSymbols[row]);
            }
            return list;
        }

        public List<ReelObjectSymbol> GetBackgroundSymbolObjects()
        {
            return new List<ReelObjectSymbol>(backgroundSymbols);
        }

        public ReelObjectSymbol GetBackgroundSymbolObject(int posIndex)
        {
            // No range check: an index outside the strip throws from the List indexer.
            return backgroundSymbols[posIndex];
        }

        public int GetBackgroundSymbolObjectsCount()
        {
            return backgroundSymbols.Count;
        }

        public int GetSymbolBackgroundPosIndex(ReelObjectSymbol symbol)
        {
            return backgroundSymbols.IndexOf(symbol);
        }
        #endregion

        #region Positions
        /// <summary>
        /// Local position of a row: row 0 at the top of the frame; negative rows are above it (the strip).
        /// </summary>
        public Vector2 GetSlotIndexPos(int posIndex)
        {
            // Example: yStartPos -150 and symbolHeight 100 put row 0 at y 100, row 1 at 0, row 2
            // at -100, and strip index 0 (row -1) at 200.
            float top = -yStartPos - symbolHeight / 2f;
            return new Vector2(0, top - posIndex * symbolHeight);
        }

        public Vector3 GetIndexGlobalPos(int posIndex)
        {
            // Falls back to this transform while container is still unassigned before Setup.
            Transform holder = container != null ? container : transform;
            return holder.TransformPoint(GetSlotIndexPos(posIndex));
        }
        #endregion

        /// <summary>
        /// Receives maxSymbolDisplay plus backgroundSymbolCount when Setup runs.
        /// </summary>
        protected abstract void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount);

        protected abstract List<ReelObjectSymbol> ExecuteGetInFrameSymbols();

        protected abstract int ExecuteGetTopClosestSpawnableSymbolIndex(List<int> restrictReplaceLocationIndexes);

        protected abstract bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol);

        protected virtual void OnSymbolGenerated(ReelObjectSymbol symbolObject)
        {
        }
    }
}
