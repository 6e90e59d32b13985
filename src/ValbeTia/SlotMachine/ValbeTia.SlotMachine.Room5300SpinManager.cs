/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV3. Server JSON for spins, free spins
 * and login results is parsed into room fields (kittenPay, reelMultiplier, fsMultiplier, win lines
 * and scatter wins) before each base handler runs. As reels stop, per-reel hooks zoom jackpot
 * symbols, hide large symbols and decide climax effects. ResultPresentation then sequences the
 * coin count-up, big win, five-of-a-kind and win-line animation, ending in
 * OnFinishPlayWinLineAnimation. ResultPresentation turns instant stop off on both play
 * controllers, and GetSpinInfo/GetFreeSpinInfo turn it back on for the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room5300SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Sentinel compared against jackpotType; any other value together with a positive
        /// jackpotAmount means the spin carries a jackpot.
        /// </summary>
        const int DO_NOT_HAS_JACKPOT = -1;
        /// <summary>
        /// Seconds ResultPresentation waits before it starts showing a win.
        /// </summary>
        const float SHOW_NEW_ANIMATION_DELAY = 0.2f;
        public GameObject preFreeSpin;

        private Room5300AudioManager room5300audioManager;

        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        public GameObject freeSpinMultiplierTxt;
        public GameObject multiplierObject;
        public Animator multiplierAnimator;
        public Animator bonusPayAnimator;
        public GameObject scatterBonusObject;
        public tk2dTextMesh scatterBonusTxt;

        /// <summary>
        /// Server-sent value, refreshed on every spin, free spin and login result. It is shown in
        /// the scatter bonus text and passed to OnAssignFreeSpinInfo.
        /// </summary>
        [SerializeField] private int kittenPay;

        [SerializeField] private int fsMultiplier;

        /// <summary>
        /// Per-reel multipliers from the server; ResetSpinStatus restores five entries of 1.
        /// </summary>
        [SerializeField] private int[] reelMultiplier;

        /// <summary>
        /// Scatter symbols of the last WinningScatter entry read by ProcessWinningScatterData;
        /// emptied on reset.
        /// </summary>
        [SerializeField] private int[] scatterSymbols;

        /// <summary>
        /// Sticky flag for IsFreeSpinClimax: once a checked reel fails the test it stays false
        /// until ResetSpinStatus or Awake sets it back to true.
        /// </summary>
        [SerializeField] private bool isClimax = true;

        [SerializeField] private int direction = -1;

        /// <summary>
        /// Raised when free spins are entered, so listeners such as the free spin popup receive the
        /// scatter bonus, spin count and multiplier.
        /// </summary>
        public static event AssignFreeSpinInfo OnAssignFreeSpinInfo;

        public delegate void AssignFreeSpinInfo(int scatterBonus, int freespinAmount, int multiplier);

        protected override void Awake()
        {
            room5300audioManager = FindObjectOfType<Room5300AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

            // Hides the multiplier and scatter bonus panel at start. Its text is filled from the
            // serialized field values, because no server data has arrived yet.
            SetFreeSpinMultiplier(false);

            isClimax = true;
            // Room fields and controller references are set before base.Awake runs.
            base.Awake();
        }

        /// <summary>
        /// Skipped while a big win is showing. Otherwise it dims all large symbols, lets every cell
        /// highlight its winning and special state, and moves winning cells forward.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }

            ((Room5300LineManager)reelsLineManager).DimAllLargeSym(true);


            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);

                    iconManager.HighLightWinAndSpecialSymbol();

                    // Winning cells move to z = -0.6, except the listed special icons, which keep
                    // their depth.
                    if (iconManager.isWinningSymbol && iconManager.Icon != StaticVariable.M_SPECIAL_ICON_WHEEL && iconManager.Icon != StaticVariable.M_SPECIAL_ICON_BUMMER && iconManager.Icon != StaticVariable.M_SPECIAL_ICON_1x2_SMALL && iconManager.Icon != 406)
                    {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, -0.6f);
                    }

                }
            }
        }

        /// <summary>
        /// Win presentation after the reels stop. A jackpot result ends it right away, and a zero
        /// win goes straight to OnFinishPlayWinLineAnimation. Otherwise it waits 0.2 s, starts a
        /// big win or a coin count-up, and waits for any five-of-a-kind effect plus 0.5 s. It then
        /// shows the wins and picks how the win lines finish, depending on spin type, respin count
        /// and auto spin.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Instant stop stays off until GetSpinInfo or GetFreeSpinInfo turns it back on for the
            // next request.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            SpecialEventChecking(spinType);


            // The jackpot flow finishes elsewhere, so presentation stops here.
            if (jackpotType != DO_NOT_HAS_JACKPOT && slotdata.jackpotAmount > 0)
            {
                yield break;
            }
           

           if (totalCoinsWin > 0)
           {
                yield return new WaitForSeconds(SHOW_NEW_ANIMATION_DELAY);

                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    // A five-symbol win passes 15/6 = 2.5 to the count-up, while any other non-big
                    // win passes 0.
                    StartCoroutine(UpdateCoinLoop(15f / 6f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0));
                }

                float waitTime = 0;
                // A positive return means a five-of-a-kind effect is running. Presentation then
                // plays its sound and waits that long plus 0.5 s.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                if (!inBigWin)
                {
                    DimNotWinningIcon();
                    ShowAllWins();

                    PlayHighSymbolSfx();
                }

                if (isItBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Manual single spin with no respins left: in normal mode with no free spins
                // pending, the spin button comes back.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int)SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (!isItBigWin)
                    {
                        // Free spins, a bonus, or no paying line skip the looping line animation.
                        // Otherwise it waits 2 s and then cycles the win lines before finishing.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            // wait button unhighLight
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }

                            // should stop icon animate
                            StopIconAnimate();

                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }

                }
                else
                {
                    // Free spins, respins or auto spin: with no line wins it waits one symbol
                    // animation, and then finishes unless a big win will finish it.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }

            }

            else
            {
                OnFinishPlayWinLineAnimation();

            }
        }


        /// <summary>
        /// A null callback returns without animating. The second argument is true when free spins
        /// are active with spins counted, or when a bonus amount exists.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction == null)
            {
                return;
            }

            if ((enterFreeSpinMode && slotdata.freeSpinTotalCount > 0) || slotdata.bonusAmount > 0)
            {
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
            }
            else
            {
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
            }
        }

        /// <summary>
        /// End of every presentation path. It re-enables the free spin button, refreshes the
        /// display for a jackpot, and then hands the current spin type to PreparedCheckMove.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();

            if (jackpotType != DO_NOT_HAS_JACKPOT && slotdata.jackpotAmount > 0)
            {
                DispatchUpdateDisplayEvent();
            }

            PreparedCheckMove(currentSpinType);
        }


        /// <summary>
        /// Free spin entry sequence. It blocks input and clears totalWin, and waits REEL_WAIT_TIME,
        /// or 2 s on the first free spin when coins were also won. It then highlights the free spin
        /// symbols, waits FreeSpinTimeDelay, hides the play controls, stops auto spin and opens the
        /// matching popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            //disable play event;
            SlotMachineEvent.DoInputDisabled(true);

            slotdata.totalWin = 0;
            float timeWait = REEL_WAIT_TIME;


            if (slotdata.freeSpinCurrentCount == 1 && totalCoinsWin > 0)
            {
                timeWait = 2;
            }

            yield return new WaitForSeconds(timeWait);
            ((Room5300LineManager)reelsLineManager).DimAllLargeSym(true);

            PlayFreeSpinWinSFX();

            //should be stop icon animate
            StopIconAnimate();
            HighLightFreeSpinSymbol();

            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);


            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp((int)PopUpManagerV1.FeatureType.FreeSpin);

            // From bonus mode the selection popup is shown, the background music fades out, and
            // the game mode switches back to normal. Any other mode shows the plain free spin
            // popup.
            if (currentMode == (int)SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            //need to update the freespin popup score;
            if (OnAssignFreeSpinInfo != null)
            {
                OnAssignFreeSpinInfo(kittenPay, slotdata.freeSpinTotalCount, fsMultiplier);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast by scaling it to zero, shows the multiplier panel with the current
        /// values, switches to the free spin background music and undims large symbols before the
        /// base logic runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP054)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            SetFreeSpinMultiplier(true);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            ((Room5300LineManager)reelsLineManager).DimAllLargeSym(false);


            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Reverses EnterFreeSpinMode. totalCoinsWin and freeType are cleared before
        /// base.ExitFreeSpinMode runs, and icon animation is stopped only after it.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            SetFreeSpinMultiplier(false);
            ((SlotMachineP054)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();


            StopIconAnimate();
        }

        /// <summary>
        /// Reads the free spin counters and free type from a pre-free-spin response, then shows the
        /// free spin popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode jsonNode = JSON.Parse(response);

            slotdata.freeSpinTotalCount = jsonNode[nameof(SpecificJsonKey.TotalFreeSpins)].AsInt;
            slotdata.freeSpinCurrentCount = jsonNode[nameof(SpecificJsonKey.CurrentFreeSpins)].AsInt;
            freeType = jsonNode[nameof(SpecificJsonKey.FreeType)].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// Only the jackpot and bonus icons are counted, so this override leaves freespinIconCount
        /// unchanged.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(rowIndex))
                {
                    case StaticVariable.M_SPECIAL_ICON_MINI_ULTIMATE_JACKPOT:
                        jackpotIcon++;
                        break;
                    case StaticVariable.M_SPECIAL_ICON_BONUS:
                        bonusIconCount++;
                        break;
                }
            }
        }


        /// <summary>
        /// When reel index stops, it counts the earlier reels that contain the jackpot icon. If
        /// this reel has one too, the count goes up by one, and the reel zooms that symbol when
        /// CheckCanPlaySoundScheme allows it for the 5x15 pattern.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int freeSpinIcon = 0, climaxIcon = 0, bonusIcon = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(StaticVariable.M_SPECIAL_ICON_MINI_ULTIMATE_JACKPOT))
                {
                    climaxIcon++;
                }
                if (reelManager[i].IsReelContains(25))
                {
                    freeSpinIcon++;
                }
                if (reelManager[i].IsReelContains(StaticVariable.M_SPECIAL_ICON_BONUS))
                {
                    bonusIcon++;
                }
            }

            if (reelManager[index].IsReelContains(StaticVariable.M_SPECIAL_ICON_MINI_ULTIMATE_JACKPOT))
            {
                climaxIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, climaxIcon, StaticVariable.M_DEFAULT_MINIMUM_MATCH_ICON, ReelPattern.R5_15))
                {
                    reelManager[index].ZoomSymbolOfType(StaticVariable.M_SPECIAL_ICON_MINI_ULTIMATE_JACKPOT);
                }
            }
        }

        /// <summary>
        /// A reel that shows none of the four listed icons switches off its large symbol child.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (!reelManager[index].IsReelContains(StaticVariable.M_SPECIAL_ICON_WHEEL)
                && !reelManager[index].IsReelContains(StaticVariable.M_SPECIAL_ICON_BUMMER)
                && !reelManager[index].IsReelContains(StaticVariable.M_SPECIAL_ICON_1x2_SMALL)
                && !reelManager[index].IsReelContains(2))
            {
                slotReelObject.GetComponentInChildren<Room5300LargeSymbol>().DeactivateLargeSym();
            }
        }

        /// <summary>
        /// The jackpot climax check gets a 1-based reel count. Because of the else-if,
        /// IsFreeSpinClimax, which updates isClimax, runs only on reels where the jackpot check
        /// failed.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                    totalJackpotIcon, StaticVariable.M_DEFAULT_MINIMUM_MATCH_ICON, ReelPattern.R5_15))
            {
                return true;
            }
            else if (IsFreeSpinClimax(currentReelIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ANDs into isClimax whether this reel holds a wheel or bummer icon, or a small 1x2 icon
        /// outside free spins. Example: if reels 0 to 3 all pass, the call for reel 3 returns true;
        /// if reel 1 fails, every later call returns false for that spin.
        /// </summary>
        bool IsFreeSpinClimax(int currentReelIndex)
        {
            isClimax &= (reelManager[currentReelIndex].IsReelContains(StaticVariable.M_SPECIAL_ICON_WHEEL)
                        || reelManager[currentReelIndex].IsReelContains(StaticVariable.M_SPECIAL_ICON_BUMMER)
                        || (reelManager[currentReelIndex].IsReelContains(StaticVariable.M_SPECIAL_ICON_1x2_SMALL) && !enterFreeSpinMode));

            return isClimax && currentReelIndex >=3;


        }
        /// <summary>
        /// Runs when the big win display closes with coins won. After 0.1 s it dims and shows the
        /// wins, then after symbolAnimationTime it either loops the win lines or finishes. Looping
        /// happens only when paying lines exist and auto spin is not available.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    DimNotWinningIcon();
                    ShowAllWins();

                    // The inner coroutine is stored in completeActionCO, so it can be referred to
                    // later.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                }));
            }
        }

        /// <summary>
        /// Turns instant stop back on, which ResultPresentation turned off, then runs the base
        /// request to completion.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Room fields are parsed before the base handler so the restored state already has them.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessExtraServerSpinData(jsonData);

            base.ProcessLoginLastResult(jsonData);

        }

        /// <summary>
        /// The free spin type and room fields are set before the base parsing of the same response.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessFreeSpinType(rawJsonData);
            ProcessExtraServerSpinData(rawJsonData);
           
            base.ProcessServerSpinData(rawJsonData);
        }


        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessSubFeatureData(jsonData);
            ProcessExtraServerSpinData(jsonData);

            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Per-spin defaults: animators back to Idle, kittenPay 0, five reel multipliers of 1, no
        /// scatter symbols, direction -1, multiplier 1 and climax allowed. These are set before the
        /// base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            ((Room5300LineManager)reelsLineManager).DimAllLargeSym(false);

            multiplierAnimator.Play("Idle");
            bonusPayAnimator.Play("Idle");

            //reset kitten pay
            kittenPay = 0;
            //reset reel Multiplier
            reelMultiplier = new int[] { 1, 1, 1, 1, 1 };

            scatterSymbols = new int[0];

            direction = -1;
            fsMultiplier = 1;

            isClimax = true;

            base.ResetSpinStatus();
        }

        public void PlayMultiplierAnimator()
        {
            multiplierAnimator.Play("Play");
        }
        public void PlayBonusPayAnimator()
        {
            bonusPayAnimator.Play("Play");
        }

        /// <summary>
        /// For each WinningScatter entry, the scatter symbols, coin win, symbol count and direction
        /// are read and the coin win is appended to coinsWin. The fields keep the last entry's
        /// values.
        /// </summary>
        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            JSONNode jsonNode = JSONNode.Parse(rawJsonData);
            JSONArray winningScatter = jsonNode["WinningScatter"].AsArray;

            winningLineList.Clear();
            foreach (JSONNode winScatter in winningScatter)
            {
                scatterSymbols = CommonFunction.ReadStringArrayToInt(winScatter[nameof(SpecificJsonKey.Symbol)]);
                sCoinWin = winScatter[nameof(SpecificJsonKey.CoinsWin)].AsInt;
                numberOfScatterSymbolsInLine = winScatter[nameof(SpecificJsonKey.NumberOfSymbol)].AsInt;
                direction = winScatter[nameof(SpecificJsonKey.Direction)].AsInt;

                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Reads kittenPay, reelMultiplier and fsMultiplier from any spin, free spin or login
        /// response.
        /// </summary>
        private void ProcessExtraServerSpinData(string rawJsonData)
        {
            JSONNode jsonNode = JSONNode.Parse(rawJsonData);

            kittenPay = jsonNode[nameof(SpecificJsonKey.KittenPay)].AsInt;
            reelMultiplier = CommonFunction.ReadStringArrayToInt(jsonNode[nameof(SpecificJsonKey.ReelMultiplier)]);


            fsMultiplier = jsonNode[nameof(SpecificJsonKey.FSMultiplier)].AsInt;

        }

        /// <summary>
        /// Sets the symbol depth of every cell. Each icon manager must be a Room5300SymbolManager,
        /// or the cast throws InvalidCastException.
        /// </summary>
        private void ShowSymbol(float posZ = 0)
        {
            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);

                    ((Room5300SymbolManager)iconManager).SetLayerAndPosition(posZ);
                }
            }
        }

        public int[] GetReelMultiplier()
        {
            return reelMultiplier;
        }
        /// <summary>
        /// Starts the spinning sound (the free spin variant for free spins), closes top bar popups
        /// if that bar exists, and then starts each column's animation under a 1-based name: column
        /// 0 plays "reel1".
        /// </summary>
        public override void StartReelAnimation(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.FreeSpin)
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            }
            else
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }


            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.HideAllPopUp();
            }

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                SlotMachineEvent.DoUpdateReelStatus(true, i);
                slotReelsObject[i].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + i));
            }
        }

        /// <summary>
        /// Shows or hides the multiplier and scatter bonus panel by scale and writes "x" plus
        /// fsMultiplier.
        /// </summary>
        void SetFreeSpinMultiplier(bool isShow = true)
        {
            multiplierObject.transform.localScale = isShow == true ? Vector3.one : Vector3.zero;
            scatterBonusObject.transform.localScale = isShow == true ? Vector3.one : Vector3.zero;
            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + fsMultiplier.ToString();
            // The scatter bonus is written whole below 10,000, and as thousands or millions above.
            // Integer division truncates before the float conversion, so 45,678 shows "45k" and
            // 2,500,000 shows "2M".
            if (kittenPay < 10000)
            {
                scatterBonusTxt.text = kittenPay.ToString();
            }
            else if (kittenPay >= 10000 && kittenPay < 1000000)
            {
                float thousands = (kittenPay) / 1000;
                scatterBonusTxt.text = thousands.ToString() + "k";
            }
            else
            {
                float millions = (kittenPay) / 1000000;
                scatterBonusTxt.text = millions.ToString() + "M";
            }
        }

        public int KittenPayAmount()
        {
            return kittenPay;
        }
        public int FsMultiplierAmount()
        {
            return fsMultiplier;
        }

        /// <summary>
        /// Rebuilds winningLineList from WinningLines and WinningScatter, appending to coinsWin,
        /// line and numberOfSymbol and tracking the longest match in totalWinOfAKind. Nothing is
        /// parsed unless totalCoinsWin is already positive.
        /// </summary>
        protected override void ProcessWinLines(string jsonData)
        {
            JSONNode jsonNode = JSON.Parse(jsonData);
            JSONArray winningLines = jsonNode[nameof(SpecificJsonKey.WinningLines)].AsArray;
            JSONArray winningScatter = jsonNode[nameof(SpecificJsonKey.WinningScatter)].AsArray;

            if (totalCoinsWin > 0)
            {
                winningLineList.Clear();
                totalWinOfAKind = 0;

                foreach (JSONNode winLine in winningLines)
                {
                    int coinWin = winLine[nameof(SpecificJsonKey.CoinsWin)].AsInt;
                    int line = winLine[nameof(SpecificJsonKey.Line)].AsInt;
                    int numberOfSymbol = winLine[nameof(SpecificJsonKey.NumberOfSymbol)].AsInt;
                    int _direction = winLine[nameof(SpecificJsonKey.Direction)].AsInt;

                    // Any direction other than -1 becomes 1.
                    _direction = (_direction == -1) ? -1 : 1;

                    coinsWin.Add(coinWin);
                    this.line.Add(line);
                    this.numberOfSymbol.Add(numberOfSymbol);

                    totalWinOfAKind = numberOfSymbol > totalWinOfAKind ? numberOfSymbol : totalWinOfAKind;

                    winningLineList.Add(new WinningLine(line, numberOfSymbol, coinWin, _direction));
                }


                foreach (JSONNode winScatter in winningScatter)
                {
                    int coinWin = winScatter[nameof(SpecificJsonKey.CoinsWin)].AsInt;

                    int[] scatterSymbols = CommonFunction.ReadStringArrayToInt(winScatter[nameof(SpecificJsonKey.Symbol)]);

                    int numberOfSymbol = winScatter[nameof(SpecificJsonKey.NumberOfSymbol)].AsInt;
                    int _direction = winScatter[nameof(SpecificJsonKey.Direction)].AsInt;

                    // Scatter wins use the shared scatter line id instead of a payline number.
                    int line = StaticVariable.M_SCATTER_WIN_LINE;

                    coinsWin.Add(coinWin);
                    this.line.Add(line);
                    this.numberOfSymbol.Add(numberOfSymbol);

                    totalWinOfAKind = numberOfSymbol > totalWinOfAKind ? numberOfSymbol : totalWinOfAKind;

                    WinningLine item = new WinningLine(line, numberOfSymbol, coinWin, _direction);

                    // More than one scatter symbol gives the combined scatter icon; otherwise the
                    // single symbol is used.
                    item.Symbol = scatterSymbols.Length > 1 ?
                        StaticVariable.M_SPECIAL_ICON_SCATTER_WIN :
                        scatterSymbols[0];

                    JSONArray spinResult = jsonNode[nameof(SpecificJsonKey.SpinResult)].AsArray;

                    // Copies each SpinResult entry's Symbols array into a jagged grid, so the
                    // scatter item can find its positions on the reels.
                    int[][] WinningScatterCoordinates = new int[spinResult.Count][];
                    for (int j = 0; j < spinResult.Count; j++)
                    {
                        JSONArray symbols = spinResult[j]["Symbols"].AsArray;
                        WinningScatterCoordinates[j] = new int[symbols.Count];
                        for (int i = 0; i < symbols.Count; i++)
                        {
                            WinningScatterCoordinates[j][i] = (int)symbols[i];
                        }
                    }
                    item.BuildCoordinatesWith(WinningScatterCoordinates, scatterSymbols);

                    winningLineList.Add(item);
                }
            }
        }
    }
}
