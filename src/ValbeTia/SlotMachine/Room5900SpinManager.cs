/*
 * Runs the spin presentation for one slot room. While the reels spin, it plays overlay "blur
 * symbol" animations, then stops them with sounds and climax holds, opens expandable wild reels,
 * and shows full-screen symbol wins, win lines and free spin transitions. StartSpining starts the
 * blur animations. PreparingReelStop then runs StopReelAnimation, which stops each reel and sorts
 * its cells into the normal or expandable list through OnThisReelStop. It then runs DoExpendable
 * when an expandable wild landed, then StopBlurSymbols, then OnReelStopped. ResultPresentation
 * hides the overlays and ends in OnFinishPlayWinLineAnimation, which schedules PreparedCheckMove.
 * PrepareInstantStop cuts the stop sequence short, and ResetSpinStatus clears the per-spin
 * counters and lists these methods share.
 */
using System.Collections;
using System.Collections.Generic;
using R5900;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using SimpleJSON;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room5900SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Deactivated in EnterFreeSpinMode when assigned; a null reference is tolerated there.
        /// </summary>
        public GameObject preFreeSpin;
        private Room5900AudioManager audioManager5900;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        
        public GameObject freeSpinMultiplierTxt;

        /// <summary>
        /// Reel indexes that got a climax effect this spin, appended by CanDoClimaxEffectCondition
        /// and cleared in ResetSpinStatus.
        /// </summary>
        [SerializeField] private List<int> blurReelIndex;
        /// <summary>
        /// Overlay objects animated while the reels spin, indexed so that index / 3 (integer
        /// division) gives the reel, as used for sound routing; each needs an Animator and a
        /// Room5900SymbolManager in a parent.
        /// </summary>
        public GameObject[] blurSymbols;
        /// <summary>
        /// Seconds between successive blur symbols settling, used by StopBlurSymbols when quick
        /// spin is on (first value) or off (second value).
        /// </summary>
        public float idleQuickSymStopTime = 0.15f;
        public float idleNormalSymStopTime = 0.3f;
        public ExpandableWild_5900 expWild;
        /// <summary>
        /// Set when a stopped reel is an expandable wild reel; ResultPresentation then adds a 1.5
        /// second delay before showing totals.
        /// </summary>
        private bool haveExpandableWild = false;
        private bool isInstantStop = false;
        private bool isFullReelSymPlay = false;
        public GameObject fullSymbolsWordingText;
        public Sprite[] fullSymbolsWordingTextImg;
        /// <summary>
        /// Running counts of jackpot and scatter symbols settled this spin; the nth one plays the
        /// nth clip of reelJackpotSFX or reelScatterSFX, so those arrays need at least as many
        /// clips as such symbols can appear.
        /// </summary>
        private int jackpotTempCount;
        private int freeSpinTempCount;
        /// <summary>
        /// LeanTween id of the delayed call scheduled by OnFinishPlayWinLineAnimation, kept so the
        /// next spin request can cancel it.
        /// </summary>
        private int ltOnFinishCall = 0;
        private WinLineGenerator lineGenerator;

        /// <summary>
        /// Coroutine handles kept so PrepareInstantStop and ResultPresentation can stop the blur
        /// stop sequence and the expandable wild sequence midway.
        /// </summary>
        private IEnumerator idleBlurSymbol;
        private IEnumerator doExpandableIEnumerator;

        /// <summary>
        /// Number of reels classified as expandable wild reels this spin; CheckFullReelSameSymbol
        /// uses it to pick the cell where the climax can start.
        /// </summary>
        [SerializeField]
        private int expandCount = 0;

        /// <summary>
        /// Cells of stopped reels, grouped by OnThisReelStop, with each reel's rows appended from
        /// the last row down to row 0; both lists grow across reels until ResetSpinStatus clears
        /// them.
        /// </summary>
        [SerializeField]
        List<GameObject> expandableReelList;

        [SerializeField]
        List<GameObject> normalReelList;

        [SerializeField]
        List<int> symbolList;

        [SerializeField]
        GameObject enterFSSymbolBlinkObj;

        [SerializeField]
        private Room5900_ExtraWild extraWild;

        /// <summary>
        /// Bounds for the random Animator speed of each blur symbol; with the int overload of
        /// Random.Range the upper bound is exclusive, so the defaults give 100 to 199.
        /// </summary>
        [SerializeField]
        private int minRange = 100;

        [SerializeField]
        private int maxRange = 200;

        private int tempInd;
        /// <summary>
        /// Count of symbol-hit calls accepted by PlaySymbolHit this spin; calls with a smaller
        /// index are ignored.
        /// </summary>
        private int tempISymHit;

        /// <summary>
        /// Latched by IsExpendable once an expandable wild is found and only cleared by
        /// ResetSpinStatus, so later calls in the same spin keep returning true.
        /// </summary>
        private bool isExpand = false;
        private int tempCountChecker = 0;

        /// <summary>
        /// Looks up the sibling managers before base.Awake runs, then prepares the extra wild. It
        /// settles every blur symbol into idle, which also plays any jackpot or scatter hit
        /// animation and sound and bumps the hit counters. Finally it puts the full-symbol wording
        /// into its idle state.
        /// </summary>
        protected override void Awake()
        {
            audioManager5900 = FindObjectOfType<Room5900AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            lineGenerator = FindObjectOfType<WinLineGenerator>();

            base.Awake();

            extraWild.Init();

            for (int i = 0; i < blurSymbols.Length; i++)
            {
                PlayBlurSymbolIdle(i);
            }

            StopFullSymbolsInAllReels();
        }

        /// <summary>
        /// Plays the jackpot or scatter landing sound for one cell of normalReelList during
        /// CheckFullReelSameSymbol. The guard makes each position sound at most once: with the
        /// counter at 0, index 0 plays and raises it to 1, and a second call with index 0 then
        /// returns early.
        /// </summary>
        private void PlaySymbolHit(GameObject tempSym, int index)
        {
            if (index < tempISymHit)
                return;

            tempISymHit++;

            AudioClip clip = null;
            // index / 3 is integer division before the ceiling, so index 7 gives reel 2 and index
            // 2 gives reel 0.
            int reelIndex = Mathf.CeilToInt(index / 3);

            if (tempSym.GetComponentInParent<Room5900SymbolManager>().Icon == (int)BlurSymbol.Jackpot)
            {
                jackpotTempCount++;
                clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (tempSym.GetComponentInParent<Room5900SymbolManager>().Icon == (int)BlurSymbol.Scatter)
            {
                freeSpinTempCount++;
                clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            if (clip != null)
                audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[reelIndex]);
        }

        /// <summary>
        /// Settles one blur symbol. A jackpot plays its "5-Hit" animation, and a scatter plays
        /// "25-FSHit" in free spin mode or "25-Hit" otherwise. Each hit plays the next clip of its
        /// sound list on that reel's audio source, then the overlay switches to "idle". Settling
        /// the last index clears inSpinning, which lets StartSpining accept a new spin.
        /// </summary>
        private void PlayBlurSymbolIdle(int index)
        {
            tempInd++;

            AudioClip clip = null;
            int reelIndex = Mathf.CeilToInt(index / 3);

            if (blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().Icon == (int)BlurSymbol.Jackpot)
            {
                jackpotTempCount++;
                blurSymbols[index].GetComponentInParent<Room5900SymbolManager>()
                    .GetSpriteAnimator()
                    .Play("5-Hit");
                clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().Icon == (int)BlurSymbol.Scatter)
            {
                freeSpinTempCount++;
                
                string temp = enterFreeSpinMode ? "25-FSHit" : "25-Hit";
                blurSymbols[index].GetComponentInParent<Room5900SymbolManager>()
                    .GetSpriteAnimator()
                    .Play(temp);
                clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            if (clip != null)
                audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[reelIndex]);
            
            blurSymbols[index].GetComponent<Animator>().Play("idle");

            if (index == blurSymbols.Length - 1)
                inSpinning = false;
        }

        /// <summary>
        /// Counters are zeroed first so the sound clips restart from the first entry when every
        /// blur symbol is settled at once during an instant stop.
        /// </summary>
        private void InstantStopBlurSymbol()
        {
            jackpotTempCount = 0;
            freeSpinTempCount = 0;

            for (int i = 0; i < blurSymbols.Length; i++)
            {
                PlayBlurSymbolIdle(i);
            }

            ResetReelEnd();
        }

        /// <summary>
        /// Sounds the cell's hit, then idles and hides its BlurSymbol child; the cell must have a
        /// child named exactly "BlurSymbol".
        /// </summary>
        private void DisableNormalReelListObject(int i)
        {
            PlaySymbolHit(normalReelList[i].gameObject, i);
            normalReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("idle");
            normalReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);

        }

        private void DisableExpandableReelListObject(int i)
        {
            expandableReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("idle");
            expandableReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
        }

        private void PlayFullSymStopSfx(int i)
        {
        }

        /// <summary>
        /// Settles the normal cells one at a time, holding longer when they keep matching the first
        /// non-wild symbol. fakeSym is that symbol, and indexClimax is the cell where a climax may
        /// start, chosen from expandCount. A climax plays only if no cell before it mismatched;
        /// countCheck counts mismatches, and any mismatch stops further climax or short waits.
        /// Example with expandCount 1: cells 0 to 5 wait REEL_WAIT_TIME each. Cell 6 plays the
        /// climax, holds for its length and then waits 0.5 seconds, and matching cells after it
        /// wait 0.5 seconds. Expandable cells are hidden together at the end.
        /// </summary>
        private IEnumerator CheckFullReelSameSymbol(float expWaitTime)
        {
            int reelClimaxStage = 0;
            float climaxTime = 0;
            var countCheck = 0;
            var isSameSym = false;
            var tempSymList = new List<int>();
            
            for (int i = 0; i < normalReelList.Count; i++)
            {
                tempSymList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
            }

            int indexClimax = 0;

            // Any expandCount other than 1, 2 or 3, including 0, leaves the climax at cell 0.
            if (expandCount == 3)
            {
                indexClimax = 0;
            }
            else if (expandCount == 2)
            {
                indexClimax = 3;
            }
            else if (expandCount == 1)
            {
                indexClimax = 6;
            }

            // SameSymbolInReel skips the wild codes and returns -1 when every cell is wild, in
            // which case no cell matches fakeSym.
            var fakeSym = SameSymbolInReel(tempSymList);
            
            for (int i = 0; i < normalReelList.Count; i++)
            {
                if (i == indexClimax && countCheck == 0 && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    climaxTime += PlayReelClimaxEffect(reelClimaxStage, 3);
                    // Advances the climax stage, wrapping by the number of climax sequences; the
                    // audio manager's list is used when present, otherwise the SoundBox
                    // singleton's list.
                    reelClimaxStage = (reelClimaxStage + 1) %
                                      (audioMixerManager != null
                                          ? audioMixerManager.clip.reelClimaxSequences.Length
                                          : SoundBox.Instance.reelClimaxSequences.Length);
                    yield return new WaitForSeconds(climaxTime); //Hold a bit
                    PlayFullSymStopSfx(i);
                    expWaitTime = 0.5f;
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                }
                else if (i > indexClimax && countCheck == 0 && isSameSym &&
                         normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    PlayFullSymStopSfx(i);
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                    expWaitTime = 0.5f;
                }
                else
                {
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                    expWaitTime = REEL_WAIT_TIME;
                }

                // Any cell that differs from fakeSym raises countCheck and gets the full reel
                // wait.
                if (isSameSym == false)
                {
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;

                    if (isSameSym == false)
                    {
                        countCheck++;
                    }

                    expWaitTime = REEL_WAIT_TIME;
                }

                DisableNormalReelListObject(i);
                yield return new WaitForSeconds(expWaitTime);
            }

            for (int i = 0; i < expandableReelList.Count; i++)
            {
                DisableExpandableReelListObject(i);
            }
        }

        /// <summary>
        /// Settles the blur overlays after the reels stop, in one of three orders. With an
        /// expandable wild, it defers to CheckFullReelSameSymbol. When the centre cell of reel 2
        /// holds a jackpot, overlay 7 settles first and the rest follow in order, skipping 4, 7 and
        /// 10. A climax hold follows the last overlay, then 4 and 10 settle last with 2 second
        /// holds. Otherwise overlay 7 settles first and every other one follows at the idle stop
        /// interval. All paths end in ResetReelEnd.
        /// </summary>
        private IEnumerator StopBlurSymbols()
        {
            int reelClimaxStage = 0;

            if (IsExpendable())
            {

                var expWaitTime = REEL_WAIT_TIME;
                yield return StartCoroutine(CheckFullReelSameSymbol(expWaitTime));
            }
            else if (CanEnterFreeSpin())
            {
                // Under the index / 3 reel mapping, overlays 4, 7 and 10 sit on reels 1, 2 and 3,
                // the same reels DoEnterFreeSpinSymbolBlink checks at row 1.
                PlayBlurSymbolIdle(7);

                if (blurSymbols[7].GetComponentInParent<Room5900SymbolManager>().Icon == (int)Symbol.Jackpot)
                {
                    audioManager5900.Play201HitSfx();
                    blurSymbols[7]
                        .GetComponentInParent<Room5900SymbolManager>()
                        .GetSpriteAnimator().Play("201-Hit");
                }

                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    float climaxTime = 0;

                    if (i != 4 && i != 10 && i != 7)
                        PlayBlurSymbolIdle(i);

                    if (i == blurSymbols.Length - 1)
                    {
                        climaxTime += PlayReelClimaxEffect(reelClimaxStage, 0);
                        reelClimaxStage = (reelClimaxStage + 1) %
                                          (audioMixerManager != null
                                              ? audioMixerManager.clip.reelClimaxSequences.Length
                                              : SoundBox.Instance.reelClimaxSequences.Length);
                        // Overwrites the climax length just added, so the hold after the last
                        // overlay is a fixed 2 seconds on top of the normal interval; with quick
                        // spin on, the quick interval is used instead and the hold is skipped.
                        climaxTime = 2.0f;
                    }

                    yield return IsQuickSpin
                        ? new WaitForSeconds(idleQuickSymStopTime)
                        : new WaitForSeconds( idleNormalSymStopTime + climaxTime);
                }

                float climax = 2.0f;

                PlayBlurSymbolIdle(4);

                if (blurSymbols[4].GetComponentInParent<Room5900SymbolManager>().Icon == (int)Symbol.Bonus)
                {
                    audioManager5900.Play202HitSfx();
                    blurSymbols[4]
                        .GetComponentInParent<Room5900SymbolManager>()
                        .GetSpriteAnimator().Play("202-Hit");
                }

                PlayReelClimaxEffect(reelClimaxStage, 1);
                reelClimaxStage = (reelClimaxStage + 1) %
                                  (audioMixerManager != null
                                      ? audioMixerManager.clip.reelClimaxSequences.Length
                                      : SoundBox.Instance.reelClimaxSequences.Length);
                yield return new WaitForSeconds(climax);

                PlayBlurSymbolIdle(10);

                if (blurSymbols[10].GetComponentInParent<Room5900SymbolManager>().Icon == (int)Symbol.Bonus)
                {
                    audioManager5900.Play202HitSfx();
                    blurSymbols[10]
                        .GetComponentInParent<Room5900SymbolManager>()
                        .GetSpriteAnimator().Play("202-Hit");
                    // The second 2 second hold only happens when overlay 10 shows a bonus.
                    yield return new WaitForSeconds(climax);
                }
            }
            else
            {
                PlayBlurSymbolIdle(7);

                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    if (i != 7)
                        PlayBlurSymbolIdle(i);

                    yield return IsQuickSpin
                        ? new WaitForSeconds(idleQuickSymStopTime)
                        : new WaitForSeconds( idleNormalSymStopTime);
                }
            }

            ResetReelEnd();
        }

        /// <summary>
        /// Ends the spinning state. It fades out the background music, reports that the reel climax
        /// is over, re-enables the settings and help buttons, and resets any custom climax effect.
        /// Climax and spinning sounds are stopped through the legacy SoundManager or the
        /// GameAudioManager, depending on AudioManager.IsAvailable.
        /// </summary>
        private void ResetReelEnd()
        {
            audioMixerManager.PlayBGMFadeOut();
            SlotMachineEvent.DoUpdateReelStatus(false, (int)COMMON_STATE.REEL_SPINNING_CLIMAX);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect) ((ICustomEffect) currentSlotMachine).ResetCustomReelClimax();
            
            if (!Sound.AudioManager.IsAvailable && audioSourceClimaxSfx != null)
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            else if (Sound.AudioManager.IsAvailable)
                FindObjectOfType<GameAudioManager>()
                    .StopAudioSourceSFX();
            
            if (!Sound.AudioManager.IsAvailable && audioSourceSpinningSfx != null)
            {
                // The fade-out takes 0.1 seconds on quick spin; otherwise it is the spin clip's
                // length scaled by REEL_WAIT_TIME, e.g. a 2 second clip with a wait time of 0.5
                // fades over 1 second.
                var length = IsQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME;
                // Fading out the reel spinning sound before it stops
                SoundManager.CrossOut(length, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);    
            }
                
            inSpinning = false;    
        }

        /// <summary>
        /// Turns every blur overlay on with a random speed. It uses the "freespin" state only when
        /// free spin mode is on and spins remain, otherwise "normal". The start point is staggered
        /// by a tenth of the clip per overlay, so overlay 3 starts at 0.3.
        /// </summary>
        private void StartBlurSymbols()
        {
            if (enterFreeSpinMode && slotdata.freeSpinTotalCount > 0)
            {
                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    blurSymbols[i].SetActive(true);
                    blurSymbols[i].GetComponent<Animator>().speed = Random.Range(minRange, maxRange);
                    blurSymbols[i].GetComponent<Animator>().Play("freespin", -1, (0.1f * i));
                }
            }
            else
            {
                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    blurSymbols[i].SetActive(true);
                    blurSymbols[i].GetComponent<Animator>().speed = Random.Range(minRange, maxRange);
                    blurSymbols[i].GetComponent<Animator>().Play("normal", -1, (0.1f * i));
                }
            }
            
        }

        /// <summary>
        /// The inSpinning guard drops repeat requests until PlayBlurSymbolIdle, ResetReelEnd or
        /// ResultPresentation clears the flag.
        /// </summary>
        public override void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
        {
            if (inSpinning)
                return;

            base.StartSpining(autoSpinCount, canUpdateAutoSpinCount);
            StartBlurSymbols();

        }

        /// <summary>
        /// Cuts the timed stop short. It stops the blur, reel-stop, reel-stopped and
        /// icon-processing coroutines, then stops every reel at once in column order. Each stopped
        /// reel still goes through OnThisReelStop, so the cell lists are filled as in a normal
        /// stop. OnReelStopped then starts, and every overlay settles immediately.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (idleBlurSymbol != null)
                StopCoroutine(idleBlurSymbol);

            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            
            Debug.Log("<color=orange>Trigger instant stop spinning</color>");
            if (!Sound.AudioManager.IsAvailable) SoundManager.StopSFX();
            SM_PlayControllerManager.DisableSpinButton();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0) TriggerFirstReelStopEvent();
                var isLastReel = i == currentSlotMachine.LastCol();
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastReel, true);
                OnThisReelStop(slotReelsObject[i], i);
            }

            StartCoroutine(OnReelStopped(spinType));
            isInstantStop = true;
            InstantStopBlurSymbol();
        }
        
        /// <summary>
        /// Forces quick spin off when GameId parses to 400 or more while auto spin is available, or
        /// in the 3x5 base mode; GameId must be an integer string or int.Parse throws.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == (int)GameMode.BASE_GAME_3x5)
            {
                IsQuickSpin = false;
                UpdateQuickSpinState();
            }
            return getQuickSpinWaitTime;
        }

        /// <summary>
        /// Order matters here: the reels stop first, and OnThisReelStop fills the cell lists that
        /// the expandable wild step and StopBlurSymbols read. The totals are reset before the
        /// overlays settle, and OnReelStopped starts last. The blur coroutine is created before it
        /// runs so that instant stop can cancel it by handle.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            var waitTime = GetWaitTimeIfQuickSpin();
            stopReelCo = StopReelAnimation();
            idleBlurSymbol = StopBlurSymbols();
            yield return StartCoroutine(stopReelCo);

            if (IsExpendable())
            {
                doExpandableIEnumerator = DoExpendable();
                yield return StartCoroutine(doExpandableIEnumerator);
                yield return new WaitForSeconds(0.5f);
                audioManager5900.StopExpandableWildSfx();
            }

            ResetTotalWin();
            yield return StartCoroutine(idleBlurSymbol);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }
        
        /// <summary>
        /// Reads the centre cell of reel 2 (row 1) from the result grid; a jackpot there selects
        /// the free spin stop order in StopBlurSymbols.
        /// </summary>
        private bool CanEnterFreeSpin()
        {
            var isEnterFreeSpin = false;

            if (masterSymbolsList[2][1].symbol == (int) Symbol.Jackpot)
            {
                isEnterFreeSpin = true;
            }

            return isEnterFreeSpin;
        }    

        /// <summary>
        /// Scans every reel and row of the result grid for the expandable wild code. The break
        /// leaves only the row loop, and the result is latched in isExpand.
        /// </summary>
        private bool IsExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == (int) Symbol.ExpandableWild)
                    {
                        isExpand = true;
                        break;
                    }
                }
            }

            return isExpand;
        }

        /// <summary>
        /// Opens each reel that contains an expandable wild in column order, waiting 1.4 seconds
        /// after each one so the openings play one after another.
        /// </summary>
        private IEnumerator DoExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains((int) Symbol.ExpandableWild))
                {
                    extraWild.CheckAndOpen(reelManager[i].gameObject, i);

                    yield return new WaitForSeconds(1.4f); //wait till it finish the complete anime
                }
            }
        }

        /// <summary>
        /// Sorts the stopped reel's cells into the two lists. When the grid has an expandable wild,
        /// reels that the extra wild marks as expandable go to expandableReelList and raise
        /// expandCount, and the rest go to normalReelList. Without one, reels 0 to 2 are normal and
        /// reels 3 and up go to the expandable list.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (IsExpendable())
            {
                if (extraWild.IsThisExpandableWildReel(slotReelObject, index))
                {
                    haveExpandableWild = true;
                    expandCount++;

                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject currentObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                        expandableReelList.Add(currentObject);
                    }
                }
                else
                {
                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject currentObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                        normalReelList.Add(currentObject);
                    }
                }
            }
            else if (index < 3)
            {
                for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                {
                    GameObject currentObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                    normalReelList.Add(currentObject);
                }
            }
            else
            {
                for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                {
                    GameObject currentObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                    expandableReelList.Add(currentObject);
                }
            }
        }

        /// <summary>
        /// Returns true when every non-wild value equals the first non-wild value, treating codes 1
        /// and 801301 as wild; an empty or all-wild list returns true.
        /// </summary>
        private bool IsSameSymbolInReel(List<int> symbolList)
        {
            int firstValue = -1;

            foreach (int curValue in symbolList)
            {
                if (curValue == 1 || curValue == 801301) // Wild symbol
                {
                    continue;
                }

                if (firstValue == -1)
                {
                    firstValue = curValue;
                }

                if (firstValue != curValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first non-wild value, treating codes 1 and 801301 as wild, or -1 if there is
        /// none; for example [1, 5, 7] gives 5.
        /// </summary>
        int SameSymbolInReel(List<int> symbolList)
        {
            var firstValue = -1;

            foreach (int curValue in symbolList)
            {
                if (curValue == 1 || curValue == 801301) // Wild symbol
                {
                    continue;
                }

                if (firstValue == -1)
                {
                    firstValue = curValue;
                }
            }

            return firstValue;
        }

        /// <summary>
        /// Clears every per-spin list, counter and flag used by the stop sequence before the base
        /// reset, so that OnThisReelStop starts with empty cell lists and the hit sounds restart
        /// from their first clip.
        /// </summary>
        public override void ResetSpinStatus()
        {
            expandableReelList.Clear();
            normalReelList.Clear();
            expandCount = 0;
            haveExpandableWild = false;
            isExpand = false;
            jackpotTempCount = 0;
            freeSpinTempCount = 0;
            tempInd = 0;
            tempISymHit = 0;

            extraWild.CancelWildTween();
            isInstantStop = false;
            blurReelIndex.Clear();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Dims every icon unless the scatter count in line is 15, when the whole grid is shown as
        /// a win; every icon manager must be a Room5900SymbolManager for the cast to succeed.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (numberOfScatterSymbolsInLine == 15)
            {
                return;
            }
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelM = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager iconManager = reelM.GetSlotIconManagerOnRow(j);
                    ((Room5900SymbolManager) iconManager).AnimateDimIcon();
                }
            }
        }

        /// <summary>
        /// With a scatter count in line of 15, input stays disabled through the full-grid animation
        /// before the base checks run.
        /// </summary>
        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            if (numberOfScatterSymbolsInLine == 15)
            {
                // disable the input button until it finish the whole animation
                SlotMachineEvent.DoInputDisabled(true);
            }

            base.SpecialEventChecking(spinType);
        }

        /// <summary>
        /// Shows the spin result. It blocks instant stop and stops any blur or expandable wild
        /// coroutine still running. It then hides the overlays and pulls the symbols forward with
        /// ShowSymbol(-0.01). A jackpot with an amount ends here. Otherwise a win is presented in
        /// order: the big win hold, the full-grid animation, the expandable wild delay, the
        /// five-of-a-kind wait, and then either the big win or the win lines.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            SpecialEventChecking(spinType);

            if (doExpandableIEnumerator != null)
            {
                StopCoroutine(doExpandableIEnumerator);
            }

            if (idleBlurSymbol != null)
            {
                StopCoroutine(idleBlurSymbol);
            }

            for (int i = 0; i < blurSymbols.Length; i++)
            {
                blurSymbols[i].GetComponent<Animator>().Play("idle");
                blurSymbols[i].SetActive(false);

                if (i == blurSymbols.Length - 1)
                    inSpinning = false;
            }

            ShowSymbol(-0.01f);
            extraWild.CancelWildTween();

            // Jackpot results stop here; the remaining win flow is left to the jackpot handling
            // outside this method.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }


            float waitTime = 0.0f;

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // Full-grid win: every cell gets its win frame and plays its own "<icon>-Animate"
                // state, the wording banner shows the scatter symbol, and the sequence holds for 5
                // seconds.
                if (numberOfScatterSymbolsInLine == 15)
                {
                    int animateIcon = -1;

                    audioManager5900.PlayFullReelSymSfx();

                    for (var i = 0; i < slotReelsObject.Length; i++)
                    {
                        for (int j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            ReelManager reelM = slotReelsObject[i].GetComponent<ReelManager>();
                            SlotIconManager iconManager = reelM.GetSlotIconManagerOnRow(j);
                            animateIcon = iconManager.Icon;

                            iconManager.transform.Find("WinFrame").gameObject.SetActive(true);
                            iconManager.isWinningSymbol = true;

                            iconManager.GetSpriteAnimator().Play(animateIcon + "-Animate");
                        }
                    }

                    waitTime += PlayFullSymbolsInAllReels(scatterSymbol);

                    yield return new WaitForSeconds(5.0f);
                }

                // to delay the total win showing
                if (haveExpandableWild)
                {
                    yield return new WaitForSeconds(1.5f);
                }
              
                // Replaces the value from the full-grid step; a positive five-of-a-kind time adds
                // its sound when the machine supports it and a wait of that time plus 0.5 seconds.
                waitTime  = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if(waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (!inBigWin)
                    PlayHighSymbolSfx();

                // A big win does not call OnFinishPlayWinLineAnimation here; that continues from
                // OnBigWinFinish once the big win display closes.
                if (isItBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    if (numberOfScatterSymbolsInLine == 15)
                    {
                        audioManager5900.StopFullReelSymSfx();

                    }
                    currentSlotMachine.ShowBigWin();
                }

                // Sequence of the normal spin
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int) GameMode.BASE_GAME_3x3 && slotdata.freeSpinTotalCount == 0 && numberOfScatterSymbolsInLine != 15)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME); 
                    }

                    if (!isItBigWin)
                    {
                        // Getting into FreeSpin, we need to show Wins
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                        {
                            if (slotdata.winLineCount == 0)
                            {
                                OnFinishPlayWinLineAnimation();
                            }
                            else
                            {
                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                            }
                        }
                        else if (slotdata.winLineCount > 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
                else
                {
                    if (!isItBigWin)
                    {
                        if (slotdata.winLineCount > 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);    
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// With a plain line win (no scatter in line and no jackpot), all wins are shown and the
        /// next step is delayed 2.3 seconds; the coin count-up runs only when it is not a big win.
        /// The delayed call stops icon and line-number animations, refreshes the display for a
        /// jackpot, and then moves on to the next spin step. Its id is stored so a new spin can
        /// cancel it.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();

            var delayUpdateTime = 0.0f;

            if (totalCoinsWin > 0 && numberOfScatterSymbolsInLine == 0 && jackpotType == -1)
            {
                ShowAllWins();

                if (!IsBigWin(currentMode, totalCoinsWin)) StartCoroutine(UpdateCoinLoop());

                delayUpdateTime = 2.3f;
            }

            ltOnFinishCall = LeanTween.delayedCall(this.gameObject, delayUpdateTime,
                () =>
                {
                    StopIconAnimate();
                    lineGenerator.StopLineNumberAnimation();
                    if (jackpotType != -1 && slotdata.jackpotAmount > 0)
                    {
                        DispatchUpdateDisplayEvent();
                    }
                    
                    PreparedCheckMove(currentSpinType);
                }).id;
        }

        /// <summary>
        /// A null callback returns without showing any lines, so callers must pass one for the
        /// sequence to continue.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction == null)
            {
                return;
            }

            /// Play the win line animation and execute the callback function
            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
        }

        /// <summary>
        /// Starts the full-grid sound, banner image, line-number animation and banner animation,
        /// and returns the 2 second wait it expects the caller to add.
        /// </summary>
        private float PlayFullSymbolsInAllReels(int symbol)
        {
            float waitTime = 2.0f; //because it suppose to be 3s, but have comsume 1s in before

            audioManager5900.PlayFullReelSymSfx();
            SetFullSymbolTextImage(symbol);
            lineGenerator.PlayAllLineNumberAnimation();
            fullSymbolsWordingText.GetComponent<Animator>().Play("Animate");

            return waitTime;
        }

        private void StopFullSymbolsInAllReels()
        {
            fullSymbolsWordingText.GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Maps the symbol to its banner sprite, with Wild and any unlisted code using entry 0;
        /// fullSymbolsWordingTextImg needs at least 9 entries for the Free case.
        /// </summary>
        private void SetFullSymbolTextImage(int symbolCode)
        {
            switch (symbolCode)
            {
                case (int) Symbol.Wild:
                default:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[0];
                    break;
                case (int) Symbol.Ruby:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[1];
                    break;
                case (int) Symbol.Sapphire:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[2];
                    break;
                case (int) Symbol.Emerald:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[3];
                    break;
                case (int) Symbol.Amethyst:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[4];
                    break;
                case (int) Symbol.Jackpot:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[5];
                    break;
                case (int) Symbol.Bonus:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[6];
                    break;
                case (int) Symbol.Scatter:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[7];
                    break;
                case (int) Symbol.Free:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[8];
                    break;
            }
        }

        /// <summary>
        /// Enter sequence for free spins. It blocks input and clears the total win, waits one reel
        /// interval, then plays the win sound and the symbol blink. After the free spin delay it
        /// stops the blink, hides the play controls, stops auto spin and sound effects, and opens
        /// the feature pop-up. The 5 reel base mode shows the free spin selection and pauses the
        /// music with a fade so it can resume later; other modes show the plain free spin pop-up.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            DoEnterFreeSpinSymbolBlink();
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp((int)EFeaturePopUps.FREE_SPIN);
            ShowSymbol();
            if (currentMode == (int) GameMode.BASE_GAME_5)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                // Changed to FadeOut, let BGM be 'Paused' so when ExitFreeSpinGoToNormalSpin has called, it can fade in where it left;
                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }

            Debug.Log("freespin is active!");
        }
        
        /// <summary>
        /// Hides the toast by scaling it to zero; ExitFreeSpinMode restores scale 1. The current
        /// machine must be a SlotMachineP060 for the cast.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            enterFreeSpinMode = true;
            ((SlotMachineP060)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);

            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Swaps to the free spin background only when it differs from the normal one, shows the
        /// free spin panel if assigned, and stops every icon animation.
        /// </summary>
        public override void ChangeIntoFreeSpin()
        {
            //swap out the background
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            if (currentSlotMachine.freeSpinPlayController)
            {
                Debug.Log("About to show the free spin panel");
                currentSlotMachine.freeSpinPlayController.ShowPanel(true);
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelM = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager iconManager = reelM.GetSlotIconManagerOnRow(j);
                    ((Room5900SymbolManager) iconManager).StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Clears the win total and free type, restores the toast and coin text, hides the free
        /// spin button and switches back to the normal win music. After the base exit it resets
        /// every icon's sprite colour to opaque white, undoing any dimming left from free spins.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP060)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            StopIconAnimate();
            base.ExitFreeSpinMode();

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.Icon = iconManager.Icon;
                    ((Room5900SymbolManager)iconManager).GetSymbolObject().GetComponent<tk2dSprite>().color =
                            new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        /// <summary>
        /// Reads the free spin totals and free type from the server response, then plays the free
        /// spin pop-up.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode node = JSON.Parse(response);
            slotdata.freeSpinTotalCount = node["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = node["CurrentFreeSpins"].AsInt;
            freeType = node["FreeType"].AsInt;

            /// play the freespin popup anim
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
        }

        /// <summary>
        /// Rebuilds the winning line list only when coins were won. Any direction other than -1 is
        /// stored as 1, so a direction of 0 becomes 1. totalWinOfAKind ends as the largest symbol
        /// count among the lines. The coinsWin, line and numberOfSymbol lists are appended to
        /// without being cleared here.
        /// </summary>
        protected override void ProcessWinLines(string jsonData)
        {
            JSONNode node = JSON.Parse(jsonData);
            JSONArray winArray = node["WinningLines"].AsArray;

            if (totalCoinsWin > 0)
            {
                winningLineList.Clear();
                totalWinOfAKind = 0;

                foreach (JSONNode win in winArray)
                {
                    int coinsWin = win["CoinsWin"].AsInt;
                    int currentLine = win["Line"].AsInt;
                    int symbol = win["Symbol"].AsInt;
                    int numberOfSymbol = win["NumberOfSymbol"].AsInt;

                    var direction = win["Direction"].AsInt;
                    if (direction != -1) direction = 1;


                    this.coinsWin.Add(coinsWin);
                    line.Add(currentLine);
                    this.numberOfSymbol.Add(numberOfSymbol);

                    totalWinOfAKind = numberOfSymbol > totalWinOfAKind ? numberOfSymbol : totalWinOfAKind;


                    winningLineList.Add(new Model.WinningLine(currentLine, numberOfSymbol, coinsWin, symbol, direction));
                }
            }
        }

        /// <summary>
        /// Counts scatter and jackpot codes among the queued results of one reel; the bonus count
        /// is passed through unchanged.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {
                    case (int) BlurSymbol.Scatter:
                        freespinIconCount++;
                        break;

                    case (int) BlurSymbol.Jackpot:
                        jackpotIcon++;
                        break;
                }
            }
        }


        /// <summary>
        /// For the reel that just stopped, counts how many earlier reels hold a jackpot or scatter,
        /// adds this reel, and zooms the symbol when the sound scheme allows that count at this
        /// index. A jackpot is checked before a scatter, so a reel with both only zooms the
        /// jackpot.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            //those symbols that need sound effect, we need to count it according pattern, slotsymbol's sound will actually 
            //call from here depends on pattern list

            int totalFreespinScatter = 0;
            int totalJackpotScatter = 0;
            int totalBonusScatter = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains((int) BlurSymbol.Jackpot))
                    totalJackpotScatter++;

                if (reelManager[i].IsReelContains((int)BlurSymbol.Scatter))
                    totalFreespinScatter++;
                
                if (reelManager[i].IsReelContains((int) BlurSymbol.Bonus))
                    totalBonusScatter++;
            }

            if (reelManager[index].IsReelContains((int) BlurSymbol.Jackpot))
            {
                totalJackpotScatter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotScatter, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType((int) BlurSymbol.Jackpot);
                }
            }
            else if (reelManager[index].IsReelContains((int) BlurSymbol.Scatter))
            {
                totalFreespinScatter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreespinScatter, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType((int) BlurSymbol.Scatter);
                }
            }
        }

        /// <summary>
        /// Stops the reels one by one. Before each reel it waits the reel interval, shortened on
        /// quick spin. When the previous reel had a climax, it first waits for that reel to finish
        /// spinning, subtracts that time from the interval and stops the climax sound. The last
        /// column always stops with the climax flag on. For other columns, the flag for the next
        /// reel comes from CanDoClimaxEffectCondition using the icon counts so far.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            int totalBonusIcon = 0;
            int totalJackpotIcon = 0;
            int totalFreeSpinIcon = 0;

            var skipReelWaitTime = IsQuickSpin;

            bool isClimaxNeed = false;
            var timer = 0.0f;

            // Bonus/Freespin must have 3 symbols in a reel to trigger
            for (int index = 0; index < currentSlotMachine.Cols(); index++)
            {
                var reelTime = ReelWaitTime() - (skipReelWaitTime ? DeductQuickSpinReelWaitTime() : 0);

                SumSymbolsInThisReel(slotReelsObject[index], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                timer = 0.0f;

                // wait until the previous reel stop spinning
                while (isClimaxNeed && slotReelsObject[index-1].GetComponent<ReelManagerV3>()
                           .isSpinning)
                {
                    timer += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                
                if (!Sound.AudioManager.IsAvailable && isClimaxNeed && audioSourceClimaxSfx != null)
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                else if (Sound.AudioManager.IsAvailable && isClimaxNeed)
                    FindObjectOfType<GameAudioManager>()
                        .StopAudioSourceSFX();
                
                if (currentSlotMachine is ICustomEffect && isClimaxNeed &&
                    !Sound.AudioManager.IsAvailable && isClimaxNeed && audioSourceClimaxSfx != null)  //This is for sfx
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                
                yield return new WaitForSeconds(reelTime - timer);

                isClimaxNeed = false;

                if (index == currentSlotMachine.LastCol())
                {
                    isClimaxNeed = true;
                }
                StopReelSpinning(index, isClimaxNeed, true);
                OnThisReelStop(slotReelsObject[index], index);
                FireFirstReelStopEvent(index);
                if (index != currentSlotMachine.LastCol())
                {
                    isClimaxNeed = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, index);
                }
            }

            yield return new WaitForSeconds(timer);
        }

        /// <summary>
        /// Checks whether the next reel qualifies for a climax: first jackpots against the 1-3-5
        /// pattern, then scatters against the 1-2-3-4-5 pattern, each with a threshold of 3. A
        /// match is recorded in blurReelIndex.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex+1, totalJackpotIcon, 3, ReelPattern.R5_135, false))
            {
                blurReelIndex.Add(currentReelIndex+1);
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex+1, totalFreeSpinIcon, 3, ReelPattern.R5_12345, false))
            {
                blurReelIndex.Add(currentReelIndex+1);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Runs when the big win display closes (isShow false). After 0.1 seconds and then the
        /// symbol animation time, it shows win lines when there are some and auto spin is off,
        /// otherwise it finishes directly; nothing happens if no coins were won.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (isShow) return;

            var waitTime = 0.1f;

            if (totalCoinsWin > 0)
            {
                StartCoroutine(OnCompleteAction(waitTime, () =>
                {
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                            {
                                /// Play win line animation after done the symbol animation
                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                            }
                            else
                            {
                                /// just skip if no win line
                                OnFinishPlayWinLineAnimation();
                            }
                        }
                    ));
                }));
            }
        }

        /// <summary>
        /// Before a new spin request it re-allows instant stop, stops symbol sounds and cancels the
        /// pending delayed call from the previous result.
        /// </summary>
        protected override IEnumerator GetSpinInfo(
            SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0.0f)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            audioManager5900.StopSymbolSfx();
            LeanTween.cancel(ltOnFinishCall);

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Starts the blur overlays before requesting the free spin result, and also stops the
        /// blink, cancels the pending delayed call, re-allows instant stop and resets symbol
        /// layering.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            StartBlurSymbols();
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");
            LeanTween.cancel(ltOnFinishCall);
            audioManager5900.StopSymbolSfx();
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Scatter win data is processed before the base free spin handling.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Applies the given depth to every icon through SetLayerAndPosition; ResultPresentation
        /// passes -0.01 and the other callers use 0.
        /// </summary>
        private void ShowSymbol(float posZ = 0.0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);

                    ((Room5900SymbolManager)iconManager).SetLayerAndPosition(posZ);
                }
            }
        }

        protected override void ShowExtraFreeSpin()
        {
            DoEnterFreeSpinSymbolBlink();
            base.ShowExtraFreeSpin();
        }

        /// <summary>
        /// Plays the transition sound when an audio manager exists, then hides the extra spins
        /// after the given time, waits 1 second and starts the next free spin.
        /// </summary>
        protected override IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            if (audioMixerManager != null)
                audioMixerManager.PlaySfx(audioManager5900.clip.FreeSpinTransitionSfx);
            
            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();

            yield return new WaitForSeconds(1.0f);

            PrepareNextFreeSpin();
        }

        /// <summary>
        /// Highlights the free spin symbols and restarts the blink. It picks "Center" when the
        /// middle cells of both reels 1 and 3 show a bonus, "Left" or "Right" when only one of them
        /// does, and plays nothing further when neither does.
        /// </summary>
        private void DoEnterFreeSpinSymbolBlink()
        {
            HighLightFreeSpinSymbol();
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");

            if (masterSymbolsList[1][1].symbol == (int) Symbol.Bonus && (masterSymbolsList[3][1].symbol == (int) Symbol.Bonus))
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Center");
            }
            else if (masterSymbolsList[1][1].symbol == (int) Symbol.Bonus && (masterSymbolsList[3][1].symbol != (int) Symbol.Bonus))
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Left");
            }
            else if (masterSymbolsList[1][1].symbol != (int) Symbol.Bonus && (masterSymbolsList[3][1].symbol == (int) Symbol.Bonus))
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Right");
            }
        }
    }
}
