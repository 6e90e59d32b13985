/*
 * Runs the spin lifecycle for a slot room in which a reel that lands fully wild is expanded,
 * locked and held through a chain of respins counted by the server's "NextRespin" value. Server
 * data is parsed first, setting nextRespin and reSpin. PreparingReelStop then runs
 * StopReelAnimation, which skips locked reels and times climax effects. After that, OnReelStopped
 * waits for the reels and starts ResultPresentation, which expands any newly wild reels and then
 * presents a jackpot, big win or regular win. The reelManager array, the per-reel isReelLocked and
 * previousExpandableWild flags, haveExpandableWild and nextRespin are shared across these steps.
 * ResetSpinStatus releases the locks only once nextRespin is 0, which is how wild reels stay in
 * place across respins.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using BriveMex;

namespace ValbeTia.SlotMachine {

    /// <summary>
    /// Registers with LanguageManager in Start so ChangeLanguage can swap the total-win banner
    /// sprite by locale.
    /// </summary>
    public class Room2700SpinManager : ReelSpinManagerV2, ILanguageManager {

        [Space(10)]
        public SM_BaseBonusManager bonusGame;
        public AudioClip bonusTransitionSfx;

        [Space(10)]
        public ExpandableWild expWild;
        public GameObject expWildHolder;

        [Space(10)]
        public GameObject totalWinObject;
        public tk2dSprite totalWinImg;
        public EasyFontTextMesh totalWinTxt;
        public AnimationCurve totalWinAnimationCurve;

        [Space(10)]
        public GameObject enterBonusTransition;

        public GameObject respinEffect;
        public AudioClip alertSfx;


        /// <summary>
        /// Added to respinWaitTime by DelayForReSpinTime whenever the spin won coins.
        /// </summary>
        public float expandRespinWaitTime = 3f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Seconds ResultPresentation holds after the alert sound before it shows a big win's
        /// symbols.
        /// </summary>
        public float bigWinHoldTime = 1.5f;

        [Space(10)]
        public float wildSymbolAnimateDelay = 1f;
        /// <summary>
        /// Split in ShowExpandableWild into 0.5 s before the animate sound plus the remainder, so
        /// 2.2 becomes 0.5 + 1.7.
        /// </summary>
        public float wildSymbolAnimateDuration = 2.2f;
        public float whiteGlowDuration = 0.5f;
        public float wildExpandedAnimateDuration = 4f;

        /// <summary>
        /// Pause between showing all winning symbols and switching to the win-line animation.
        /// </summary>
        private float symbolAnimationTime = 2f;
        /// <summary>
        /// Base delay before a respin. GetSpinInfo resets it to 2, resuming a respin from login
        /// data sets it to 3.4, and DelayForReSpinTime adds expandRespinWaitTime to it on a winning
        /// spin.
        /// </summary>
        private float respinWaitTime = 2f;

        /// <summary>
        /// Handle of the delayed win-line switch started in OnBigWinFinish. GetSpinInfo stops it so
        /// it cannot fire during the next spin.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Kept so PrepareInstantStop can stop result handling that is already under way.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// Returned by DelayForEnableSpinButton. This class only ever sets it to 0.
        /// </summary>
        private float delayEnableSpinTime = 0f;
        /// <summary>
        /// Respins left as reported by the server. A value of 0 means no respin chain is running,
        /// so the bet is deducted, locked reels are released and the spin button can return.
        /// </summary>
        private int nextRespin = 0;

        /// <summary>
        /// LeanTween id of the running total-win count, kept so StopUpdateTotalWin can cancel it.
        /// </summary>
        private int totalWinLeanTweenId = 0;
        private bool isShowTotalWin = false;
        /// <summary>
        /// Accumulated total shown across a respin chain. UpdateTotalWin counts from
        /// currentTotalWin up to newTotalWin.
        /// </summary>
        private double newTotalWin = 0;
        private double currentTotalWin = 0;

        /// <summary>
        /// True when the current result contains a wild reel that has just expanded, or when a
        /// respin is resumed at login. ResetSpinStatus clears it on every spin.
        /// </summary>
        private bool haveExpandableWild = false;
        /// <summary>
        /// Per-reel flag for reels already expanded earlier in the chain, indexed like reelManager.
        /// ResultPresentation uses it so an already locked reel does not count as a new expansion.
        /// </summary>
        private bool[] previousExpandableWild;
        private int room2700BigWinRatio = 10;

        private Room2700PlayController playController;
        private ReelManagerV3[] reelManager;
        /// <summary>
        /// Stored as the IEnumerator rather than a Coroutine so PrepareInstantStop can pass it to
        /// StopCoroutine.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Raised with the jackpot type, the amount and a completion callback. ResultPresentation
        /// only takes the jackpot path when this has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2700;

        protected override void Start() {
            base.Start();
            LanguageManager.Register(this);

            // INITIALIZE
            expWild.Init();
            // Centres the expanding-wild holder under its parent before any reel is expanded.
            expWildHolder.transform.localPosition = Vector3.zero;
            delayEnableSpinTime = 0f;
            // May be null if the scene has no Room2700PlayController. UpdateQuickSpinState checks
            // for that.
            playController = FindObjectOfType<Room2700PlayController>();

            // Quick spin starts off. GetWaitTimeIfQuickSpin can turn it on later but never turns
            // it off.
            IsQuickSpin = false;
            if(settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            

            if(enterBonusTransition != null)
                enterBonusTransition.SetActive(false);

            // reelManager[i] matches slotReelsObject[i], and every per-reel loop in the class
            // depends on that alignment.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for(int i = 0; i < reelManager.Length; i++) {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
            previousExpandableWild = new bool[slotReelsObject.Length];
            for(int i = 0; i < previousExpandableWild.Length; i++) {
                previousExpandableWild[i] = false;
            }

            // Hidden until GetSpinInfo shows it for 1.8 s before a respin request.
            respinEffect.transform.localPosition = Vector3.zero;
            respinEffect.SetActive(false);
        }

        void OnEnable() {
            // Subscribed here and removed in OnDisable, so the handlers are attached only while
            // the component is enabled.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        void OnDisable() {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs when the big-win display changes state; only isShow == false, meaning the display
        /// has closed, does any work. In base mode with a win, it replays the win presentation and
        /// then schedules the line animation. In free-spin mode it only re-shows the wins and dims
        /// the rest, without checking totalCoinsWin.
        /// </summary>
        private void OnBigWinFinish(bool isShow) {

            if(!isShow && totalCoinsWin > 0 && !enterFreeSpinMode) {

                if(currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2) currentSlotMachine).AllWinSfx();


                // A 0.1 s delay lets the big-win close finish before the symbols are shown again.
                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();

                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                    // After symbolAnimationTime the icons stop. With an expanded wild the line
                    // animation is skipped and the finish callback runs directly.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
                        StopIconAnimate();
                        if(haveExpandableWild)
                            OnFinishPlayWinLineAnimation();
                        else
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }));
                    // While respins remain, the control panel stays disabled instead of the spin
                    // button coming back.
                    if(nextRespin == 0) {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    } else {
                        currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                    }
                }));

            }

            if(!isShow && enterFreeSpinMode) {

                if(currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2) currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();

                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Scans every visible cell and plays the wild-symbol sound once if any winning symbol has
        /// icon value 1. The flag stops further matches but does not end the loops.
        /// </summary>
        private void PlayHighSymbolSfx() {
            bool play = false;
            for(int i = 0; i < reelManager.Length; i++) {
                for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if(!play && slotIcon.Icon == 1 && slotIcon.isWinningSymbol) {
                        play = true;
                    }
                }
            }

            if(play)
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
        }

        /// <summary>
        /// Overridden with an empty body so the base class's bonus icon animation does not run for
        /// this room.
        /// </summary>
        protected override void DoBonusIconAnimation() {
        }

        /// <summary>
        /// True only if every visible row of the reel holds 80161, the single value
        /// PreprocessedSymbolValue maps all wild variants to. For example, rows 80161, 80161, 80161
        /// return true, while any other value in any row returns false.
        /// </summary>
        private bool IsWildReel(int reelIndex) {
            for(int i = 0; i < currentSlotMachine.Rows(); i++) {
                if(reelManager[reelIndex].GetSymbol(i).Icon != 80161) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Expands wild reels in two passes. Reels that expWild already recognises are expanded and
        /// locked at once. After wildSymbolAnimateDelay, the remaining fully wild reels play their
        /// animation, and then they are expanded and locked too. Locking in the first pass is what
        /// makes the later passes skip those reels.
        /// </summary>
        private IEnumerator ShowExpandableWild() {
            for(int i = 0; i < reelManager.Length; i++) {
                if(!reelManager[i].isReelLocked && expWild.IsThisExpandableWildReel(slotReelsObject[i], i)) {
                    expWild.CheckAndExpand(slotReelsObject[i], i);
                    reelManager[i].isReelLocked = true;
                    previousExpandableWild[i] = true;
                }
            }
            audioMixerManager.PlaySfx(((Room2700AudioManager)audioMixerManager).wildSeperateSound, null, false);
            yield return new WaitForSeconds(wildSymbolAnimateDelay);
            for(int i = 0; i < reelManager.Length; i++) {
                if(!reelManager[i].isReelLocked && IsWildReel(i)) {
                    for(int j = 0; j <= currentSlotMachine.Rows(); j++)
                        reelManager[i].GetSymbol(j).GetSpriteAnimator().Play("80161-Animate");
                }
            }
            yield return new WaitForSeconds(.5f);
            audioMixerManager.PlaySfx(((Room2700AudioManager)audioMixerManager).wildAnimateSound, null, false);
            yield return new WaitForSeconds(wildSymbolAnimateDuration - 0.5f);

            // The isReelLocked check excludes reels handled in the first pass, so each reel is
            // expanded only once.
            for(int i = 0; i < reelManager.Length; i++) {
                if(!reelManager[i].isReelLocked && IsWildReel(i)) {
                    expWild.expandableWildReelObject[i].SetActive(true);
                    expWild.PlayExpandingWildWin(i);
                    reelManager[i].isReelLocked = true;
                    previousExpandableWild[i] = true;
                }
            }
            audioMixerManager.PlaySfx(((Room2700AudioManager)audioMixerManager).wildExpandSound, null, false);
            yield return new WaitForSeconds(whiteGlowDuration);
        }

        /// <summary>
        /// Decides whether this result holds a newly landed wild reel, runs the expansion if so,
        /// and then chooses between the jackpot, big-win and regular-win presentations. Every path
        /// ends in OnFinishPlayWinLineAnimation, directly, through a callback, or after the big-win
        /// display closes.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType) {

            for(int i = 0; i < reelManager.Length; i++) {
                // Reels flagged in previousExpandableWild were expanded in an earlier respin, so
                // only a fresh all-wild reel sets haveExpandableWild.
                if(IsWildReel(i) && !previousExpandableWild[i]) {
                    haveExpandableWild = true;
                    break;
                }
            }

            if(haveExpandableWild) {
                yield return new WaitForSeconds(.4f);
                currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                // Started without yield and timed by the fixed wait below. With default values
                // that wait is 2.2 + 0.5 = 2.7 s, while the coroutine runs 1 + 2.2 + 0.5 = 3.7 s,
                // so the code after the wait runs before the last expansion step completes.
                StartCoroutine(ShowExpandableWild());
                yield return new WaitForSeconds(wildSymbolAnimateDuration + whiteGlowDuration);

                // The extra expanded-wild sound and wait happen only when there is no jackpot and
                // the spin won coins.
                if(jackpotType == -1 && totalCoinsWin > 0) {
                    audioMixerManager.PlaySfx(((Room2700AudioManager) audioMixerManager).expandedWildAnimateSound, null, false);
                    yield return new WaitForSeconds(wildExpandedAnimateDuration);
                }
                
                // Shows the chain's own total-win counter. It resets to 0 only on the change from
                // hidden to shown, so later respins keep adding to it.
                ShowTotalWinObject();
            } else {
                // With no new wild reel the controls come back and the respin state ends.
                currentSlotMachine.playController.DoDisablePlayControlPanel(false);
                inRespin = false;
            }

            // Every reel expanded during this chain plays the "1" clip on each visible symbol.
            for(int i = 0; i < reelManager.Length; i++) {
                if(previousExpandableWild[i]) {
                    for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                        reelManager[i].GetSymbol(j).GetSpriteAnimator().Play("1");
                    }
                }
            }

            SpecialEventChecking(spinType);

            // The jackpot path needs a subscriber, a jackpotType other than -1 and a positive
            // jackpot amount. Otherwise any win goes through the coin presentation.
            if(OnTriggerJackpotEventRoom2700 != null && jackpotType != -1 && slotdata.jackpotAmount > 0) {

                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();

            } else if(totalCoinsWin > 0) {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if(isItBigWin) {
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(bigWinHoldTime);
                } else if(slotdata.totalWinOfAKind == 5) {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                } else {
                    StartCoroutine(UpdateCoinLoop());
                }
                
                // A positive return from CheckFiveOfAKind is waited out with 0.5 s added. For
                // example, 2 s becomes 2.5 s.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if(currentSlotMachine is ICustomAudioV2) {
                    ((ICustomAudioV2) currentSlotMachine).FiveOfAKindSfx();
                }

                if(waitTime > 0) {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if(currentSlotMachine is ICustomAudioV2) {
                    ((ICustomAudioV2) currentSlotMachine).GeneralWinSfx();
                }

                ShowAllWins();

                if(!inBigWin)
                    PlayHighSymbolSfx();

                DimNotWinningIcon();

                // A big win stores the total in slotdata and opens the big-win display.
                // OnBigWinFinish resumes the presentation when that display closes.
                if(isItBigWin) {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                } else if(spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable() && slotdata.bonusAmount == 0) {
                    if(currentMode == 0 && slotdata.freeSpinTotalCount == 0) {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);
                    if(!isItBigWin) {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                } else {
                    // Respin, autospin, free-spin and bonus flows skip the line animation so they
                    // can continue at once.
                    OnFinishPlayWinLineAnimation();
                }

            } else {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// After the base class shows the wins, this also plays the wild win animation on locked
        /// reels. wildWin is never reset, so once any reel has a winning symbol, that reel and
        /// every later locked reel animate. The break only leaves the row loop.
        /// </summary>
        protected override float ShowAllWins() {
            bool wildWin = false;
            float waitTime = base.ShowAllWins();

            for(int i = 0; i < reelManager.Length; i++) {
                for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                    if(reelManager[i].GetSlotIconManagerOnRow(j).isWinningSymbol) {
                        wildWin = true;
                        break;
                    }
                }
                if(reelManager[i].isReelLocked && wildWin)
                    expWild.PlayWinWildAnimation(i);
            }

            return waitTime;
        }

        /// <summary>
        /// Switches between this room's total-win text and the control panel's own total-win text.
        /// The counters are zeroed only when the state actually changes to shown.
        /// </summary>
        void ShowTotalWinObject(bool isShow = true) {
            totalWinTxt.gameObject.SetActive(isShow);
            SM_PlayControllerManager.Instance.controlPanel.textTotalWin.SetActive(!isShow);
            if(isShowTotalWin != isShow) {
                isShowTotalWin = isShow;
                if(isShow) {
                    newTotalWin = 0;
                    currentTotalWin = 0;
                    totalWinTxt.Text = "0";
                }
            }
        }

        /// <summary>
        /// Does nothing while the counter is hidden. Otherwise it counts from the previous total to
        /// the previous total plus slotdata.totalWin over loopTime. For example, 500 followed by a
        /// 300 win tweens 500 to 800, and the format shows 1234567 as "1,234,567".
        /// </summary>
        public void UpdateTotalWin(float loopTime) {
            if(!isShowTotalWin)
                return;

            currentTotalWin = newTotalWin;
            newTotalWin = currentTotalWin + slotdata.totalWin;
            totalWinLeanTweenId = LeanTween.value(gameObject, 0f, 1f, loopTime).setOnUpdate(t => {
                totalWinTxt.Text = ((currentTotalWin + (newTotalWin - currentTotalWin) * t)).ToString("###,###,###,##0");
            }).id;

        }

        /// <summary>
        /// Cancels the count tween and jumps the text straight to the final total.
        /// </summary>
        public void StopUpdateTotalWin() {
            LeanTween.cancel(totalWinLeanTweenId);
            totalWinTxt.Text = newTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// The bet is deducted only when no respin is pending. A respin spin leaves the balance
        /// unchanged.
        /// </summary>
        protected override void UpdatePlayerBalanceAfterSpin() {
            if(nextRespin == 0) {
                Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance -= slotdata.totalBet;
            } else {
                Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance = Singleton<ValbeTiaGameManager>.Instance.loginData.coinBalance;
            }
        }

        /// <summary>
        /// After 1 s, dims the reels and pops every icon whose value, written in decimal, starts
        /// with "5" (for example 5, 51 or 500). Each such icon scales to 1.2, plays "5-Animate" and
        /// scales back after 2.5 s. A separate 5.5 s timer then raises the jackpot event with
        /// OnFinishPlayWinLineAnimation as its completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent() {

            LeanTween.delayedCall(gameObject, 1f, () => {
                DimNotWinningIcon();
                for(int rIndex = 0; rIndex < reelManager.Length; rIndex++) {
                    for(int cIndex = 0; cIndex < currentSlotMachine.Rows(); cIndex++) {
                        var slotIcon = reelManager[rIndex].GetSlotIconManagerOnRow(cIndex);
                        int icon = slotIcon.Icon;
                        bool isaFSIcon = icon.ToString().StartsWith("5");
                        if(isaFSIcon) {

                            if(slotIcon != null) {
                                // Sets the icon's local z to -0.8 for the length of the jackpot
                                // pop.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {

                                if(slotIcon != null)
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () => {
                                    if(slotIcon != null) {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });


                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () => {
                                });


                            });
                        }
                    }

                }
            });

            // This timer is not bound to gameObject. It relies on ResultPresentation having
            // checked that the event has a subscriber.
            LeanTween.delayedCall(5.5f, () => {
            OnTriggerJackpotEventRoom2700(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });

        }

        private void StopIconAnimate() {
            for(int i = 0; i < reelManager.Length; i++) {
                for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                    reelManager[i].GetSlotIconManagerOnRow(j).StopAnimateIcon();
                }
            }
        }

        protected override void UpdateQuickSpinState() {
            if(settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            if(playController != null) {
                playController.NormalStateButton();
            }
        }

        /// <summary>
        /// Supplies this room's big-win ratio of 10 in place of the base value.
        /// </summary>
        public override int BigWinRatio() {
            return room2700BigWinRatio;
        }

        /// <summary>
        /// Returns the icon shared by every row of the reel's queued result, or -1 otherwise.
        /// Values above 800000 have 800000 removed first, and any value below 200 fails. For
        /// example, 800250, 250, 250 gives 250, while 250, 251 or 150 gives -1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel) {
            int body = -1;
            for(int i = 0; i < currentSlotMachine.Rows(); i++) {
                int icon = (targetReel.GetQueuedIconResult(i) > 800000) ?
                    (targetReel.GetQueuedIconResult(i) - 800000) : targetReel.GetQueuedIconResult(i);
                if(icon < 200) {
                    return -1;
                } else {
                    if(body == -1) {
                        body = icon;
                    } else if(body != icon) {
                        return -1;
                    }
                }
            }
            return body;
        }

        /// <summary>
        /// An instant stop resets the first reel's stats and any custom climax and adds no extra
        /// delay.
        /// </summary>
        protected override float InstantReelStopTime() {
            reelManager[0].ResetStats();
            if(currentSlotMachine is ICustomEffect)
                ((ICustomEffect) currentSlotMachine).ResetCustomReelClimax();
            return 0f;
        }

        public override void ResetDisplay() {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin() {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the accumulated win and the respin count before the base class leaves free-spin
        /// mode, so no respin carries over.
        /// </summary>
        public override void ExitFreeSpinMode() {
            totalCoinsWin = 0;
            nextRespin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Called as each reel finishes spinning. It counts the earlier reels that contain symbol 5
        /// or symbol 3, adds the current reel, and asks CheckCanPlaySoundScheme (threshold 3,
        /// pattern R5_234) whether to zoom that symbol type. Symbol 5 is checked first, so a reel
        /// holding both counts only as 5.
        /// </summary>
        public void ReelSpinCompleteAction(int index) {
            int numWild = 0;
            int numBonus = 0;
            for(int i = 0; i < index; i++) {
                if(reelManager[i].IsReelContains(5))
                    numBonus++;
                if(reelManager[i].IsReelContains(3))
                    numWild++;
            }
            if(reelManager[index].IsReelContains(5)) {
                numBonus++;
                if(CommonFunction.CheckCanPlaySoundScheme(index, numBonus, 3, ReelPattern.R5_234, false))
                    reelManager[index].ZoomSymbolOfType(5);
            } else if(reelManager[index].IsReelContains(3)) {
                numWild++;
                if(CommonFunction.CheckCanPlaySoundScheme(index, numWild, 3, ReelPattern.R5_234, false))
                    reelManager[index].ZoomSymbolOfType(3);
            }
        }

        /// <summary>
        /// On each stopped reel, a new expandable-wild reel gets its icons pulsed to 1.4 for 0.2 s
        /// and back. A locked reel plays "1" on its symbols once no respin remains.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index) {
            expWild.CheckAndActive(slotReelObject, index);
            if(expWild.IsThisExpandableWildReel(slotReelObject, index) && !previousExpandableWild[index]) {
                // Index 4 and above all use the fifth reel's icon array.
                GameObject[] targetSymbol = index == 0 ? expWild.expandableWildIconReel1 :
                    index == 1 ? expWild.expandableWildIconReel2 :
                    index == 2 ? expWild.expandableWildIconReel3 :
                    index == 3 ? expWild.expandableWildIconReel4 :
                    expWild.expandableWildIconReel5;

                for(int i = 0; i < targetSymbol.Length; i++) {
                    LeanTween.scale(targetSymbol[i], new Vector3(1.4f, 1.4f, 1f), 0.2f);
                }

                LeanTween.delayedCall(gameObject, 0.2f, () => {
                    for(int i = 0; i < targetSymbol.Length; i++) {
                        LeanTween.scale(targetSymbol[i], new Vector3(1f, 1f, 1f), 0.2f);
                    }
                });
            }
            if(reelManager[index].isReelLocked && nextRespin == 0) {
                for(int j = 0; j <= currentSlotMachine.Rows(); j++)
                    reelManager[index].GetSymbol(j).GetSpriteAnimator().Play("1");
            }
        }

        /// <summary>
        /// Waits the quick-spin delay and runs the reel stop. The coroutine handles are stored so
        /// PrepareInstantStop can stop either stage before it finishes.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType) {

            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(waitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops this class's in-progress stop, result and icon coroutines before the base instant
        /// stop, so they do not keep running alongside it.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType) {
            if(stopReelCo != null)
                StopCoroutine(stopReelCo);
            if(onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);
            if(coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the unlocked reels in column order and adds up bonus, free-spin and jackpot
        /// symbols as it goes. After each non-final column it decides whether the next reel gets a
        /// climax effect. iqs captures the quick-spin state at the start, so a change made mid-stop
        /// has no effect here.
        /// </summary>
        protected override IEnumerator StopReelAnimation() {
            bool iqs = IsQuickSpin;
            bool canDoReelClimaxEffect = false;
            bool isLastReel = false;
            bool climaxDone = false;
            float reelStopSpinningDelay = 0f;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            int i = 0;
            while(i < currentSlotMachine.Cols()) {
                if(reelManager[i].isReelLocked) {
                    // A locked last column still clears inSpinning, because no reel-stop call will
                    // happen for it.
                    if(i == currentSlotMachine.LastCol()) {
                        // Re-toggle inSpinning to false in case
                        // all reels reaching the end are locked.
                        inSpinning = false;
                    }
                } else {
                    // With default values this is 0.3 s, or 0.3 - 0.1 = 0.2 s under quick spin.
                    reelStopSpinningDelay = ReelWaitTime() - (iqs ? DeductQuickSpinReelWaitTime() : 0f);

                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    /*
                     * 1) decide whether we can do climax effect
                     * ============================================================================================== */
                    float waitClimaxTime = 0f;
                    int reelCounter = i - 1;
                    // The climax wait uses the nearest earlier reel that is not locked. If every
                    // earlier reel is locked, reelCounter reaches -1 and there is no reel to wait on.
                    while(reelCounter >= 0 && reelManager[reelCounter].isReelLocked) // exclude locked reel
                        reelCounter--;

                    // Waits frame by frame for the previous unlocked reel to stop and tracks the
                    // time spent, which is later subtracted from the climax delay.
                    while(canDoReelClimaxEffect && reelCounter >= 0 && reelManager[reelCounter].isSpinning) {
                        waitClimaxTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if(!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null) {

                        SoundManager.CrossOut(.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);

                    } else if(AudioManager.IsAvailable && canDoReelClimaxEffect) {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect +
                        " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                    if((currentSlotMachine is ICustomEffect) && canDoReelClimaxEffect) {
                        if(!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null) {
                            SoundManager.CrossOut(.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                        /*
                         * 5) if applicable, do the climax effect
                         * ============================================================================================== */
                        reelStopSpinningDelay += PlayReelClimaxEffect(GetLockedReelCounter() == 2 ? 2 : climaxDone ? 2 : 1, i);
                        climaxDone = true;

                        /*
                         * 6) Do the delay time from climax effect 
                         * ============================================================================================== */
                        yield return new WaitForSeconds(reelStopSpinningDelay - waitClimaxTime);
                    }
                    isLastReel = false;
                    if(i == currentSlotMachine.LastCol()) {
                        // Stop engine idle sfx when it reaches the end
                        if(!AudioManager.IsAvailable && audioSourceSpinningSfx != null) {
                            float slowDownDuration = iqs ?
                                     .1f : audioSourceSpinningSfx.clip.length * .3f;
                            SoundManager.CrossOut(slowDownDuration, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        isLastReel = true;
                    }
                    // Slow down or stop.
                    StopReelSpinning(i, isLastReel, true);

                    OnThisReelStop(slotReelsObject[i], i);
                }

                // Fired for every column, including locked ones.
                FireFirstReelStopEvent(i);
                // the current reel is previous reel for the next iteration
                if(i != currentSlotMachine.LastCol()) {
                    // The climax decision is an assignment inside the Debug.Log argument, so
                    // removing the log line would also remove the decision. The last column is
                    // skipped because no reel follows it.
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
                }
                i++;
            }

            // Waits the delay computed for the last unlocked reel before restoring the top bar
            // buttons.
            yield return new WaitForSeconds(reelStopSpinningDelay);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if(currentSlotMachine is ICustomEffect)
                ((ICustomEffect) currentSlotMachine).ResetCustomReelClimax();

            if(!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null) {

                SoundManager.CrossOut(.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);

            } else if(AudioManager.IsAvailable && canDoReelClimaxEffect) {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Clears the old win, waits for inSpinning and the last reel's motion to finish, then
        /// starts ResultPresentation and keeps its handle so the next spin request can stop it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType) {

            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            // In base mode with no jackpot and no autospin, inSpinning is cleared here so the wait
            // below does not block.
            if(jackpotType == -1 && currentMode == 0 && !IsAutoSpinAvailable()) {
                inSpinning = false;
            }
            while(inSpinning) {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while(reelManager[slotReelsObject.Length - 1].isSpinning) {
                yield return new WaitForEndOfFrame();
            }

            if(spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();

            if(remainingFreeSpin >= 0) {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override float DelayForEnableSpinButton() {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before requesting a spin, this resets the respin wait, idles the locked wilds and stops
        /// the previous spin's win presentation. If the last result expanded a wild, it also
        /// restores icon positions, hides win frames and plays the respin effect for 1.8 s.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f) {
            respinWaitTime = 2f;
            for(int i = 0; i < reelManager.Length; i++) {
                if(reelManager[i].isReelLocked) {
                    expWild.AnimateIdleWild(i);
                }
            }
            audioMixerManager.StopWinLineSFX();
            if(completeActionCO != null) {
                StopCoroutine(completeActionCO);
            }
            reelsLineManager.CancelWinLineCoroutine();
            if(coResultPresentation != null) {
                StopCoroutine(coResultPresentation);
            }
            // Called for its side effect of possibly forcing quick spin. The returned delay is not
            // used here.
            GetWaitTimeIfQuickSpin();
            if(haveExpandableWild) {
                StopIconAnimate();
                SlotIconManager[] slotIcons = FindObjectsOfType<SlotIconManager>();
                for(int i = 0; i < slotIcons.Length; i++) {
                    slotIcons[i].transform.localPosition = slotIcons[i].OriginalPosition;
                    Transform winFrame = slotIcons[i].transform.Find("WinFrame");
                    if(winFrame != null)
                        winFrame.gameObject.SetActive(false);
                }
                respinEffect.SetActive(true);
                audioMixerManager.PlaySfx(audioMixerManager.clip.retriggerSfx, null, false);
                yield return new WaitForSeconds(1.8f);
                respinEffect.SetActive(false);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin) {
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if(coResultPresentation != null) {
                StopCoroutine(coResultPresentation);
            }
            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on when GameId parses to 400 or more with autospin active, or in mode
        /// 1, and never turns it off. It always returns getQuickSpinWaitTime. int.Parse throws if
        /// GameId is not numeric.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin() {
            if((int.Parse(GameId) >= 400 && IsAutoSpinAvailable())
                || currentMode == 1) {
                this.IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime() {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime() {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Skipped during a big win. Otherwise every icon is highlighted and winning icons have
        /// their local z set to -1.
        /// </summary>
        protected override void DimNotWinningIcon() {
            if(inBigWin) return;
            for(int i = 0; i < reelManager.Length; i++) {
                for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if(slotIcon.isWinningSymbol) {
                        slotIcon.transform.localPosition = new Vector3(
                            slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -1f);
                       
                    }
                }
            }
        }

        /// <summary>
        /// Resets every SlotIconManager in the scene to its original position without a win frame.
        /// It then stops and rewinds each reel icon's animation, and pops icons with value 3 to 1.2
        /// after 0.5 s, scaling them back 1.5 s later.
        /// </summary>
        private void HighLightBonusSymbol() {
            SlotIconManager[] slotIcons = FindObjectsOfType<SlotIconManager>();
            for(int i = 0; i < slotIcons.Length; i++) {
                slotIcons[i].transform.localPosition = slotIcons[i].OriginalPosition;
                Transform winFrame = slotIcons[i].transform.Find("WinFrame");
                if(winFrame != null)
                    winFrame.gameObject.SetActive(false);
            }
            for(int i = 0; i < reelManager.Length; i++) {
                for(int j = 0; j < currentSlotMachine.Rows(); j++) {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    SpriteAnimator slotIconSprAnimator = slotIcon.GetSpriteAnimator();
                    slotIconSprAnimator.StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if(slotIcon.Icon == 3) {
                        slotIcon.transform.localPosition = new Vector3
                        (slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () => {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
                                () => {
                                    LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () => {
                                        if(slotIcon != null) {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });
                                });
                        });
                    }
                }
            }
        }

        protected override float FreeSpinTimeDelay() {
            return 4.0f;
        }

        public int GetLockedReelCounter() {
            int reelCounter = 0;
            for(int i = 0; i < reelManager.Length; i++) {
                if(reelManager[i].isReelLocked)
                    reelCounter += 1;
            }
            return reelCounter;
        }

        /// <summary>
        /// With no locked reels, a climax needs the jackpot or bonus count to pass CheckCanDoClimax
        /// with a threshold of 3. With any locked reel, the check passes a count and threshold of
        /// 1, so the symbols on the reels do not matter. currentReelIndex + 1 turns the index into
        /// the number of reels stopped.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex) {
            int lockedReel = GetLockedReelCounter();
            if(lockedReel == 0) {
                if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234, false)) {
                    return true;
                }
                if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_234, false)) {
                    return true;
                }
            } else {
                if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, 1, 1, ReelPattern.R5_234, false)) {
                    return true;
                }
            }
            return false;
        }

        protected override float BonusTimeDelay() {
            return 3.5f;
        }

        /// <summary>
        /// Runs the bonus entry: input is disabled, then 1.5 s, 0.5 s, 1.5 s and BonusTimeDelay's
        /// 3.5 s pass, 7 s in total, before the bonus game starts. The transition shown at 3.5 s
        /// hides 5 s later, so it overlaps the bonus start by 1.5 s.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect() {

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);

            HighLightBonusSymbol();
            yield return new WaitForSeconds(.5f);
            reelsLineManager.CancelWinLineCoroutine();
            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            GetReelSymbolsDoAnimation(ReelAnimation.Bonus);

            yield return new WaitForSeconds(1.5f);

            enterBonusTransition.SetActive(true);
            audioMixerManager.PlaySfx(bonusTransitionSfx, null, false);
            CommonFunction.DelayCall(this, 5f, () => {
                enterBonusTransition.SetActive(false);
                audioMixerManager.EnterBonus();
            });

            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterBonusMode = true;

            Debug.Log("bonus is active!");

            bonusGame.gameObject.SetActive(true);
            StartCoroutine(bonusGame.EnterBonusMode());
        }

        public override void ProcessServerSpinData(string rawJsonData) {
            // Parsed first so nextRespin and reSpin are already updated when the base class
            // processes the same data.
            ProcessNextRespinData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /* replace >80000 with 80161 */

        protected override int PreprocessedSymbolValue(int value) {
            // Every value above 80000 becomes 80161, so IsWildReel and the "80161-Animate" clip
            // only need one value. For example, 80245 becomes 80161, while 80000 is unchanged.
            if(value > 80000)
                return 80161;
            return value;
        }

        /// <summary>
        /// Restores a respin chain after login. When respins remain, each fully wild reel is
        /// expanded, animated, locked and flagged, the spin button is disabled and the respin wait
        /// becomes 3.4 s.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData) {
            ProcessNextRespinData(jsonData);
            base.ProcessLoginLastResult(jsonData);
            if(nextRespin > 0) {
                this.respinWaitTime = 3.4f;
                for(int i = 0; i < reelManager.Length; i++) {
                    if(IsWildReel(i)) {
                        expWild.expandableWildReelObject[i].SetActive(true);
                        expWild.AnimateExpandingWild(slotReelsObject[i], i);
                        AnimateExpendingWild(i);
                        reelManager[i].isReelLocked = true;
                        previousExpandableWild[i] = true;
                        haveExpandableWild = true;
                        SM_PlayControllerManager.DisableSpinButton();
                    }
                }
            }
        }

        protected override bool CheckRespin() {
            return nextRespin > 0;
        }

        /// <summary>
        /// After 1.5 s, cancels the tweens on expWild and plays the win animation for the given
        /// reel.
        /// </summary>
        public void AnimateExpendingWild(int index) {
            CommonFunction.DelayCall(this, 1.5f, () => {
                LeanTween.cancel(expWild.gameObject);
                expWild.PlayWinWildAnimation(index);
            });
        }

        private void ProcessNextRespinData(string rawJsonData) {
            var jsonNode = JSON.Parse(rawJsonData);
            // Both fields take the server value so CheckRespin and the base class's reSpin agree.
            nextRespin = jsonNode["NextRespin"].AsInt;
            reSpin = nextRespin;
        }

        private void ResetNextRespin() {
            nextRespin = 0;
        }

        /// <summary>
        /// haveExpandableWild and jackpotType reset on every spin. Locks and previousExpandableWild
        /// clear only once nextRespin is 0, which keeps expanded reels fixed through a respin
        /// chain.
        /// </summary>
        public override void ResetSpinStatus() {
            haveExpandableWild = false;
            if(nextRespin == 0) {
                for(int i = 0; i < reelManager.Length; i++) {
                    reelManager[i].isReelLocked = false;
                    previousExpandableWild[i] = false;
                }
                expWild.CancelWildTween();
            }
            jackpotType = -1;
            base.ResetSpinStatus();
        }

        /// <summary>
        /// After 0.8 s, resets the base display and hides the total-win counter only if no reel was
        /// expanded in this chain, so the counter stays visible through respins.
        /// </summary>
        protected override IEnumerator CleanPlayControllerCoin() {
            yield return new WaitForSeconds(.8f);
            base.ResetDisplay();
            bool closeTotalWinObject = true;
            foreach(var prevExpandableWild in previousExpandableWild) {
                if(prevExpandableWild) {
                    closeTotalWinObject = false;
                    break;
                }
            }
            if(closeTotalWinObject) {
                ShowTotalWinObject(false);
            }
        }

        /// <summary>
        /// Requests the respin and disables the spin and autospin buttons while it runs.
        /// </summary>
        protected override void DoReSpinFunc() {
            StartCoroutine(GetSpinInfo());
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
        }

        /// <summary>
        /// Ignores the argument and copies the server-provided nextRespin into reSpin.
        /// </summary>
        protected override void SyncReSpinData(int respin) {
            reSpin = nextRespin;
        }

        /// <summary>
        /// Adds to the field rather than to a copy. For example, after GetSpinInfo resets it to 2,
        /// a winning spin returns 5, and a second call without a reset returns 8.
        /// </summary>
        protected override float DelayForReSpinTime() {

            if(totalCoinsWin > 0)
                respinWaitTime += expandRespinWaitTime;

            return respinWaitTime;
        }

        public int GetNextRespin() {
            return nextRespin;
        }

        public void ChangeLanguage(LanguageData data) {
            // Only the CN locale gets the "TotalWin_CN" sprite; every other locale uses
            // "TotalWin".
            if(data.localeCode == LocaleCode.CN) {
                totalWinImg.SetSprite("TotalWin_CN");
            } else {
                totalWinImg.SetSprite("TotalWin");
            }
        }
    }
}
