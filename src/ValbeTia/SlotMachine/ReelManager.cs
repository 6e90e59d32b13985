// Project class (was missing): one spinning reel of the old slot framework: scrolls its symbol cells, stops on the queued server result, bounces back.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A reel is a column of symbol cells (slotReels, bottom to top, one symbolYDistance apart).
    /// While it spins the reel object moves down; when it has run reelLength it jumps back up and
    /// the icons are shifted so the picture does not jump. The server result is queued per row
    /// (row 0 is the top row) and written into the cells when the reel stops.
    /// </summary>
    public class ReelManager : BaseReelManager
    {
        /// <summary>
        /// Icon ids the common checks use.
        /// </summary>
        public enum Icon
        {
            Wild = 1,
            FreeSpins = 2,
            /// <summary>
            /// FreeSpins and FreeSpin share the value 2, so either name matches the same icon id.
            /// </summary>
            FreeSpin = 2,
            Bonus = 3,
            Jackpot = 5
        }

        [System.Serializable]
        public class ReelOption
        {
            /// <summary>
            /// Current scroll speed read by Update each frame; set from maxSpeed or
            /// smoothStopSpeed_Immediate times speedMultiplier, and zeroed when the reel stops.
            /// </summary>
            public float reelSpeed;
            /// <summary>
            /// Distance below the rest position at which a stopping reel is placed before
            /// ReelBounceBack eases it back up.
            /// </summary>
            public float overSpinDeltaY = 20f;
        }

        [Tooltip("The symbol cells of this reel, from the bottom to the top")]
        public GameObject[] slotReels;
        /// <summary>
        /// A locked reel ignores StartReelAnimation, so it keeps its icons through the spin.
        /// </summary>
        public bool isReelLocked;

        public ReelOption reelOption = new ReelOption();
        [Tooltip("Reel speed in units per second")]
        public float maxSpeed = 3000f;
        public float speedMultiplier = 1f;
        /// <summary>
        /// Speed used while an immediate smooth stop scrolls the result in; 0 or less falls back to
        /// maxSpeed.
        /// </summary>
        public float smoothStopSpeed_Immediate;
        public bool useSmoothStop_Auto;
        public bool useSmoothStop_Immediate;
        public AnimationCurve bounceBackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        public float bounceBackTime_Auto = 0.2f;
        public float bounceBackTime_Immediate = 0.1f;
        [Tooltip("Cells between the visible rows and the result written in for a smooth stop")]
        public int slotResultSpacing = 1;

        /// <summary>
        /// Icons drawn into the hidden cells in base mode; when nothing set it, Start fills it from
        /// the icons present in the cells.
        /// </summary>
        protected int[] randomSlotIconPool;
        /// <summary>
        /// Pool for free-spin mode; falls back to the base pool.
        /// </summary>
        protected int[] randomFSIconPool;
        protected int[] repositionSymbolArray;
        protected bool coverFromUp;

        protected SlotIconManager[] symbolArray;
        /// <summary>
        /// Result per row, index 0 being the top row; row r lives in cell Rows() - 1 - r.
        /// </summary>
        protected int[] queueIconResult;
        [HideInInspector]
        public int reelNumber;
        protected bool _isSpinning;
        /// <summary>
        /// True once a smooth stop has written the result above the view and Update is scrolling it
        /// down; cleared in ReelCompleteSpinning.
        /// </summary>
        protected bool isSetStopSpining;
        protected bool isReelBlur;
        protected float targetMaxSpeed;
        /// <summary>
        /// Rest y of the reel, captured in Initialize; every position and distance here is measured
        /// from it.
        /// </summary>
        protected float originalReelsPosition;
        protected float symbolYDistance = 1f;
        /// <summary>
        /// Distance the reel runs down before Update jumps it back up.
        /// </summary>
        protected float reelLength;
        protected float reelEndsPositionY;
        protected StopSpinningReelParams stopReelParams = new StopSpinningReelParams();
        protected IEnumerator bounceBackCo;
        protected int fadeOutBGMTween = -1;

        protected SlotMachineCore currentSlotMachine;
        protected SpinManager spinManager;
        protected GameAudioManager audioManager;

        private bool initialized;

        public bool isSpinning
        {
            get { return _isSpinning; }
        }

        protected virtual void Awake()
        {
            // Awake and Start both call Initialize; the flag makes only the first call do any
            // work.
            Initialize();
        }

        protected virtual void Start()
        {
            Initialize();
            if (spinManager == null)
            {
                spinManager = FindObjectOfType<SpinManager>();
            }

            // audioManager is looked up only when AudioManager.IsAvailable; otherwise it stays
            // null and the sound and music-fade steps are skipped.
            if (audioManager == null && AudioManager.IsAvailable)
            {
                audioManager = FindObjectOfType<GameAudioManager>();
            }

            if (randomSlotIconPool == null || randomSlotIconPool.Length == 0)
            {
                // Runs after Initialize, so symbolArray is set and the pool gets each distinct
                // icon currently in the cells.
                randomSlotIconPool = CollectShownIcons();
            }

            if (randomFSIconPool == null || randomFSIconPool.Length == 0)
            {
                randomFSIconPool = randomSlotIconPool;
            }
        }

        private void Initialize()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            if (currentSlotMachine == null)
            {
                currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            }

            if (slotReels == null || slotReels.Length == 0)
            {
                // With no cells assigned, every SlotIconManager below this object, inactive ones
                // included, becomes a cell in hierarchy order.
                List<GameObject> cells = new List<GameObject>();
                foreach (SlotIconManager icon in GetComponentsInChildren<SlotIconManager>(true))
                {
                    cells.Add(icon.gameObject);
                }

                slotReels = cells.ToArray();
            }

            symbolArray = new SlotIconManager[slotReels.Length];
            for (int i = 0; i < slotReels.Length; i++)
            {
                symbolArray[i] = slotReels[i].GetComponent<SlotIconManager>();
            }

            // Three rows are assumed when no SlotMachineCore is found.
            int rows = currentSlotMachine != null ? currentSlotMachine.Rows() : 3;
            queueIconResult = new int[rows];
            for (int r = 0; r < rows; r++)
            {
                // The queue starts as what the cells show: with 3 rows, row 0 (top) reads cell 2
                // and row 2 reads cell 0; a missing cell gives 0.
                int cell = rows - 1 - r;
                queueIconResult[r] = cell < symbolArray.Length && symbolArray[cell] != null ? symbolArray[cell].Icon : 0;
            }

            if (slotReels.Length > 1)
            {
                // Cell spacing is the gap between the first two cells; with one cell or a zero gap
                // it stays 1.
                float distance = Mathf.Abs(slotReels[1].transform.localPosition.y - slotReels[0].transform.localPosition.y);
                if (distance > 0f)
                {
                    symbolYDistance = distance;
                }
            }

            originalReelsPosition = transform.localPosition.y;
            // Example: 10 cells and 3 rows give reelLength = max(1, 10 - 3 - 2) = 5 cells;
            // Mathf.Max keeps it at least one cell for short reels.
            reelLength = Mathf.Max(1, slotReels.Length - rows - 2) * symbolYDistance;
            reelEndsPositionY = originalReelsPosition - reelLength;
        }

        private int[] CollectShownIcons()
        {
            List<int> icons = new List<int>();
            if (symbolArray != null)
            {
                foreach (SlotIconManager icon in symbolArray)
                {
                    if (icon != null && !icons.Contains(icon.Icon))
                    {
                        icons.Add(icon.Icon);
                    }
                }
            }

            return icons.ToArray();
        }

        protected int Rows()
        {
            // Falls back to the queue length, which Initialize sized to the row count.
            return currentSlotMachine != null ? currentSlotMachine.Rows() : queueIconResult.Length;
        }

        public void AssignReelNumber(int number)
        {
            reelNumber = number;
        }

        protected virtual void Update()
        {
            // Nothing moves until StartReelAnimation sets _isSpinning, and a reel without cells
            // never moves.
            if (!_isSpinning || symbolArray == null || symbolArray.Length == 0)
            {
                return;
            }

            Vector3 position = transform.localPosition;
            // The reel scrolls down at reelSpeed units per second, so its speed does not depend on
            // frame rate.
            position.y -= reelOption.reelSpeed * Time.deltaTime;

            if (isSetStopSpining)
            {
                // The result was written Rows + slotResultSpacing cells up: the stop is complete
                // once those cells have scrolled into the visible rows.
                float target = originalReelsPosition - (Rows() + slotResultSpacing) * symbolYDistance;
                transform.localPosition = position;
                if (position.y <= target)
                {
                    // Passing the target by part of a frame does no harm, because
                    // ReelCompleteSpinning sets the position itself.
                    ReelCompleteSpinning();
                }

                return;
            }

            // Wrap: with a 5-cell reelLength and 10 cells, the reel jumps up 5 cells and cells 0
            // to 4 take the icons of cells 5 to 9, which had scrolled into their place, so the
            // view does not change; cells from Rows() + 1 up are then redrawn for the next pass.
            if (position.y <= reelEndsPositionY)
            {
                position.y += reelLength;
                transform.localPosition = position;
                CopyPartToBeginSection();
                RandomizeNonVisibleIcons();
                return;
            }

            transform.localPosition = position;
        }

        public virtual void StartReelAnimation(string label = null)
        {
            if (isReelLocked)
            {
                return;
            }

            // A new spin cancels a bounce-back still running and any pending music fade from the
            // previous spin.
            if (bounceBackCo != null)
            {
                StopCoroutine(bounceBackCo);
                bounceBackCo = null;
            }

            if (fadeOutBGMTween >= 0)
            {
                LeanTween.cancel(fadeOutBGMTween);
                fadeOutBGMTween = -1;
            }

            // The reel restarts from its rest position, so the wrap and stop distances in Update
            // are measured from it.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            isSetStopSpining = false;
            targetMaxSpeed = maxSpeed;
            reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
            _isSpinning = true;
            // Hidden cells are randomised at once; the visible rows keep the last result until
            // they scroll away.
            RandomizeNonVisibleIcons();
            SetReelBlur(true);
        }

        public virtual void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            if (!_isSpinning)
            {
                // A locked or already stopped reel still reports the end of the spin.
                stopReelParams = new StopSpinningReelParams();
                stopReelParams.reelNumber = reelNumber;
                stopReelParams.isImmediately = isImmediately;
                stopReelParams.isLastReel = isLastReel;
                // No stop sound is requested for a reel that was not spinning.
                stopReelParams.playStopReelSfx = false;
                // No bounce-back will run, so the last reel clears inSpinning here itself.
                if (isLastReel && spinManager != null)
                {
                    spinManager.inSpinning = false;
                }

                return;
            }

            // A second stop request during a smooth stop either speeds the scroll up (when
            // useSmoothStop_Immediate is set) or finishes the stop at once; stopReelParams keep
            // the values of the first request.
            if (isSetStopSpining)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }

                return;
            }

            this.reelNumber = reelNumber;
            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Auto and immediate stops each choose smooth or instant by their own flag; an instant
            // stop writes the result straight into the visible cells.
            bool smooth = isImmediately ? useSmoothStop_Immediate : useSmoothStop_Auto;
            if (!smooth)
            {
                ReelCompleteSpinning();
                return;
            }

            if (isImmediately)
            {
                // For an immediate smooth stop the speed switches to smoothStopSpeed_Immediate, or
                // to maxSpeed when that is not positive.
                targetMaxSpeed = (smoothStopSpeed_Immediate <= 0) ? maxSpeed : smoothStopSpeed_Immediate;
                reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
            }

            // Whole cells already run are taken back, shifting the icons so the view stays, then
            // the result is written above the view and scrolled in.
            float posDifference = Mathf.Abs(transform.localPosition.y - originalReelsPosition);
            // Example with 3 rows and spacing 1: 2.6 cells run gives dif 2. The reel moves back up
            // 2 cells while cells 0 to 3 take cells 2 to 5; the result then goes into cells 4 to 6
            // (top row in 6), and Update scrolls until the reel is 4 cells below rest.
            int dif = (int)(posDifference / symbolYDistance);
            transform.localPosition = transform.localPosition + new Vector3(0, dif * symbolYDistance, 0);
            CopyPartToBeginSection(dif, Rows() + 1);
            SetAllIconsFromTheQueue(Rows() + slotResultSpacing);
            isSetStopSpining = true;
        }

        protected virtual void ReelCompleteSpinning()
        {
            // Read before the flag is cleared: it tells whether the result already sits in the
            // cells above the view.
            bool wasSmooth = isSetStopSpining;
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0f;
            if (isReelBlur)
            {
                SetReelBlur(false);
            }

            if (wasSmooth)
            {
                int start = Rows() + slotResultSpacing;
                // After a smooth stop the reel is Rows() + slotResultSpacing cells down; copying
                // those cells down to index 0 lets the reel return to rest with the result in the
                // visible rows.
                CopyPartToBeginSection(start, symbolArray.Length - start);
            }
            else
            {
                SetAllIconsFromTheQueue();
            }

            // The reel is put overSpinDeltaY below rest, and ReelBounceBack moves it back.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);
            RepositionHighSymbol(repositionSymbolArray, coverFromUp);

            if (stopReelParams.playStopReelSfx)
            {
                PlayReelStopSoundScheme(stopReelParams.reelNumber);
            }

            // Only one bounce-back runs at a time.
            if (bounceBackCo != null)
            {
                StopCoroutine(bounceBackCo);
            }

            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);

            // Raised as soon as the stop starts, while the bounce-back is still running;
            // DelegateThisReelStop marks the later moment of rest.
            SlotMachineEvent.DoReelSpinComplete(reelNumber);
        }

        protected virtual IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0f;
            while (timer < bounceBackTime)
            {
                // The offset shrinks as the curve rises from 0 to 1: with the default linear curve
                // and overSpinDeltaY 20, the reel is 10 units below rest halfway through.
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop can end short of the full time, so the exact rest position is set here.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                // The music fade is scheduled only when the spin won nothing; its id is kept so
                // the next StartReelAnimation can cancel it.
                if (audioManager != null && spinManager != null && spinManager.slotdata.totalWin == 0)
                {
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, FadeOutBgmTime(), AudioMixerFadeOutBGM).id;
                }

                ResetStats();
            }
        }

        /// <summary>
        /// The reel is at rest: the last reel ends the spin.
        /// </summary>
        protected virtual void DelegateThisReelStop()
        {
            if (stopReelParams.isLastReel && spinManager != null)
            {
                spinManager.inSpinning = false;
            }
        }

        protected virtual float FadeOutBgmTime()
        {
            return 2f;
        }

        protected void AudioMixerFadeOutBGM()
        {
            // The tween has fired, so its id is cleared before the fade starts.
            fadeOutBGMTween = -1;
            if (audioManager != null)
            {
                audioManager.PlayBGMFadeOut();
            }
        }

        public virtual void PlayReelStopSoundScheme(int reelNumber)
        {
            if (audioManager == null || audioManager.clip == null || audioManager.clip.reelStopSfx == null || audioManager.clip.reelStopSfx.Length == 0)
            {
                return;
            }

            AudioSource source = null;
            // Reels without their own audio source pass null; the first stop clip is always the
            // one played.
            if (audioManager.asReels != null && reelNumber < audioManager.asReels.Length)
            {
                source = audioManager.asReels[reelNumber];
            }

            audioManager.PlaySfx(audioManager.clip.reelStopSfx[0], source);
        }

        public virtual void ResetStats()
        {
        }

        /// <summary>
        /// Shifts icons down: cell i takes the icon of cell startingIndex + i.
        /// </summary>
        protected virtual void CopyPartToBeginSection(int startingIndex, int copyLength)
        {
            // Going up in i reads each source before it is overwritten, because startingIndex + i
            // is never below i when startingIndex is not negative.
            for (int i = 0; i < copyLength && startingIndex + i < symbolArray.Length; i++)
            {
                symbolArray[i].Icon = symbolArray[startingIndex + i].Icon;
            }
        }

        /// <summary>
        /// The copy made when the reel jumps back up after running reelLength.
        /// </summary>
        protected virtual void CopyPartToBeginSection()
        {
            // With 10 cells and 3 rows this copies cells 5 to 9 into cells 0 to 4.
            int startingIndex = symbolArray.Length - Rows() - 2;
            CopyPartToBeginSection(Mathf.Max(0, startingIndex), Rows() + 2);
        }

        protected virtual void RandomizeNonVisibleIcons()
        {
            // Any mode other than 0 draws from the free-spin pool.
            int[] pool = spinManager != null && spinManager.currentMode != 0 ? randomFSIconPool : randomSlotIconPool;
            // Cells 0 to Rows() keep their icons: the visible rows plus the one cell above them.
            for (int i = Rows() + 1; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(pool);
            }
        }

        protected virtual void SetRandomIcons()
        {
            for (int i = 0; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(randomSlotIconPool);
            }
        }

        /// <summary>
        /// Fills cells from..to (inclusive) with one icon of the pool, a stacked symbol.
        /// </summary>
        protected void StackedSymbol(int[] pool, int from, int to)
        {
            if (pool == null || pool.Length == 0)
            {
                return;
            }

            // One draw covers the whole range; the integer Random.Range excludes its upper bound,
            // so every pool entry can be chosen.
            int icon = pool[Random.Range(0, pool.Length)];
            for (int i = from; i <= to && i < symbolArray.Length; i++)
            {
                symbolArray[i].Icon = icon;
            }
        }

        protected virtual void SetReelBlur(bool isBlur)
        {
            isReelBlur = isBlur;
            for (int i = 0; i < symbolArray.Length; i++)
            {
                symbolArray[i].SetBlur(isBlur);
            }
        }

        /// <summary>
        /// Big symbols listed in symbolArray are drawn in front of their neighbours, stacking from
        /// the top or from the bottom.
        /// </summary>
        protected virtual void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
            if (symbolArray == null || symbolArray.Length == 0)
            {
                return;
            }

            for (int i = 0; i < this.symbolArray.Length; i++)
            {
                Transform cell = this.symbolArray[i].transform;
                // The parameter shadows the field: symbolArray here is the list of big icon ids,
                // and this.symbolArray is the cells.
                bool isHigh = System.Array.IndexOf(symbolArray, this.symbolArray[i].Icon) >= 0;
                // Example with 5 cells: a big icon in cell 3 gets z -0.04 when coverFromUp (i + 1)
                // and -0.02 otherwise (5 - 3); other cells return to their original z.
                float z = isHigh ? -0.01f * (coverFromUp ? i + 1 : this.symbolArray.Length - i) : this.symbolArray[i].OriginalPosition.z;
                cell.localPosition = new Vector3(cell.localPosition.x, cell.localPosition.y, z);
            }
        }

        public void QueueIconOnRow(int row, int symbol)
        {
            // Rows outside the queue are ignored.
            if (row >= 0 && row < queueIconResult.Length)
            {
                queueIconResult[row] = symbol;
            }
        }

        public int GetQueuedIconResult(int row)
        {
            return queueIconResult[row];
        }

        public int GetQueuedIconResultFromBottom(int row)
        {
            return queueIconResult[queueIconResult.Length - 1 - row];
        }

        public virtual void SetAllIconsFromTheQueue()
        {
            SetAllIconsFromTheQueue(0);
        }

        /// <summary>
        /// Writes the queued rows into the cells from reelStartingIndex up (the top row highest).
        /// </summary>
        protected virtual void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            int rows = Rows();
            for (int i = 0; i < rows; i++)
            {
                // With 3 rows and starting index 4, cell 4 gets row 2 (the bottom row) and cell 6
                // gets row 0 (the top row).
                SetIconOnRow(reelStartingIndex + i, queueIconResult[rows - 1 - i]);
            }
        }

        protected void SetIconOnRow(int index, int icon)
        {
            if (index >= 0 && index < symbolArray.Length)
            {
                symbolArray[index].Icon = icon;
            }
        }

        public SlotIconManager GetSlotIconManagerOnRow(int row)
        {
            // Row 0 is the top row, so with 3 rows this returns cell 2.
            return symbolArray[Rows() - 1 - row];
        }

        public SlotIconManager GetSymbol(int index)
        {
            return symbolArray[index];
        }

        /// <summary>
        /// True when the result of this reel shows the icon in one of its visible rows.
        /// </summary>
        public bool IsReelContains(int icon)
        {
            // Reads the queued result, not the cells, so it gives the answer before the reel has
            // stopped.
            for (int i = 0; i < queueIconResult.Length; i++)
            {
                if (queueIconResult[i] == icon)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual void ZoomSymbolOfType(int symbol)
        {
            for (int i = 0; i < queueIconResult.Length; i++)
            {
                if (queueIconResult[i] == symbol)
                {
                    // Each matching queued row is turned into its cell index counted from the
                    // bottom.
                    ZoomSymbolInRow(Rows() - 1 - i);
                }
            }
        }

        /// <summary>
        /// Pulses the cell (index from the bottom) to draw the eye to a landing feature symbol.
        /// </summary>
        public void ZoomSymbolInRow(int index)
        {
            if (index < 0 || index >= symbolArray.Length)
            {
                return;
            }

            GameObject cell = symbolArray[index].gameObject;
            // An earlier pulse is cancelled and the scale reset, so repeated calls never grow the
            // cell.
            LeanTween.cancel(cell);
            cell.transform.localScale = Vector3.one;
            // Scales up to 1.2 in 0.2 seconds and back once.
            LeanTween.scale(cell, new Vector3(1.2f, 1.2f, 1f), 0.2f).setLoopPingPong(1);
        }

        public override void StartFreeSpinsReelAnimation()
        {
            // Every visible cell, 0 to Rows() - 1, is animated whatever its icon.
            for (int i = 0; i < Rows() && i < symbolArray.Length; i++)
            {
                symbolArray[i].AnimateFreeSpinIcon();
            }
        }

        public override void StartBonusReelAnimation()
        {
            for (int i = 0; i < Rows() && i < symbolArray.Length; i++)
            {
                if (symbolArray[i].Icon == (int)Icon.Bonus)
                {
                    symbolArray[i].AnimateBonusIcon();
                }
            }
        }

        public override void StartJackpotReelAnimation()
        {
            for (int i = 0; i < Rows() && i < symbolArray.Length; i++)
            {
                if (symbolArray[i].Icon == (int)Icon.Jackpot)
                {
                    symbolArray[i].AnimateJackpotIcon();
                }
            }
        }

        /// <summary>
        /// Banana server free spins: the wild (icon 301) on the reel plays its free-spin wild clip.
        /// </summary>
        public void ShowBananaServerFreeSpinWild()
        {
            for (int i = 0; i < Rows() && i < symbolArray.Length; i++)
            {
                if (symbolArray[i].Icon == 301)
                {
                    symbolArray[i].AnimateFreeSpinWildIcon();
                }
            }
        }
    }
}
