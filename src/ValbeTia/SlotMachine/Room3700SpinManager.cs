/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2. Before the reels stop, it reveals
 * sticky wild overlays and a group of per-cell overlays from the queued results. It then stops the
 * reels one by one with optional climax effects, waits for the last column and runs
 * ResultPresentation, which branches into jackpot, big win, ordinary win or no-win paths. In free
 * spin mode an extra zoom, shake and arrow sequence turns cells in certain icon code ranges into
 * sticky wild overlays. Fields such as freespinCounter, isPlayingWinLine, isSpartaFull and
 * disableInstantStop carry state between these coroutines and the play controller. Stored
 * coroutine handles let a new request or an instant stop cancel work still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.Extensions;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.UI;
using ValbeTia.Utils;
using BriveMex;
using CommonFunction = ValbeTia.Utils.CommonFunction;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Overrides base spin hooks. Start must run before any method that walks reelManager or the
    /// overlay arrays.
    /// </summary>
    public class Room3700SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Signature of OnPreFreeSpinResponse: the free type and total coins win parsed from a
        /// pre-free-spin response.
        /// </summary>
        public delegate void PreFreeSpinResponse(int freeType, long totalCoinsWin);

        /// <summary>
        /// Set in PreparingReelStop to the running StopReelAnimation so PrepareInstantStop can stop
        /// it partway.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Shown by ActiveSparta for bigWinHoldTime plus half a second when a big win starts.
        /// </summary>
        [Space(10)]
        public GameObject spartaAvatar;
        /// <summary>
        /// alertSfx is played at the start of the big win branch in ResultPresentation.
        /// </summary>
        public AudioClip bonusTransitionSfx, freespinTransitionSfx, alertSfx;

        /// <summary>
        /// ResultPresentation enters the jackpot branch only while this event has a subscriber.
        /// DoJackpotTriggerEvent invokes it 5.5 s later, passing OnFinishPlayWinLineAnimation as
        /// the completion callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3700;

        /// <summary>
        /// Raised by DoPreFreeSpinResponse after ProcessPreFreeSpinData has parsed the response.
        /// </summary>
        public event PreFreeSpinResponse OnPreFreeSpinResponse;

        /// <summary>
        /// Returned by the BigWinRatio override.
        /// </summary>
        private int room3700BigWinRatio = 10;
        public float expandRespinWaitTime = 6.0f;
        /// <summary>
        /// Base gap before each reel stop in StopReelAnimation, read through ReelWaitTime.
        /// </summary>
        public float reelWaitTime = 0.3f;
        /// <summary>
        /// Subtracted from reelWaitTime in quick spin, e.g. 0.3 - 0.1 gives 0.2 s between reel
        /// stops.
        /// </summary>
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin. PreparingReelStop waits this long before stopping
        /// reels whether or not quick spin is on.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// How long ResultPresentation holds after a big win is detected before showing the big win
        /// popup.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Time the extra free spin banner stays up. ShowExtraFreeSpin adds 0.5 s when the win is
        /// not a big win, so 1.0 becomes 1.5 s.
        /// </summary>
        public float freespinRetriggerDelayTime = 1.0f;
        /// <summary>
        /// Wait after wins are shown before win lines start. AnimateExtraFreeSpinIconAnimation
        /// waits this plus 0.2 s.
        /// </summary>
        private float symbolAnimationTime = 2.0f;

        [Space(10), Header("Special Animation Time Control")]
        public float zoomInOutTransitionTime = 0.5f;
        /// <summary>
        /// Wait after the arrow strike sound before the first group of icons plays its hit state.
        /// </summary>
        public float arrowTransitionTime = 1.0f;
        /// <summary>
        /// Gap after each sticky wild overlay reveal in EnableSticky2xWild, and part of the gap
        /// between random overlay reveals in EnableRandomSparta.
        /// </summary>
        public float delayAnimateIconBetweenTime = 0.2f;
        /// <summary>
        /// Hold after the sticky-wild cells play animation state 4 in checkSpecialAnimateSymbol.
        /// </summary>
        public float holdGetHitTime = 1.0f;
        /// <summary>
        /// Hold after the second reel shake, before icons and overlays return to their resting
        /// depth.
        /// </summary>
        public float holdAnimateIconTime = 1.0f;
        public float holdStickyWild2xTime = 1.0f;
        public float delayWildEnable = 1.5f;

        [Header("Wild Animation Name")]
        public string wildAnimationName = "SpecialWild";
        public string wildAppearAnimationName = "WildStick";
        public string wild2xAnimationName = "Wild2xStick";

        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        /// <summary>
        /// Handle of the delayed win line start scheduled in OnBigWinFinish. GetSpinInfo and
        /// GetFreeSpinInfo stop it so old win lines do not begin during a new spin.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Handle of OnReelStopped, kept so PrepareInstantStop can stop it before the base instant
        /// stop runs.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// Set to zero in Start and returned by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;
        private int totalWinLeanTweenId;
        /// <summary>
        /// Read from "FreeType" in login JSON and sent back in FreeSpinRequestData. It selects the
        /// selection popup over the plain popup in EnterFreeSpinEffect. ExitFreeSpinMode sets it to
        /// 0.
        /// </summary>
        private int freeSpinType;
        /// <summary>
        /// Looked up in Start and may be null, so each use is guarded. It mirrors
        /// disableInstantStop so its stop button can honour the lock.
        /// </summary>
        private Room3700PlayController playController;
        /// <summary>
        /// Index i holds the ReelManagerV3 of slotReelsObject[i]. Built in Start.
        /// </summary>
        private ReelManagerV3[] reelManager;

        [Header("Sticky Wild Object")]
        public GameObject[] stickyWildObj;

        /// <summary>
        /// Taken from the same GameObject in Start. Provides the zoom, shake and arrow effects used
        /// by checkSpecialAnimateSymbol.
        /// </summary>
        public Room3700CustomEffect customEffect;
        private IEnumerator _checkSpecialAnimateSymbol;
        /// <summary>
        /// One entry per reel with one child per row, like stickyWildObj. EnableRandomSparta shows
        /// these and ResetSparta hides them.
        /// </summary>
        public GameObject[] stickySpartaObj;
        /// <summary>
        /// Copied from slotdata.freeSpinCurrentCount each time OnFinishPlayWinLineAnimation runs.
        /// checkSpecialAnimateSymbol does nothing while the two match, so its sequence plays at
        /// most once per free spin count. PlayWinLineAnimation skips lines when it equals the total
        /// count.
        /// </summary>
        private int freespinCounter;
        /// <summary>
        /// disableInstantStop makes PrepareInstantStop return early. isSpartaFull is set by
        /// EnableRandomSparta and makes ResultPresentation restore the reels first.
        /// isPlayingWinLine, when set, makes GetFreeSpinInfo run the special sequence instead of a
        /// request.
        /// </summary>
        private bool disableInstantStop, isSpartaFull, isPlayingWinLine;

        [Header("RandomSparta")]
        public float delayRandomSpartaAnimateIconBetween = 0.2f;
        /// <summary>
        /// Hold after the last random overlay is revealed, before instant stop is allowed again.
        /// </summary>
        public float holdRandomSpartaDisplay = 1.0f;
        /// <summary>
        /// Set when EnableRandomSparta plays its reveal and cleared by ResultPresentation. While
        /// set, CanDoClimaxEffectCondition counts FirstSparta results on reel index 4.
        /// </summary>
        private bool isRandomSparta;

        /// <summary>
        /// Calls the base Start first, then turns quick spin off and syncs its toggle. It hides the
        /// extra spin banner, caches reel managers and hides all overlays.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0;
            playController = FindObjectOfType<Room3700PlayController>();
            IsQuickSpin = false;
            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (var i = 0; i < reelManager.Length; i++) reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();

            customEffect = GetComponent<Room3700CustomEffect>();

            // Needs reelManager and currentSlotMachine ready, so it must stay after the base Start
            // and the cache loop.
            ResetStickyWild();
        }

        /// <summary>
        /// Paired with OnDisable so a disabled manager stops reacting to the static big win and
        /// reel complete events.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs when the big win popup is shown or hidden; only hiding (isShow false) does work.
        /// Outside free spin mode with coins won, it shows wins and then, after
        /// symbolAnimationTime, plays win lines or finishes directly. In free spin mode it shows
        /// wins, then stops icon animation, plays lines, and follows with the special symbol
        /// sequence before finishing.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (isShow == false && totalCoinsWin > 0 && enterFreeSpinMode == false)
            {
                if (currentSlotMachine is ICustomAudioV2) (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    // inBigWin is set by ResultPresentation's big win branch, so while it remains
                    // set the wild sound is skipped.
                    if (inBigWin == false)
                        PlayHighSymbolSfx();
                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        // When slotdata has a free spin total, the lines are skipped and the
                        // finish handler runs at once.
                        if (slotdata.freeSpinTotalCount == 0)
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        else
                            OnFinishPlayWinLineAnimation();
                    }));
                    // The spin button returns right away rather than after the win lines;
                    // GetSpinInfo cancels the pending line start if the player spins.
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (isShow == false && enterFreeSpinMode == true)
            {
                if (currentSlotMachine is ICustomAudioV2) (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(() => { StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation())); });
                    }));
                }));
            }
        }

        /// <summary>
        /// Walks every cell of every reel and plays the wild symbol sound at most once, if any
        /// winning cell holds a Wild icon.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool isFirstCheck = false;
            for (int col = 0; col < reelManager.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager item = reelManager[col].GetSlotIconManagerOnRow(row);
                    if (isFirstCheck == false && item.Icon == (int)SlotIconType.Wild)
                        if (item.isWinningSymbol)
                            isFirstCheck = true;
                }
            }
            if (isFirstCheck)
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
        }

        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Order: force a free spin total for the bonus bar stadium case, restore a full overlay
        /// group, clear the per-spin flags, run SpecialEventChecking, then branch on jackpot, win
        /// or no win. Every branch ends in OnFinishPlayWinLineAnimation, directly or through
        /// callbacks, except big wins, which continue in OnBigWinFinish.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            if (currentMode == (int)SlotMachineMode.EnterTheStadiumMode && freeSpinType == (int)FreespinType.Bonusbar && enterFreeSpinMode == false)
            {
                // In EnterTheStadiumMode with the bonus bar free type and not yet in free spin, a
                // total of 1 makes the later checks here, in OnBigWinFinish and in
                // PlayWinLineAnimation take their free spin paths.
                slotdata.freeSpinTotalCount = 1;
            }
            // The group set up by EnableRandomSparta is reset on every reel, and the 2 s pause
            // lets the restore play before any win is shown.
            if (isSpartaFull)
            {
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    slotReelsObject[i].GetComponent<Room3700ReelManager>().ResetSpartaAnimation();
                }
                if (GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaRestoreSfx != null)
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaRestoreSfx);
                yield return new WaitForSeconds(2.0f);
            }
            // Cleared here so EnableRandomSparta on the next spin starts from false.
            isRandomSparta = false;
            isSpartaFull = false;

            SpecialEventChecking(spinType);

            // Needs a subscriber, a jackpot type other than -1 and a positive jackpot amount. Any
            // of these failing falls through to the win check.
            if (OnTriggerJackpotEventRoom3700 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                var isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    // While set, DimNotWinningIcon returns early and OnBigWinFinish skips the wild
                    // sound.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    // Not awaited: the avatar stays up 0.5 s longer than the bigWinHoldTime wait
                    // that follows.
                    StartCoroutine(ActiveSparta());
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // Five of a kind passes 2.5 to UpdateCoinLoop instead of 0.
                    if (slotdata.totalWinOfAKind == 5)
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    else
                        StartCoroutine(UpdateCoinLoop(0));
                }

                // A positive wait from CheckFiveOfAKind is extended by 0.5 s, e.g. 2.0 becomes 2.5
                // s before the general win sound.
                var waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2) (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();
                if (waitTime > 0) yield return new WaitForSeconds(waitTime + 0.5f);
                if (currentSlotMachine is ICustomAudioV2) (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();

                // Only ordinary wins show their wins here; a big win shows them in OnBigWinFinish
                // after its popup closes.
                if (isItBigWin == false)
                {
                    yield return new WaitForSeconds(0.1f);
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                // The big win total goes into slotdata before the event and popup. The rest of the
                // presentation resumes in OnBigWinFinish.
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    // Manual spin, no respin left and no auto spin. In normal mode without free
                    // spins the spin button returns before the wait, so the player can start a new
                    // spin during the line animation.
                    if (spinType == SpinManager.Type.Spin && reSpin <= 0 && IsAutoSpinAvailable() == false)
                    {
                        if (currentMode == (int)SlotMachineMode.NormalMode && slotdata.freeSpinTotalCount == 0)
                            SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                        yield return new WaitForSeconds(symbolAnimationTime);
                        PlayWinLineAnimation(() => { StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation())); });
                    }
                    else
                    {
                        // Auto spin skips the win line animation and goes straight to the special
                        // check and finish, so the next auto spin is not held up.
                        if (IsAutoSpinAvailable())
                        {
                            StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation()));
                        }
                        else
                        {
                            yield return new WaitForSeconds(symbolAnimationTime);
                            PlayWinLineAnimation(() => { StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation())); });
                        }
                    }
                }
                // Ends here so the no-win branch below never runs after a win.
                yield break;
            }
            else
            {
                // No win: only the special symbol sequence, which itself finishes at once outside
                // free spin mode.
                StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation()));
            }
        }

        /// <summary>
        /// Runs its sequence only in free spin mode and only once per free spin count, since every
        /// caller passes OnFinishPlayWinLineAnimation, which updates freespinCounter. It sorts
        /// cells by icon code into two groups, plays a zoom, shake and arrow effect, and turns the
        /// second group into sticky wild overlays. It calls oncomplete at the end even when no cell
        /// qualifies, so the caller's flow always continues.
        /// </summary>
        private IEnumerator checkSpecialAnimateSymbol(Action oncomplete = null)
        {
            if (enterFreeSpinMode == false || freespinCounter == slotdata.freeSpinCurrentCount)
            {
                if (oncomplete != null)
                    oncomplete();
                yield break;
            }

            // Passing true also hides win frames, which StopIconAnimate would otherwise keep in
            // free spin mode.
            StopIconAnimate(true);
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            // Clearing this stops GetFreeSpinInfo from routing back into this sequence.
            isPlayingWinLine = false;
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            yield return new WaitForSeconds(0.5f);

            // realIconList and stickyWildList are filled in the same step, so index i of each
            // refers to the same cell. The loops below depend on that pairing.
            List<SlotIconManager> fakeIconList = new List<SlotIconManager>();
            List<SlotIconManager> realIconList = new List<SlotIconManager>();
            List<GameObject> stickyWildList = new List<GameObject>();

            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager _icon = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    int icon = _icon.Icon;
                    // Codes above 200 other than 204 and 205 qualify. For example, 300 goes to
                    // fakeIconList, 6100 to realIconList, and 204 or 8000 to neither.
                    if (icon > 200 && icon != 204 && icon != 205)
                    {
                        if (icon < 6000)
                        {
                            fakeIconList.Add(_icon);
                            // The main camera is placed at z -100, so z -3.2 brings the icon in
                            // front of icons resting at z 0 for the whole sequence.
                            _icon.gameObject.transform.localPosition = new Vector3(_icon.gameObject.transform.localPosition.x,
                                _icon.gameObject.transform.localPosition.y, -3.2f);
                            (_icon as Slot3700SymbolManager).AnimateHighPayIcon(0);
                        }
                        else if (icon < 8000)
                        {
                            stickyWildList.Add(stickyWildObj[col].transform.GetChild(row).gameObject);
                            realIconList.Add(_icon);
                            _icon.gameObject.transform.localPosition = new Vector3(_icon.gameObject.transform.localPosition.x,
                                _icon.gameObject.transform.localPosition.y, -3.2f);
                            (_icon as Slot3700SymbolManager).AnimateHighPayIcon(0);
                        }
                    }
                }
            }

            // If no cell qualified, every effect is skipped and only oncomplete runs.
            if (fakeIconList.Count > 0 || realIconList.Count > 0)
            {
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().shieldUpSfx);
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().zoomInPanelSfx);
                customEffect.ReelZoomIn();
                yield return new WaitForSeconds(zoomInOutTransitionTime + 1.0f);

                customEffect.ShakeReel();
                yield return new WaitForSeconds(2.0f);
                customEffect.ActiveArrow(true);

                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().arrowStrikeSfx);
                yield return new WaitForSeconds(arrowTransitionTime);

                for (int i = 0; i < fakeIconList.Count; i++)
                {
                    (fakeIconList[i] as Slot3700SymbolManager).AnimateHighPayIcon(1);
                }
                // Fixed wait after the first group plays state 1, before it drops back to z 0.
                yield return new WaitForSeconds(1.05f);

                for (int i = 0; i < fakeIconList.Count; i++)
                {
                    fakeIconList[i].transform.localPosition = new Vector3(fakeIconList[i].transform.localPosition.x,
                    fakeIconList[i].transform.localPosition.y, 0f);
                }

                for (int i = 0; i < realIconList.Count; i++)
                {
                    (realIconList[i] as Slot3700SymbolManager).AnimateHighPayIcon(4);
                }
                yield return new WaitForSeconds(holdGetHitTime);

                for (int i = 0; i < realIconList.Count; i++)
                {
                    (realIconList[i] as Slot3700SymbolManager).AnimateHighPayIcon(2);

                    // The overlay sits at -1.8, in front of resting icons but behind the
                    // sticky-wild cells still at -3.2.
                    stickyWildList[i].transform.localPosition = new Vector3(stickyWildList[i].transform.localPosition.x,
                        stickyWildList[i].transform.localPosition.y, -1.8f);

                    GameAudioManager.GetInstance<Room3700AudioManager>().PlayRandomStickyWild();
                    stickyWildList[i].SetActive(true);
                    if (stickyWildList[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                    {
                        stickyWildList[i].GetComponent<Animator>().Play(wildAnimationName);
                    }
                }
                yield return new WaitForSeconds(0.5f);

                customEffect.ShakeReel();
                yield return new WaitForSeconds(holdAnimateIconTime);

                for (int i = 0; i < realIconList.Count; i++)
                {
                    // Icons return to z 0 and overlays to -0.001, just in front of them, so the
                    // sticky wild stays visible over its cell.
                    realIconList[i].transform.localPosition = new Vector3(realIconList[i].transform.localPosition.x,
                    realIconList[i].transform.localPosition.y, 0f);

                    stickyWildList[i].transform.localPosition = new Vector3(stickyWildList[i].transform.localPosition.x,
                        stickyWildList[i].transform.localPosition.y, -0.001f);
                }

                customEffect.ReelZoomRestore();

                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().zoomOutPanelSfx);
                yield return new WaitForSeconds(zoomInOutTransitionTime);
            }

            if (oncomplete != null)
                oncomplete();
        }

        /// <summary>
        /// Keeps each overlay parent active but hides every per-row child. It also hides the random
        /// overlays of the same reel, so stickySpartaObj needs at least as many entries as
        /// stickyWildObj.
        /// </summary>
        private void ResetStickyWild()
        {
            for (int i = 0; i < stickyWildObj.Length; i++)
            {
                stickyWildObj[i].SetActive(true);
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(false);
                    // Runs once per row of reel i. After the first call the children are hidden,
                    // so later calls play no sound.
                    ResetSparta(i);
                }
            }
        }

        /// <summary>
        /// Hides every row overlay of reel i and plays the deactivate sound once for each overlay
        /// that was active.
        /// </summary>
        private void ResetSparta(int i)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                if (stickySpartaObj[i].transform.GetChild(j).gameObject.activeInHierarchy == true)
                {
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaDeactiveSfx);
                }
                stickySpartaObj[i].transform.GetChild(j).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Yields one frame at a time until no other check is running, then claims inChecking. An
        /// extra free spin award returns with inChecking still set. The banner's delayed call leads
        /// to PrepareNextFreeSpin, and ContinueNextFreeSpin releases the flag. The other two
        /// branches differ only in the wait before PrepareNextFreeSpin.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
            {
                yield return true;
            }

            inChecking = true;
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    // E.g. 3 added spins shows "+ 3".
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    // Fades the background to half alpha over 1 s behind the banner.
                    LeanTween.alpha(FadeBackground(), 0.5f, 1.0f);
                }
                yield break;
            }
            else if (remainingFreeSpin >= 0)
            {
                // Uses the win or the normal result wait from the machine's custom options,
                // depending on whether this free spin won.
                if (slotdata.totalWin > 0)
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                else
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);

                PrepareNextFreeSpin();
            }
            else
            {
                PrepareNextFreeSpin();
            }
            inChecking = false;
        }

        /// <summary>
        /// Clears inChecking, which CheckFreeSpinNextMove leaves set after an extra spin award, and
        /// reports one fewer remaining spin.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            // Any positive remaining count fetches another free spin. Zero or a negative count
            // ends free spin mode.
            if (remainingFreeSpin > 0)
            {
                StartCoroutine(GetFreeSpinInfo());
            }
            else if (remainingFreeSpin <= 0)
            {
                // Leaving free spin: flags are reset, the count is clamped to 0, the spin button
                // and closing popup appear, and input is enabled again.
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;
                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// Restarts the animation of every FreeSpin cell, highlights it and brings it to z -0.8. It
        /// waits symbolAnimationTime plus 0.2 s (2.2 s by default) before calling the callback,
        /// which must not be null.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager _icon = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (_icon.Icon == (int)SlotIconType.FreeSpin)
                    {
                        _icon.GetSpriteAnimator().StopAndResetFrame();
                        _icon.AnimateFreeSpinIcon();
                        _icon.HighLightWinAndSpecialSymbol();
                        _icon.transform.localPosition = new Vector3(_icon.transform.localPosition.x,
                            _icon.transform.localPosition.y, -0.8f);
                    }
                }
            }

            PlayFreeSpinWinSFX();
            yield return new WaitForSeconds(symbolAnimationTime + 0.2f);

            callBackFunction();
        }

        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            // The delayed call is tied to the banner object. Its delay is
            // freespinRetriggerDelayTime, plus 0.5 s unless this spin is a big win; then it hides
            // the banner and prepares the next free spin.
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0.0f : 0.5f), () =>
            {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// After 1 s, dims the reels and pops every cell whose icon number, written in decimal,
        /// starts with "5" (e.g. 5, 52 or 5003). The pop is a 0.5 s scale to 1.2, an icon animation
        /// for 2.5 s, then a 0.5 s scale back. That ends 4.5 s after the call, before the jackpot
        /// event fires at 5.5 s.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                DimNotWinningIcon();

                for (int col = 0; col < reelManager.Length; col++)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); row++)
                    {
                        SlotIconManager slotIcon = reelManager[col].GetSlotIconManagerOnRow(row);
                        int slotIconNum = slotIcon.Icon;
                        bool isJackpotIcon = slotIconNum.ToString().StartsWith("5");

                        if (isJackpotIcon)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.8f);
                                slotIcon.transform.Find("WinFrame").gameObject.SetActive(false);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.AnimateIcon();
                                }
                                LeanTween.delayedCall(this.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                                        {
                                            slotIcon.StopAnimateIcon();
                                        });
                                    }
                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(this.gameObject, 5.5f, () =>
            {
                // ResultPresentation only calls this method while the event has a subscriber.
                OnTriggerJackpotEventRoom3700(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Clears lines through the room line manager and returns each icon to OriginalPosition,
        /// undoing any z offsets. Win frames are hidden outside free spin mode, or whenever
        /// isCloseWinFrame is true.
        /// </summary>
        private void StopIconAnimate(bool isCloseWinFrame = false)
        {
            (reelsLineManager as Room3700LineManager).ClearLine();
            for (int col = 0; col < reelManager.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager slotIcon = reelManager[col].GetSlotIconManagerOnRow(row);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                    if (enterFreeSpinMode == false || isCloseWinFrame)
                    {
                        Transform winFrame = slotIcon.transform.Find("WinFrame");
                        if (winFrame != null)
                        {
                            winFrame.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the quick spin toggle with IsQuickSpin and resets the play controller's buttons.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room3700BigWinRatio;
        }

        /// <summary>
        /// Resets the first reel's stats and any custom climax effect. Returning 0 adds no extra
        /// wait to an instant stop.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
            }

            return 0;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the win total and free type and hides all overlays before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ResetStickyWild();
            base.ExitFreeSpinMode();
        }

        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            // int.Parse throws a FormatException if GameId is not numeric.
            return new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };
        }

        /// <summary>
        /// In free spin mode reveals sticky overlays, then the random overlay group. It waits the
        /// quick spin time, runs the reel stop, and starts OnReelStopped. Both coroutine handles
        /// are stored for PrepareInstantStop.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            if (enterFreeSpinMode == true)
            {
                yield return StartCoroutine(EnableSticky2xWild());
            }
            yield return StartCoroutine(EnableRandomSparta());
            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Reveals the overlay for each queued StickyWild or StickyWild2x result, waiting
        /// delayAnimateIconBetweenTime after each. Overlays already active are left alone, so
        /// sticky wilds kept from earlier spins are neither replayed nor re-sounded.
        /// </summary>
        private IEnumerator EnableSticky2xWild()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Overlay child j matches queued result index Rows()-1-j. With four rows,
                    // child 0 pairs with queued index 3.
                    if (rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == (int)SlotIconType.StickyWild2x)
                    {
                        if (stickyWildObj[i].transform.GetChild(j).gameObject.activeInHierarchy == false)
                        {
                            stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(true);
                            if (stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                            {
                                stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().Play(wild2xAnimationName);
                            }

                            GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().appearStickyWildSfx);
                            yield return new WaitForSeconds(delayAnimateIconBetweenTime);
                        }
                    }
                    else if (rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == (int)SlotIconType.StickyWild)
                    {
                        if (stickyWildObj[i].transform.GetChild(j).gameObject.activeInHierarchy == false)
                        {
                            stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(true);
                            if (stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                            {
                                stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().Play(wildAppearAnimationName);
                            }

                            GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().appearStickyWildSfx);
                            yield return new WaitForSeconds(delayAnimateIconBetweenTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts queued results reel by reel. countSpartaWithWild is a running total of
        /// FirstSparta, Sparta, StickyWild and StickyWild2x results. countSparta only counts the
        /// first two kinds, and only while checkSpartaInReel is false. Six or more of those with a
        /// win plays the random reveal; a full group on the first two reels sets isSpartaFull
        /// instead.
        /// </summary>
        private IEnumerator EnableRandomSparta()
        {
            int countSparta = 0, countSpartaWithWild = 0;
            bool checkSpartaInReel = false;
            float _time = 0;
            isSpartaFull = false;

            List<GameObject> spartaObj = new List<GameObject>();

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManagerV3 rm = slotReelsObject[i].GetComponent<ReelManagerV3>();
                //ignore current sparta in reel 1st and 2nd
                if (i < 2 && rm.IsReelContains((int)SlotIconType.FirstSparta) == false && rm.IsReelContains((int)SlotIconType.Sparta) == false && !checkSpartaInReel)
                {
                    // Once set it stays set for the remaining reels, so countSparta stops growing
                    // from this reel on.
                    checkSpartaInReel = true;
                }
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    int rmKeepResult = rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j);
                    if (rmKeepResult == (int)SlotIconType.FirstSparta || rmKeepResult == (int)SlotIconType.Sparta)
                    {
                        countSpartaWithWild++;
                        if (!checkSpartaInReel)
                        {
                            countSparta++;
                            spartaObj.Add(stickySpartaObj[i].transform.GetChild(j).gameObject);
                        }
                    }
                    else if (rmKeepResult == (int)SlotIconType.StickyWild || rmKeepResult == (int)SlotIconType.StickyWild2x)
                    {
                        countSpartaWithWild++;
                    }
                }

                // For a later reel, a running total that is a multiple of 4*(i+1) marks that reel
                // for climax, e.g. 12 on reel index 2 or 16 on index 3.
                if (isSpartaFull && countSpartaWithWild % (4 * (i + 1)) == 0)
                {
                    slotReelsObject[i].GetComponent<Room3700ReelManager>().isClimax = true;
                }

                // Checked after the rule above, so it only marks reels 0 and 1. It needs a
                // non-zero multiple of 8 across both, e.g. 8.
                if (i == 1 && countSpartaWithWild % 8 == 0 && countSpartaWithWild != 0)
                {
                    isSpartaFull = true;
                    slotReelsObject[0].GetComponent<Room3700ReelManager>().isClimax = true;
                    slotReelsObject[1].GetComponent<Room3700ReelManager>().isClimax = true;
                }
            }

            // Needs at least six counted results, no full group and a positive slotdata.totalWin.
            if (countSparta >= 6 && isSpartaFull == false && slotdata.totalWin > 0)
            {
                isRandomSparta = true;

                disableInstantStop = true;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }

                // Loops a 0.01-unit camera nudge every 0.2 s as a shake during the reveal.
                LeanTween.move(Camera.main.gameObject, new Vector3(Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp();
                for (int i = 0; i < spartaObj.Count; i++)
                {
                    if (GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaSfx != null)
                        GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaSfx);
                    spartaObj[i].SetActive(true);
                    _time += delayEnableSpinTime;
                    // Each reveal waits delayAnimateIconBetweenTime plus REEL_WAIT_TIME before the
                    // next.
                    yield return new WaitForSeconds(delayAnimateIconBetweenTime + REEL_WAIT_TIME);
                }
                LeanTween.cancel(Camera.main.gameObject);
                // After cancelling the shake, the camera is snapped to (0, 0, -100) rather than
                // restored to where it was before.
                Camera.main.gameObject.transform.position = new Vector3(0f, 0f, -100f);

                yield return new WaitForSeconds(holdRandomSpartaDisplay);
                disableInstantStop = false;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }
            }
            else if (isSpartaFull)
            {
                // A full group keeps instant stop blocked. StopReelAnimation lifts the block when
                // it reaches the last column.
                disableInstantStop = true;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }
            }
        }

        /// <summary>
        /// Ignored while disableInstantStop is set. Otherwise the reel stop, OnReelStopped and
        /// selected-icon coroutines are stopped before the base instant stop, so they do not keep
        /// running alongside it.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (disableInstantStop)
                return;

            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops columns in order. A locked reel is skipped, except that clearing inSpinning still
        /// happens if it is the last one. When the previous decision allowed a climax, it waits for
        /// the previous reel to finish and counts that time in sumWaitTime, which is then taken off
        /// this reel's wait. The climax effect's length is added to the wait. After each non-last
        /// column it decides whether the next reel gets a climax.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            int reelClimaxSoundIndex = 0;
            bool canDoClimax = false;
            bool isClimaxActivated = false;
            var sumWaitTime = 0f;

            // Reset so the counts summed reel by reel belong only to this spin.
            totalBonusIcon = 0; totalJackpotIcon = 0; totalFreeSpinIcon = 0;

            for (int count = 0; count < currentSlotMachine.Cols(); count++)
            {
                if (reelManager[count].isReelLocked)
                {
                    if (count == currentSlotMachine.LastCol())
                        inSpinning = false;
                }
                else
                {
                    // E.g. 0.3 - 0.1 = 0.2 s in quick spin, 0.3 s otherwise.
                    var waitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0f);
                    SumSymbolsInThisReel(slotReelsObject[count], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    sumWaitTime = 0f;
                    while (canDoClimax && reelManager[count - 1].isSpinning)
                    {
                        sumWaitTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (AudioManager.IsAvailable == false && canDoClimax && audioSourceClimaxSfx != null)
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    else if (AudioManager.IsAvailable && canDoClimax)
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();

                    if (currentSlotMachine is ICustomEffect && canDoClimax)
                    {
                        if (AudioManager.IsAvailable == false && canDoClimax && audioSourceClimaxSfx != null)
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);

                        waitTime += PlayReelClimaxEffect(reelClimaxSoundIndex, count);
                        // Cycles through the climax clips, e.g. with three clips the stage goes 0,
                        // 1, 2, 0.
                        reelClimaxSoundIndex = (reelClimaxSoundIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }

                    yield return new WaitForSeconds(waitTime - sumWaitTime);

                    isClimaxActivated = false;
                    if (count == currentSlotMachine.LastCol())
                    {
                        //Stop spinning sound
                        if (AudioManager.IsAvailable == false && audioSourceSpinningSfx != null)
                        {
                            // Fade length is 0.1 s in quick spin, otherwise 30% of the clip, e.g.
                            // 0.6 s for a 2 s clip.
                            var _f = isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
                            SoundManager.CrossOut(_f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }

                        isClimaxActivated = true;
                        // Instant stop is allowed again once the last column starts stopping,
                        // which lifts the block set for a full group.
                        disableInstantStop = false;
                        if (playController != null)
                        {
                            playController.disableInstantStop = disableInstantStop;
                        }
                    }

                    StopReelSpinning(count, isClimaxActivated, true);
                    OnThisReelStop(slotReelsObject[count], count);
                }

                FireFirstReelStopEvent(count);

                if (count != currentSlotMachine.LastCol())
                {
                    canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, count);
                    Debug.Log("canDoReelClimaxEffect: " +
                              canDoClimax);
                    // totalBonusIcon / 4 is integer division, e.g. 9 counts as 2. This extra rule
                    // can only turn a climax on, and only when isSpartaFull is set.
                    if (CommonFunction.CheckCanDoClimax(count + 1, totalBonusIcon / 4, 3, ReelPattern.R5_12345, true) && isSpartaFull)
                        canDoClimax = true;
                }
            }

            // Waits the time spent on the last climax wait a second time before re-enabling the
            // setting and help buttons.
            yield return new WaitForSeconds(sumWaitTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
            }

            if (AudioManager.IsAvailable == false && canDoClimax && audioSourceClimaxSfx != null)
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            else if (AudioManager.IsAvailable && canDoClimax)
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
        }

        /// <summary>
        /// Plays the custom climax for the reel. Reel index 2 with exactly three jackpot icons uses
        /// the last clip of the sequence; otherwise the stage's clip is used. Through the audio
        /// manager the wait is 80% of the returned length, e.g. 2.5 s gives 2.0 s. Returns 0 when
        /// the machine has no custom effect.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float waitTime = 0;
            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).PlayCustomReelClimax(reelIndex);
                AudioClip climaxSound = reelIndex == 2 &&
                                        totalJackpotIcon == 3
                    ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1]
                    : (currentSlotMachine as ICustomEffect).GetClimaxSoundSet(reelClimaxStageIndex);
                if (AudioManager.IsAvailable)
                {
                    GameAudioManager gameAudioManager = FindObjectOfType<GameAudioManager>();
                    waitTime = gameAudioManager.PlayClimaxSfx(climaxSound) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = climaxSound.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    waitTime = DefineReelWaitTime(waitTime, climaxSound);
                }
            }

            return waitTime;
        }

        /// <summary>
        /// Adds this reel's queued results to the running totals passed by reference. The four
        /// StickyWild and Sparta kinds all count as bonus icons.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row))
                {
                    case (int)SlotIconType.FreeSpin:
                        freespinIconCount++;
                        break;

                    case (int)SlotIconType.Jackpot:
                        jackpotIcon++;
                        break;

                    case (int)SlotIconType.StickyWild:
                    case (int)SlotIconType.FirstSparta:
                    case (int)SlotIconType.Sparta:
                    case (int)SlotIconType.StickyWild2x:
                        bonusIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears wins and stops sounds. It releases inSpinning at once only in normal mode with no
        /// jackpot and no auto spin; otherwise it waits until inSpinning is cleared elsewhere. It
        /// then waits for the last column to stop spinning and starts ResultPresentation, keeping
        /// its handle so a new spin can stop it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == -1 && currentMode == (int)SlotMachineMode.NormalMode && IsAutoSpinAvailable() == false)
                inSpinning = false;

            //Wait for inSpinning
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            //Wait for last column stop
            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            // Only a manual spin with no free spin total disables the spin button.
            if (spinType == SpinManager.Type.Spin && slotdata.freeSpinTotalCount == 0)
                SM_PlayControllerManager.DisableSpinButton();

            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Subscribed to OnReelSpinComplete with the stopped reel's index. It counts earlier reels
        /// containing Jackpot or FreeSpin, then this reel. A reel holding both is judged on Jackpot
        /// only. E.g. jackpots on reels 0 and 2 give a count of 2 when index 2 stops.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            //get fs and climax count
            int freeSpinCounter = 0, jackpotCounter = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains((int)SlotIconType.Jackpot))
                    jackpotCounter++;
                if (reelManager[i].IsReelContains((int)SlotIconType.FreeSpin))
                    freeSpinCounter++;
            }
            //start animate if climax
            if (reelManager[index].IsReelContains((int)SlotIconType.Jackpot))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCounter, 2, ReelPattern.R5_35))
                {
                    reelManager[index].ZoomSymbolOfType((int)SlotIconType.Jackpot);
                }
            }
            else if (reelManager[index].IsReelContains((int)SlotIconType.FreeSpin))
            {
                freeSpinCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinCounter, 2, ReelPattern.R5_35))
                {
                    reelManager[index].ZoomSymbolOfType((int)SlotIconType.FreeSpin);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        #region [API CALLING METHODS]

        /// <summary>
        /// Cancels everything left from the previous result before the new request: win line sound,
        /// the delayed line start, line coroutines and ResultPresentation.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            // Called for its side effect of forcing quick spin on; the returned time is not used
            // here.
            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            // Reads FreeType before handing the same JSON to the base class, so freeSpinType is
            // set by the time the base handling runs.
            ProcessFreeSpinType(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Cancels leftovers like GetSpinInfo and hides the free spin button. If a win line is
        /// still playing and this is not the first free spin, it runs the special symbol sequence
        /// and its finish handler instead of sending the request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            GetWaitTimeIfQuickSpin();
            if (isPlayingWinLine && slotdata.freeSpinCurrentCount != 1)
            {
                StartCoroutine(checkSpecialAnimateSymbol(() => OnFinishPlayWinLineAnimation()));
            }
            else
            {
                yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
            }
        }
        #endregion

        #region [METHOD FOR SPIN]

        /// <summary>
        /// Forces quick spin on, and never off, when GameId is 400 or more with auto spin, or in
        /// FreeSpinMode. It always returns getQuickSpinWaitTime.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == (int)SlotMachineMode.FreeSpinMode)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }
            return getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Skipped during a big win. Otherwise highlights every cell and brings winning cells
        /// forward to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            for (int col = 0; col < reelManager.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager slotIcon = reelManager[col].GetSlotIconManagerOnRow(row);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        #endregion

        #region [METHOD FOR FREE SPIN]

        protected override float FreeSpinTimeDelay()
        {
            // Pause in EnterFreeSpinEffect between the free spin symbol animation and the mode
            // switch with its popups.
            return 5f;
        }

        /// <summary>
        /// Allows a climax only when the free spin or jackpot count meets the R5_35 rule with
        /// threshold 2 and reel index 3 has just stopped. Any other reel gets false. When the
        /// random reveal played and all four queued results on reel index 4 are FirstSparta, it
        /// also returns false.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 2, ReelPattern.R5_35) ||
                CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R5_35))
            {
                if (currentReelIndex + 1 == 4)
                {
                    int count = 0;
                    if (isRandomSparta)
                    {
                        for (int j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            if (reelManager[4].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == (int)SlotIconType.FirstSparta)
                            {
                                count++;
                            }
                        }
                    }
                    if (count != 4)
                        return true;
                }
            }
            return false;
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Disables input, highlights free spin symbols and plays their animation. It waits
            // FreeSpinTimeDelay, hides the play controller, stops auto spin, enters free spin mode
            // and shows the popup for the free type. When resumed from login it restores sticky
            // overlays from the queued results.
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);
            CheckFreeSpinSymbolToHighlight();
            if (currentSlotMachine is SlotMachineFrozen)
                currentAudioCore.RestoreBGMStateAccordingly(true);

            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)FeaturePopupType.FreeSpin);
            if (freeSpinType == (int)FreespinType.Bonusbar)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            if (callFromLogin == true)
            {
                yield return StartCoroutine(EnableSticky2xWild());
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Looks for any FreeSpin cell; on the first one found it highlights the whole grid once
        /// and returns. With none it changes nothing.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager _icon = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (_icon.Icon == (int)SlotIconType.FreeSpin)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resets and highlights every cell, and brings FreeSpin cells forward to z -0.8.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager _reelmanager = slotReelsObject[col].GetComponent<ReelManager>();
                    SlotIconManager _icon = _reelmanager.GetSlotIconManagerOnRow(row);
                    _icon.GetSpriteAnimator().StopAndResetFrame();
                    _icon.HighLightWinAndSpecialSymbol();
                    if (_icon.Icon == (int)SlotIconType.FreeSpin)
                    {
                        _icon.transform.localPosition = new Vector3(_icon.transform.localPosition.x,
                            _icon.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        /// <summary>
        /// Visible for bigWinHoldTime plus 0.5 s, e.g. 2.0 s with the defaults.
        /// </summary>
        private IEnumerator ActiveSparta()
        {
            spartaAvatar.SetActive(true);
            yield return new WaitForSeconds(bigWinHoldTime + 0.5f);
            spartaAvatar.SetActive(false);
        }

        public int GetFreeSpinType()
        {
            return freeSpinType;
        }

        public void ProcessFreeSpinType(string jsonData)
        {
            JSONNode response = JSON.Parse(jsonData);
            // Overwrites freeSpinType on every call, including calls from ProcessLoginLastResult.
            freeSpinType = response["FreeType"].AsInt;
        }

        protected override void ProcessPreFreeSpinData(string response)
        {
            // Runs the base parsing first; the values below then overwrite coin balance, mode,
            // counts and freeType from the same JSON.
            base.ProcessPreFreeSpinData(response);

            JSONNode responseJson = JSON.Parse(response);

            // TotalCoins is read as a double and cast to long, dropping any fraction, e.g. 1234.9
            // becomes 1234.
            Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance = (long)responseJson["TotalCoins"].AsDouble;

            currentMode = responseJson["CurrentMode"].AsInt;
            slotdata.freeSpinCurrentCount = responseJson["CurrentFreeSpins"].AsInt;
            slotdata.freeSpinTotalCount = responseJson["TotalFreeSpins"].AsInt;
            freeType = responseJson["FreeType"].AsInt;

            DoPreFreeSpinResponse(freeType, (long)responseJson["TotalCoinsWin"].AsDouble);
        }

        public void DoPreFreeSpinResponse(int freeType, long totalCoinsWin)
        {
            if (OnPreFreeSpinResponse != null)
                OnPreFreeSpinResponse(freeType, totalCoinsWin);
        }

        #endregion

        #region [COMMON FEATURE]

        #region [PLAY WINLINE]

        /// <summary>
        /// Marks a line as playing even when callbackFunction is null, in which case it returns
        /// right away. Stadium mode outside free spins, or FreeSpinMode when freespinCounter equals
        /// the total, calls the callback without lines. Otherwise the line manager shows the lines
        /// and calls it when done.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            isPlayingWinLine = true;
            if (callbackFunction == null)
            {
                return;
            }
            if (enterFreeSpinMode)
            {
                EnableFreeSpinButton();
            }
            else if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.OnlyShowSpinButton();
            }

            if (enterFreeSpinMode == false && currentMode == (int)SlotMachineMode.EnterTheStadiumMode)
            {
                callbackFunction();
                return;
            }

            if (currentMode == (int)SlotMachineMode.FreeSpinMode && freespinCounter == slotdata.freeSpinTotalCount)
            {
                callbackFunction();
                return;
            }

            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
        }

        protected override void OnFinishPlayWinLineAnimation()
        {
            // Recording the count before the base finish makes later checkSpecialAnimateSymbol
            // calls for this count return at once.
            freespinCounter = slotdata.freeSpinCurrentCount;
            base.OnFinishPlayWinLineAnimation();
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // A quarter second after each reel stops, that reel's random overlays are hidden. The
            // delayed call is tied to the reel object.
            LeanTween.delayedCall(slotReelObject, 0.25f, () =>
            {
                ResetSparta(index);
            });
        }

        #endregion

        #endregion
    }
}
