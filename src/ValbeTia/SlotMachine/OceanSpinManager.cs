/*
 * Drives spins for a slot room whose free-spin feature starts with a side choice. freeSpinType
 * holds that choice: it is reset to 0 whenever spin results are parsed, loaded from FreeType on
 * login results, and placed as FreeType in the request built by FreeSpinRequestData. When
 * free-spin mode is entered with freeSpinType 0, the chooser UI is shown instead, and its
 * ChooseSide event routes to PlayerSideChoose, which stores the choice and only then starts base
 * free-spin mode. After the reels stop, OnReelStopped starts ResultPresentation and keeps its
 * handle in coResultPresentation, which GetSpinInfo and GetFreeSpinInfo stop before asking for a
 * new spin.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using ValbeTia.Controls;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.UI;
using ValbeTia.SlotMachine.UI.FreeSpinModeUI;

namespace ValbeTia.SlotMachine
{
    public class OceanSpinManager : ReelSpinManagerV2
    {
        #region Choose Side UI Variable
        [Header("Choose Side UI")]
        public ChooseCharacterUI chooseChar;
        #endregion

        #region BonusGame Variable
        [Header("Bonus Game")]
        public Room1200BonusGame bonusGame;
        #endregion

        #region Sound Clip
        [Header("Sound Clip")]
        public AudioClip bellRingSfx;
        #endregion

        #region Big Win Variable
        /// <summary>
        /// Returned by BigWinRatio in place of the base class ratio.
        /// </summary>
        private int bigWinRatioOceanParadise = 10;
        #endregion


        #region Jackpot Event Delegate
        /// <summary>
        /// Static, so handlers are shared by every instance; ResultPresentation takes the jackpot
        /// path only when at least one handler is attached.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1200;
        #endregion


        #region Other Variable
        private int bonusCoinsWin;
        /// <summary>
        /// Selected free-spin side; 0 means none is chosen yet, which makes EnterFreeSpinMode show
        /// the chooser instead of starting free spins.
        /// </summary>
        private int freeSpinType;
        #endregion
      
        [SerializeField]
        protected GameAudioManager gameAudioManager;


        #region initialize
        protected override void Awake()
        {
            freeSpinType = 0;
            // Routes the chooser's pick into PlayerSideChoose, which finishes the free-spin entry
            // that EnterFreeSpinMode put off.
            chooseChar.ChooseSide += PlayerSideChoose;
            base.Awake();
        }
        /// <summary>
        /// Exposes the chosen side, which reads 0 until a side is picked or loaded from login data.
        /// </summary>
        public int FreeSpinTypeIcon()
        {
            return freeSpinType;
        }
        #endregion

        #region Override Function
        protected override void PlayBGMContinued()
        {
            gameAudioManager.PlayBGMContinued();
        }

        /// <summary>
        /// Chooses one of three outcomes after the reels stop: jackpot, coin win or nothing. Each
        /// path ends in OnFinishPlayWinLineAnimation, either called directly, passed through
        /// PlayWinLineAnimation, or handed to the jackpot event handlers after the delay in
        /// DoJackpotTriggerEvent.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // Jackpot
            if (OnTriggerJackpotEventRoom1200 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                // The jackpot path needs a handler, a jackpotType other than -1 and a positive
                // jackpotAmount; if any of these is missing, the result falls through to the
                // coin-win check.
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // The five-of-a-kind check returns how long to wait before the big-win or
                // coin-roll step below.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon();
                float winlinePlayTime = 0;

                // Only machines implementing ICustomAudio play a win-line sound here.
                if (currentSlotMachine is ICustomAudio)
                {
                    (currentSlotMachine as ICustomAudio).WinLineSfx(out winlinePlayTime);
                }

                yield return new WaitForSeconds(waitTime);

                // A big win takes precedence over the coin roll, and the win is stored in
                // slotdata.totalWin before the big-win event is raised.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (slotdata.totalWinOfAKind == 5)  // do coin roll when
                {
                    // Five of a kind rolls the coins with an argument of 1 instead of 0.
                    StartCoroutine(UpdateCoinLoop(1f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                // The win-line animation plays only after a manual spin with no respins left and
                // no auto spin. Free spins, respins and auto spins go straight to
                // OnFinishPlayWinLineAnimation. The spin button comes back early only in normal
                // mode when no free spins are counted.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMode.Normal && slotdata.freeSpinTotalCount == 0)
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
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
            yield break;
        }

        /// <summary>
        /// When the result carries a bonus amount, the win-line animation is skipped and the
        /// callback runs at once.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (slotdata.bonusAmount > 0)
            {
                callbackFunction();
            }
            else
            {
                base.PlayWinLineAnimation(callbackFunction);
            }
        }
        /// <summary>
        /// Calls HighLightWinAndSpecialSymbol on every row of every reel, the same pass that
        /// HighLightFreeSpinSymbol makes; how each icon is shown is left to that method.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }

        }
        /// <summary>
        /// Runs the jackpot show on timers instead of a coroutine. After 1 s the icons are
        /// highlighted, and each icon whose code text starts with "5" is scaled up to 1.2,
        /// animated, and scaled back 2.5 s after its scale-up ends. At 7.5 s the jackpot handlers
        /// are called with OnFinishPlayWinLineAnimation as their completion callback. Traced: the
        /// scale-back ends by about 1 + 0.5 + 2.5 + 0.5 = 4.5 s, which leaves roughly 3 s before
        /// the event fires.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (var j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                        int icon = slotIcon.Icon;
                        // Matches on the decimal text of the icon code, so 501 or 5 match and 105
                        // does not.
                        bool startWith5 = icon.ToString().StartsWith("5");
                        if (startWith5)
                        {
                            if (slotIcon != null)
                            {
                                // Changes only z, to -0.6, and keeps x and y, so the icon sits at
                                // a different depth while it scales.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }

                            // The sound plays once for each matching icon, so several matches play
                            // it several times.
                            gameAudioManager.PlaySfx(gameAudioManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
                                    () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            slotIcon.GetSpriteAnimator().Play("5-Animate");
                                        }

                                        LeanTween.delayedCall(2.5f, () =>
                                        {
                                            if (slotIcon != null)
                                            {
                                                LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                            }
                                        });

                                    }
                                );
                        }
                    }
                }
            });

            LeanTween.delayedCall(7.5f, () =>
                    {
                        // Hands the jackpot type and amount to the handlers, along with the
                        // callback that finishes the result presentation.
                        OnTriggerJackpotEventRoom1200(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
                    }
            );

        }
        
        
        /// <summary>
        /// Waits the quick-spin delay, disables the spin and stop controls, and waits for the reel
        /// stop animation to finish. It then starts OnReelStopped without waiting for it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            yield return new WaitForSeconds(this.GetWaitTimeIfQuickSpin());

            // Only hide the Spin button.
            if (spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();

            // Only hide the Spin button.
            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();


            yield return StartCoroutine(StopReelAnimation());

            StartCoroutine(OnReelStopped(spinType));
        }
        /// <summary>
        /// No extra time is added for an instant reel stop in this room.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            return 0;
        }
        /// <summary>
        /// Clears the free-spin coin win after a 0.5 s delay rather than at once.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }
        /// <summary>
        /// Zeroes the win and resets the coin text size before the base exit runs, and keeps the
        /// free-spin spin button hidden.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// The base reset runs 0.5 s later, so the old display stays until then.
        /// </summary>
        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                 base.ResetDisplay();
            });
        }
        /// <summary>
        /// Clears the win totals and the free-spin coin win before the display update. In normal
        /// mode with no jackpot and no auto spin, inSpinning is cleared here. In any other case the
        /// loop yields each frame until other code clears inSpinning, and only then is the result
        /// presented.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            if (jackpotType == -1 && currentMode == SlotMode.Normal && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning) yield return true;

            DispatchUpdateDisplayEvent();

            // The handle is kept so that the next GetSpinInfo or GetFreeSpinInfo can stop a
            // presentation that is still running.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
            yield break;
        }
        #endregion
        #region Spin Centralize Function
        /// <summary>
        /// Before the base request, cancels running win lines and stops any unfinished result
        /// presentation, so its later steps do not run during the new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            //Actual Call:
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();


            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            // While the reels are still spinning the request is dropped; the button has already
            // been hidden and the presentation stopped above.
            if (inSpinning)
            {
                yield break;
            }

            //Actual Call:
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }
        #endregion
        /// <summary>
        /// Clears freeSpinType before each spin result is parsed, so the next EnterFreeSpinMode
        /// call shows the side chooser unless a side is set in between.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ResetFreeSpinType();
            base.ProcessServerSpinData(rawJsonData);
        }
        /// <summary>
        /// Jackpot and bonus icons need at least two counted exactly at reel index 1, while
        /// free-spin icons need at least two at any reel index from 1 on. Example: two bonus icons
        /// at reel index 3 give false, and two free-spin icons there give true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }

            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
            {
                return true;
            }

            if (totalBonusIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }

            return false;
        }
        public override int BigWinRatio()
        {
            return bigWinRatioOceanParadise;
        }
        /// <summary>
        /// Makes the same pass as DimNotWinningIcon; it is used when entering free spins and the
        /// bonus game.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }
        }
        /// <summary>
        /// Not an iterator, so the highlight happens as soon as this method is called rather than
        /// when the returned base coroutine is first stepped.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            HighLightFreeSpinSymbol();
            return base.EnterFreeSpinEffect(callFromLogin);
        }
        protected override float BonusTimeDelay()
        {
            return 6.0f;
        }
        /// <summary>
        /// Disables input and highlights the symbols. After 0.5 s it plays the bonus sound and the
        /// Bonus reel animation, then waits BonusTimeDelay (6 s here). It then hides the play
        /// controls, stops auto spin and hands over to the bonus game, about 6.5 s in total.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            HighLightFreeSpinSymbol();

            yield return new WaitForSeconds(0.5f);

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            GetReelSymbolsDoAnimation(ReelAnimation.Bonus);

            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterBonusMode = true;
            Debug.Log("bonus is active!");

            StartCoroutine(bonusGame.EnterBonusMode());
        }
        /// <summary>
        /// int.Parse throws FormatException if GameId is not a whole number, so GameId must hold a
        /// numeric id for SlotId.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            var request = new SlotFreeSpinConnector.FreeSpinRequestOcean
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };

            return request;
        }

        #region LoginLastResult
        /// <summary>
        /// Reads FreeType before the base processing, so freeSpinType is already set while the base
        /// login result is handled; a nonzero type lets EnterFreeSpinMode skip the chooser.
        /// </summary>
        public override void ProcessLoginLastResult(string rawJsonData)
        {
            ProcessFreeSpinData(rawJsonData);
            base.ProcessLoginLastResult(rawJsonData);
        }

        #endregion
        #region Spin Centralize Function
        /// <summary>
        /// With no side chosen, only the chooser is shown and the base entry waits for
        /// PlayerSideChoose. Otherwise SFX is stopped and the base entry runs directly.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            // Hide Spin button when in free game.
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            if (freeSpinType == 0)
            {
                chooseChar.OnSelectUI(true);
            }
            else
            {
                audioMixerManager.StopAudioSourceSFX();
                base.EnterFreeSpinMode();
            }
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Completes the free-spin entry put off by EnterFreeSpinMode: it hides the chooser, stores
        /// the choice for later free-spin requests, stops SFX, then enters base free-spin mode.
        /// </summary>
        void PlayerSideChoose(int choice)
        {
            Debug.Log("<color=orange> Player Choice </color>" + choice);
            chooseChar.OnSelectUI(false);
            freeSpinType = choice;
            audioMixerManager.StopAudioSourceSFX();
            base.EnterFreeSpinMode();
        }
        /// <summary>
        /// Resetting first leaves freeSpinType at 0 if the parse throws.
        /// </summary>
        void ProcessFreeSpinData(string rawJsonData)
        {
            ResetFreeSpinType();
            JSONNode nodes = JSON.Parse(rawJsonData);
            freeSpinType = nodes["FreeType"].AsInt;
            Debug.Log("<color=blue> Free Spin Type : </color>" + freeSpinType);
        }
        void ResetFreeSpinType()
        {
            freeSpinType = 0;
        }
        #endregion
    }
}
