/*
 * Runs the spin cycle of one slot room on top of ReelSpinManagerV2: it stops the reels one at a
 * time, with optional climax effects, then presents the result, including a gold-unicorn wild
 * effect, big wins, jackpot highlights and free-spin flow. A spin runs through PreparingReelStop,
 * StopReelAnimation, OnReelStopped and ResultPresentation. Coroutine handles kept in fields let
 * PrepareInstantStop, GetSpinInfo and GetFreeSpinInfo cut that chain short. In free-spin mode a
 * lock object covers reel index 2, row 1, while the reels spin; ReelSpinCompleteAction saves and
 * swaps that symbol when the reel stops. Free spins continue through CheckFreeSpinNextMove and
 * ContinueNextFreeSpin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.UI;
using ValbeTia.SlotMachine.DataPackage;
using ValbeTia.SlotMachine.Manager;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.ThirdParty.Animator;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3300SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Static, so handlers attach to the type and not to one instance. ResultPresentation
        /// checks for subscribers before it takes the jackpot branch, and DoJackpotTriggerEvent
        /// raises the event 5.5 seconds later with OnFinishPlayWinLineAnimation as the completion
        /// callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3300;
        /// <summary>
        /// Enumerator that PreparingReelStop starts. It is kept so PrepareInstantStop can halt the
        /// reel-by-reel stop sequence.
        /// </summary>
        protected IEnumerator stopReelCo;

        [Space(10)]
        public AudioClip bonusTransitionSfx;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;

        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        public GameObject lastFreeSpinPopup;
        public GameObject lockSymbol;

        /// <summary>
        /// Handle to the delayed win-line step scheduled in OnBigWinFinish. GetSpinInfo and
        /// GetFreeSpinInfo stop it, so an old win animation does not start during a new spin.
        /// </summary>
        Coroutine completeActionCO;
        /// <summary>
        /// Handle to the OnReelStopped coroutine, kept so PrepareInstantStop can stop it.
        /// </summary>
        Coroutine onReelStoppedCo;

        /// <summary>
        /// Always 0 here; DelayForEnableSpinButton returns it.
        /// </summary>
        float delayEnableSpinTime;
        int totalWinLeanTweenId;
        /// <summary>
        /// Sent as FreeType in every free-spin request. ExitFreeSpinMode sets it back to 0.
        /// </summary>
        int freeSpinType = 0;
        /// <summary>
        /// BigWinRatio returns this, so it is the ratio that big-win checks use for this room.
        /// </summary>
        int room2700BigWinRatio = 10;
        /// <summary>
        /// Symbol saved from reel index 2, row 1, when that reel stops in free-spin mode. A value
        /// of -1 means nothing has been saved yet, and ToggleLockSymbol then shows icon 0 instead.
        /// </summary>
        int lastRandomSymbol = -1;

        Room3300PlayController playController;
        /// <summary>
        /// Holds one entry per element of slotReelsObject, in the same order, filled in Start. Code
        /// below indexes it by column, so every reel object needs a ReelManagerV3 component.
        /// </summary>
        ReelManagerV3[] reelManager;

        /// <summary>
        /// Used both as the stagger between gold-unicorn effects and as the pause before win lines
        /// play.
        /// </summary>
        float symbolAnimationTime = 2f;
        /// <summary>
        /// Tuning values set in the inspector. In quick mode a reel waits reelWaitTime minus
        /// deductReelWaitTime, which is 0.3 - 0.1 = 0.2 s with the defaults.
        /// </summary>
        public float expandRespinWaitTime = 6f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Base delay before the extra-free-spin banner hides. ShowExtraFreeSpin adds 0.5 s when
        /// the win is not a big win.
        /// </summary>
        public float freespinRetriggerDelayTime = 1.0f;

        Room3300UnicornWildEffect wildEffectPlayer;

        /// <summary>
        /// Caches the scene objects and per-reel managers, then starts with quick spin off and both
        /// the lock symbol and the last-free-spin popup hidden.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            delayEnableSpinTime = 0;

            playController = FindObjectOfType<Room3300PlayController>();
            wildEffectPlayer = FindObjectOfType<Room3300UnicornWildEffect>();

            // Quick spin starts off, and the settings toggle is redrawn to match.
            // GetWaitTimeIfQuickSpin may later switch it on.
            IsQuickSpin = false;

            if(extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if(settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // Built after base.Start so slotReelsObject is available. ReelManagerV3 is resolved
            // once here rather than on every lookup.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for(int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }

            lastFreeSpinPopup.SetActive(false);
            // Hides the lock object. Because the argument is false, the reel symbol is left as it
            // is.
            ToggleLockSymbol(false);
        }

        /// <summary>
        /// The handlers are paired with OnDisable so the static events do not call into a disabled
        /// or destroyed manager.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Win lines are processed before the spin result, so winning data is ready when the result
        /// handling in the base class runs.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            ProcessWinLines(jsonData);
            ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Called when the big-win display changes. It only acts when isShow is false. In normal
        /// play with coins won, it re-shows the wins and schedules the win-line animation. When
        /// free-spin mode is being entered, it only re-highlights the winning symbols.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                // A 0.1 s delay, then the wins are shown and non-winners are dimmed. After
                // symbolAnimationTime, win lines cycle only when no free spins were granted;
                // otherwise the finish step runs at once. The handle is stored so a new spin can
                // cancel it.
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if(slotdata.freeSpinTotalCount == 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Scans every reel and row and plays the wild-symbol sound once if any winning position
        /// shows icon 1. Several such icons still give a single sound.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool playHighSymbolSfx = false;
            for(int i = 0; i < reelManager.Length; i++)
            {
                for(int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager spot = reelManager[i].GetSlotIconManagerOnRow(j);
                    if(!playHighSymbolSfx && spot.Icon == 1 && spot.isWinningSymbol)
                    {
                        playHighSymbolSfx = true;
                    }
                }
            }

            if(playHighSymbolSfx)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Empty override, so no bonus icon animation runs for this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// In free-spin mode the lock object is shown, and the locked position is set back to its
        /// saved symbol before the base class starts spinning.
        /// </summary>
        public override void StartReelAnimation(SpinManager.Type spinType)
        {
            if(currentMode == (int)ReelMode.FREESPIN)
            {
                ToggleLockSymbol(true);
            }
            base.StartReelAnimation(spinType);
        }

        /// <summary>
        /// Shows or hides the lock object. When showing, it also writes into reel index 2, row 1,
        /// the symbol saved by ReelSpinCompleteAction, or icon 0 if none has been saved yet.
        /// </summary>
        public void ToggleLockSymbol(bool isActive = true)
        {
            lockSymbol.SetActive(isActive);
            if(isActive)
            {
                if(lastRandomSymbol < 0)
                {
                    reelManager[2].GetSymbol(1).Icon = 0;
                }
                else
                {
                    reelManager[2].GetSymbol(1).Icon = lastRandomSymbol;
                }
            }
        }

        /// <summary>
        /// Presents one spin's outcome in order: first the gold-unicorn wild effect if there is
        /// one, then special events, then either the jackpot sequence or the coin win with its
        /// sounds, highlights and win lines. Every branch ends by reaching
        /// OnFinishPlayWinLineAnimation, either directly or through the big-win, jackpot or
        /// win-line callbacks.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            List<SlotIconManager> goldUnicorn;
            List<SlotIconManager> whiteUnicorn;
            if(wildEffectPlayer.GetGoldAndExtraUnicorn(out goldUnicorn, out whiteUnicorn))
            {
                // One group per gold unicorn. Each group first takes one randomly picked white
                // unicorn, which is removed from the pool so it cannot be picked twice.
                List<SlotIconManager>[] unicornPlayList = new List<SlotIconManager>[goldUnicorn.Count];

                for(int x = 0; x < unicornPlayList.Length; x++)
                {
                    unicornPlayList[x] = new List<SlotIconManager>();
                    int rand = UnityEngine.Random.Range(0, whiteUnicorn.Count);
                    unicornPlayList[x].Add(whiteUnicorn[rand]);
                    whiteUnicorn.RemoveAt(rand);
                }

                // The remaining white unicorns go to random groups. A group that already has 3 is
                // skipped by moving forward and wrapping to 0. Example: 2 gold and 5 white give 1
                // each, then the other 3 spread so that no group passes 3, such as 3 and 2.
                while(whiteUnicorn.Count > 0)
                {
                    int rand = UnityEngine.Random.Range(0, whiteUnicorn.Count);
                    int startIndex = UnityEngine.Random.Range(0, unicornPlayList.Length);
                    while(unicornPlayList[startIndex].Count >= 3)
                    {
                        startIndex++;
                        if(startIndex >= unicornPlayList.Length)
                        {
                            startIndex = 0;
                        }
                    }

                    unicornPlayList[startIndex].Add(whiteUnicorn[rand]);
                    whiteUnicorn.RemoveAt(rand);
                }

                yield return new WaitForSeconds(REEL_WAIT_TIME);
                int actionFinishCount = 0;
                // Starts one effect per gold unicorn, symbolAnimationTime apart. Each callback
                // raises actionFinishCount, and the loop below waits until all effects report back
                // before a final 1 s pause.
                for(int i = 0; i < goldUnicorn.Count; i++)
                {
                    wildEffectPlayer.PlayWildEffect(goldUnicorn[i], unicornPlayList[i], () =>
                    {
                        actionFinishCount++;
                    });
                    yield return new WaitForSeconds(symbolAnimationTime);
                }

				while(actionFinishCount < goldUnicorn.Count) {
					yield return new WaitForEndOfFrame();
				}

                yield return new WaitForSeconds(1f);
            }
            SpecialEventChecking(spinType);

            // The jackpot path needs a subscriber, a jackpot type other than -1 and a positive
            // amount. If any of these is missing, a coin win is presented instead.
            if (OnTriggerJackpotEventRoom3300 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // For a big win, an alert plays and the flow holds for bigWinHoldTime before
                // anything else. Otherwise the coin count-up starts at once, with 2.5 passed for a
                // five-of-a-kind win and 0 otherwise.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0));
                }

                // The returned time is how long the five-of-a-kind display needs. When it is
                // positive, the flow waits that long plus 0.5 s before the general win sound.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
				
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }
                if(currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2) currentSlotMachine).GeneralWinSfx();

                // During a big win the all-wins display and the high-symbol sound are left to
                // OnBigWinFinish, which runs after the big-win screen closes.
                if(!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    // totalWin is set before the big-win event fires, so the big-win display reads
                    // this spin's amount.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Only a manual spin with no auto spin and no respin pending waits here to cycle
                // win lines. Auto spins, free spins and respins go straight to the finish step, so
                // the next spin is not held up.
                if(spinType == SpinManager.Type.Spin && !IsAutoSpinAvailable() && reSpin <= 0)
                {
                    // The spin button comes back early only in normal mode with no free spins
                    // granted, so the player can start the next spin while win lines play.
                    if (currentMode == (int)ReelMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);
                    if(!isItBigWin)
                    {
                        if(slotdata.freeSpinTotalCount > 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Waits until no other check is running, then decides what follows a free spin. When extra
        /// spins were won, it shows the +N banner, leaves inChecking set and exits; the banner's
        /// delayed callback continues the chain. Otherwise it waits the room's win or no-win result
        /// time and prepares the next free spin.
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
                // GameId is compared as text. Only the value "4" plays the extra animation.
                if (GameId == "4")
                {
                    SM_PukeAnimationManager anim = FindObjectOfType<SM_PukeAnimationManager>();
                    StartCoroutine(anim.PlayPukeAnimation());
                }
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();

                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }
                // Leaves inChecking true. ShowExtraFreeSpin's delayed call hides the banner and
                // calls PrepareNextFreeSpin.
                yield break;
            }
            else if (remainingFreeSpin >= 0)
            {
                if (slotdata.totalWin > 0)
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                }
                else
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }
                PrepareNextFreeSpin();
            }
            else
            {
                PrepareNextFreeSpin();
            }

            inChecking = false;
        }

        /// <summary>
        /// Advances free-spin play. With 0 spins left it leaves free-spin mode and shows the
        /// summary popup. With 1 left it plays the last-spin popup for 3 s before requesting.
        /// Otherwise it requests the next free spin at once.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;

            // The displayed count is set one lower than FreeSpinRemains before the next request is
            // made.
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            if (remainingFreeSpin == 0)
            {
                inSpinning = false;

                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
                SlotMachineEvent.DoInputDisabled(false);
            }
            else if(remainingFreeSpin == 1)
            {
                // Turning the popup off and then on makes it re-enable even if it is still active
                // from an earlier call, so its show behaviour runs again.
                lastFreeSpinPopup.SetActive(false);
                lastFreeSpinPopup.SetActive(true);

                audioMixerManager.PlaySfx(((Room3300AudioManager)audioMixerManager).freespinPanelUpSfx);
                // Panel-up sound now and panel-down sound at 2.2 s, then at 3 s the popup hides
                // and the next free spin is requested.
                CommonFunction.DelayCall(this, 2.2f, () => {
                    audioMixerManager.PlaySfx(((Room3300AudioManager) audioMixerManager).freespinPanelDownSfx);
                });

                CommonFunction.DelayCall(this, 3f, () =>
                {
                    lastFreeSpinPopup.SetActive(false);
                    StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
                });
            }
            else
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
        }

        /// <summary>
        /// The free-spin button only appears in free-spin mode with spins granted and no extra
        /// spins pending. Pending extra spins are handled by the banner in CheckFreeSpinNextMove.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == (int)ReelMode.FREESPIN && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton();
            }
        }

        protected override void PlayExtraFreeSpinIconAnimation()
        {
            CheckFreeSpinSymbolToHighlight();
       }

        /// <summary>
        /// The delay is tied to the banner object. It is 1.0 s after a big win and 1.5 s otherwise
        /// with the default retrigger time; it then hides the banner and prepares the next free
        /// spin.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);

            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin)?0f:0.5f), () => {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// After 1 s, dims the board and animates each position whose icon number, written in
        /// decimal, starts with "5". For example 5, 50 and 512 all match. Each match is moved
        /// forward, plays a sound, scales to 1.2, plays "5-Animate", and scales back after 2.5 s. A
        /// separate 5.5 s timer, counted from this call, raises the jackpot event.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1.0f, ()=> { 
                DimNotWinningIcon();

                //Highlight the jackpot icon
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        int index = (int) slotIcon.Icon;
                        bool isJackpot = index.ToString().StartsWith("5");
                        if (isJackpot)
                        {
                            if (slotIcon != null)
                            {
                                // A z of -0.8 moves jackpot icons past the -0.6 that
                                // DimNotWinningIcon gives to ordinary winners.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () => {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
                                    }
                                });

                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () => {
                                });
                            });

                        }
                    }
                }
            });
            
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom3300(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Returns every position to its resting state: animation stopped, original local position
        /// restored and any child named WinFrame hidden.
        /// </summary>
        void StopIconAnimate()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    var winFrame = slotIcon.transform.Find("WinFrame");
                    if (winFrame != null)
                        winFrame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Keeps the settings toggle and the play controller's buttons in line with IsQuickSpin.
        /// GetWaitTimeIfQuickSpin calls this after it forces quick spin on.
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
            return room2700BigWinRatio;
        }

        /// <summary>
        /// Returns the one value shared by every row of the reel's queued result, or -1. A value
        /// above 800000 has 800000 subtracted first. Any row below 200, or any two rows that
        /// differ, gives -1. Example: queued values 800205, 205 and 205 give 205, while 205, 205
        /// and 150 give -1.
        /// </summary>
        int ValidateReelForColossal(ReelManager targetReel)
        {
            int validateIcon = -1;
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int queuedResult = targetReel.GetQueuedIconResult(j) > 800000 ?
                    targetReel.GetQueuedIconResult(j) - 800000 : targetReel.GetQueuedIconResult(j);
                if(queuedResult < 200)
                {
                    return -1;
                }

                if (validateIcon == -1)
                {
                    validateIcon = queuedResult;
                }
                else if (validateIcon != queuedResult)
                {
                    return -1;
                }
            }
            return validateIcon;
        }

        /// <summary>
        /// For an instant stop, clears the first reel's stats and any custom climax effect, and
        /// asks for no extra stop delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            return 0f;
        }

        /// <summary>
        /// Clearing the play-controller coin display runs as a coroutine, so it finishes over later
        /// frames and not before this method returns.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// The room-specific counters and buttons are reset before base.ExitFreeSpinMode runs, so
        /// the base exit logic sees a cleared total win.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Builds the free-spin request as a FreeSpinRequestOcean carrying freeSpinType. GameId
        /// must be numeric text, because int.Parse throws otherwise.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            SlotFreeSpinConnector.FreeSpinRequest test = new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };

            return test;
        }

        /// <summary>
        /// Waits the quick-spin delay, then runs the reel stop sequence to completion before
        /// starting OnReelStopped. Both handles are stored so PrepareInstantStop can stop either
        /// stage.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// All three coroutines stop before the base instant stop, so a stop sequence or result
        /// step still running cannot act on reels that were already stopped instantly.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if(stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }
            if(onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }
            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the reels column by column, waiting ReelWaitTime (less the quick-spin deduction)
        /// before each. Locked reels are skipped. When the symbols seen so far allow a climax, it
        /// waits for the previous reel to finish and adds the climax sound length to the wait. The
        /// bonus, jackpot and free-spin totals are rebuilt from zero on every call.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            // IsQuickSpin is read once, so a toggle during the stop sequence does not change the
            // timing partway through.
            bool quickMode = IsQuickSpin;
            int climaxSfxIndex = 0;
            bool canDoReelClimaxEffect = false;
            bool playLastSfx = false;
            float climaxSfxExtraWaitingTime = 0.0f;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // A locked last column still clears inSpinning, because that column never reaches
                // the normal stop step.
                if(reelManager[i].isReelLocked)
                {
                    if(i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                    continue;
                }
                // This local variable hides the public field of the same name; ReelWaitTime()
                // returns the field.
                float reelWaitTime = ReelWaitTime() - (quickMode ? DeductQuickSpinReelWaitTime() : 0.0f);

                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                float elapsedTime = 0.0f;
                // canDoReelClimaxEffect is only set after some reel stops, so it is false on the
                // first column and reelManager[i - 1] is never read with i = 0. Time spent waiting
                // here is taken off the reel's delay below.
                while (canDoReelClimaxEffect && reelManager[i - 1].isSpinning)
                {
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                if (!AudioManager.IsAvailable
                    && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable
                         && canDoReelClimaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }
                Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                {
                    if (!AudioManager.IsAvailable
                        && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    // The climax sound's length is added to this reel's delay. The stage index
                    // then wraps around the length of the climax sequence array, taken from
                    // whichever sound source is in use.
                    reelWaitTime += PlayReelClimaxEffect(climaxSfxIndex, i);
                    climaxSfxIndex++;
                    climaxSfxIndex %= audioMixerManager != null ?
                        audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length;
                }
                yield return new WaitForSeconds(reelWaitTime - elapsedTime);

                playLastSfx = false;
                if (i == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable
                        && audioSourceSpinningSfx != null)
                    {
                        // Only the last reel fades out the spinning loop: over 0.1 s in quick
                        // mode, or over 30% of the clip's length otherwise.
                        float crossOutTime = quickMode ?
                            0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
                        SoundManager.CrossOut(crossOutTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                    }
                    playLastSfx = true;
                }

                StopReelSpinning(i, playLastSfx);
                OnThisReelStop(slotReelsObject[i], i);
                FireFirstReelStopEvent(i);

                if (i != currentSlotMachine.LastCol())
                {
                    // The assignment inside the log call is what updates canDoReelClimaxEffect for
                    // the next column. Removing this log line as debug output would turn climaxes
                    // off.
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
                }
            }
            yield return new WaitForSeconds(climaxSfxExtraWaitingTime);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            if (!AudioManager.IsAvailable
                && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable
                     && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Starts the custom climax visual for the reel and returns the extra delay to add. On reel
        /// index 2 with exactly 3 jackpot icons counted, the last clip in the climax sequence plays
        /// instead of the stage clip. With GameAudioManager available, the delay is 80% of the
        /// value that PlayClimaxSfx returns.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float extraReelWaitTime = 0;
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);
                AudioClip clip = (reelIndex == 2 && totalJackpotIcon == 3)
                    ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1]
                    : ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);
                if (AudioManager.IsAvailable)
                {
                    GameAudioManager gameAudioManager = FindObjectOfType<GameAudioManager>();
                    extraReelWaitTime = gameAudioManager.PlayClimaxSfx(clip) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = clip.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    extraReelWaitTime = DefineReelWaitTime(extraReelWaitTime, clip);
                }
            }

            return extraReelWaitTime;
        }

        /// <summary>
        /// Adds this reel's queued results to the running totals by exact match: 2 counts as free
        /// spin, 5 as jackpot and 3 as bonus. Each matching row counts, so a reel with two 2s adds
        /// 2, and any other value is ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (
                    currentReelObject
                        .GetComponent<ReelManager>()
                        .GetQueuedIconResult(j)
                    )
                {
                    case 2:
                        freespinIconCount++;
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                }
            }
        }

        #region Reel Spin and Multi Spin implementation
        /// <summary>
        /// Clears the previous win display and sounds. In normal mode with no jackpot and no auto
        /// spin it clears inSpinning itself; otherwise it waits until inSpinning is cleared
        /// elsewhere. It then waits for the last reel to stop before starting ResultPresentation,
        /// keeping the handle so a new spin can stop it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();
            if (jackpotType == -1 && currentMode == (int)ReelMode.NORMAL 
            && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }
            DispatchUpdateDisplayEvent();

            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if(spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();

            // Zero counts as free-spin play here, so the stop button is disabled on the last free
            // spin as well.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }
        #endregion

        /// <summary>
        /// Runs each time a reel stops, with that reel's index. On reel index 2 it hides the lock
        /// object; in free-spin mode it also saves the symbol at row 1 and shows icon 8031 there.
        /// It then counts earlier reels holding a jackpot or free-spin symbol, and zooms those
        /// symbols on the stopped reel when CheckCanPlaySoundScheme allows a target of 3.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            if (index == 2)
            {
                ToggleLockSymbol(false);
                if(currentMode == (int)ReelMode.FREESPIN)
                {
                    lastRandomSymbol = reelManager[2].GetSymbol(1).Icon;
                    reelManager[2].GetSymbol(1).Icon = 8031;
                }
            }

            int freeSpinIconCount = 0;
            int jackpotIConCount = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jackpotIConCount++;
                }

                if (reelManager[i].IsReelContains(2))
                {
                    freeSpinIconCount++;
                }
            }

            // Icon 8031 is zoomed on every stopping reel, including the one just placed on reel
            // index 2.
            reelManager[index].ZoomSymbolOfType(8031);

            // A jackpot symbol takes priority: if the current reel holds both kinds, only the
            // jackpot count is raised and checked for this reel.
            if (reelManager[index].IsReelContains(5))
            {
                jackpotIConCount++;
                if(CommonFunction.CheckCanPlaySoundScheme(index, jackpotIConCount, 3,
                        ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                freeSpinIconCount++;

                if(CommonFunction.CheckCanPlaySoundScheme(index, freeSpinIconCount, 3,
                        ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Stops any sound, delayed win-line step, win-line animation and result presentation left
        /// from the previous spin before the base class requests a new one. GetWaitTimeIfQuickSpin
        /// is called here for its side effect, which may switch quick spin on.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            audioMixerManager.StopWinLineSFX();
            if(completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();
            if(coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            float res = GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// After the base restores the last result from login, every position whose queued result,
        /// read from the bottom, equals 8021 is shown as icon 8021. The same row index is used for
        /// both the read and the write.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);

            foreach(ReelManagerV3 reel in reelManager)
            {
                for(int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if(reel.GetQueuedIconResultFromBottom(i) == 8021)
                    {
                        reel.GetSymbol(i).Icon = 8021;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the previous spin's sounds, win lines, result presentation and delayed win-line
        /// step, and hides the free-spin button, before the base free-spin request runs.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            if(completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            float res = GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on during auto spin when GameId is 400 or more, and always in
        /// free-spin mode; it never turns quick spin off. Whatever happens, it returns
        /// getQuickSpinWaitTime, 0.2 s by default.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) ||
                (currentMode == (int)ReelMode.FREESPIN)
            ){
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
        /// Does nothing during a big win, so the big-win screen sees the board as it is. Otherwise
        /// it applies each position's highlight state and moves winning symbols to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if(inBigWin)
            {
                return;
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager spot = reelManager[i].GetSlotIconManagerOnRow(j);
                    spot.HighLightWinAndSpecialSymbol();
                    if (spot.isWinningSymbol)
                    {
                        spot.transform.localPosition = new Vector3(spot.transform.localPosition.x, spot.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// First restores every SlotIconManager in the scene, not only those on the reels, to its
        /// original position with WinFrame hidden. It then highlights the reel positions and, after
        /// 0.5 s, scales each icon 3 up to 1.2 and back 1.5 s later.
        /// </summary>
        void HighLightBonusSymbol()
        {
            SlotIconManager[] allIcon = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager icon in allIcon)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                var winFrame = icon.transform.Find("WinFrame");
                if (winFrame != null)
                    winFrame.gameObject.SetActive(false);
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () => {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () => {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Fixed 4 s pause in EnterFreeSpinEffect between the free-spin symbol animation and the
        /// free-spin popup.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Given the stopped reel's index plus one, this checks the jackpot count and then the
        /// free-spin count, each against a target of 3 with the R5_234 pattern. The bonus count is
        /// not checked. Either check passing enables the climax for the next column in
        /// StopReelAnimation.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }
            if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }

            return false;
        }

        protected override float BonusTimeDelay()
        {
            return bonusTransitionWaitTime;
        }

        /// <summary>
        /// Runs the free-spin entry sequence with input disabled. After REEL_WAIT_TIME it
        /// highlights free-spin symbols and plays the sound and animation. After FreeSpinTimeDelay
        /// it hides the play controls, stops auto spin, marks enterFreeSpinMode and shows the
        /// popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            CheckFreeSpinSymbolToHighlight();

            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            ShowFreePopUp();

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Highlighting only happens if at least one position shows icon 2; the scan returns at the
        /// first one, so HighLightFreeSpinSymbol runs at most once.
        /// </summary>
        void CheckFreeSpinSymbolToHighlight()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager spot = slotReelsObject[i].GetComponent<ReelManager>()
                        .GetSlotIconManagerOnRow(j);
                    if(spot.Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resets every position's animation to its first frame, applies its highlight state, and
        /// moves icon 2 positions to z -0.8.
        /// </summary>
        void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager spot = reel.GetSlotIconManagerOnRow(j);
                    spot.GetSpriteAnimator().StopAndResetFrame();
                    spot.HighLightWinAndSpecialSymbol();

                    if (spot.Icon == 2)
                    {
                        spot.transform.localPosition = new Vector3(spot.transform.localPosition.x, spot.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the remaining sound effects, raises the enter-feature event for free-spin mode and
        /// shows the free-spin popup.
        /// </summary>
        void ShowFreePopUp()
        {
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)ReelMode.FREESPIN);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

    }
}
