/*
 * Runs the after-spin phase of a slot room whose sub feature marks one cell on reel 2 and animates
 * a fish over the rows that hold icon 8021. After each spin, ResultPresentation finds which of the
 * first three rows contain 8021 and plays the fish animation. It then restores the real symbols
 * and takes the win, big-win or line-animation path. OnBigWinFinish finishes the big-win path
 * later. The methods share rowContainWild, the three row flags and subFeatureType, and
 * ResetSpinStatus clears that state between spins. Room4700SymbolManager adds per-icon frame and
 * clip handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room4700SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// CleanUpGoldFishEffect switches these scene objects off at the start of each fish
        /// animation and on reset. Every entry must be assigned or that loop throws.
        /// </summary>
        [SerializeField] private GameObject[] goldFishEffects;
        /// <summary>
        /// Hidden when free spins start. It may be left null.
        /// </summary>
        public GameObject preFreeSpin;

        private Room4700AudioManager room4700audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        private Room4700FishAnimation fishFeature;

        private bool disableInstantStop;

        public GameObject baseSpinFrame;
        public GameObject freeSpinFrame;

        /// <summary>
        /// Holds three per-row flags in one Vector3: x for row 0, y for row 1 and z for row 2, each
        /// 0 or 1. CheckWildInRow rebuilds it and DetermineRowHaveWild reads it.
        /// </summary>
        [SerializeField] private Vector3 rowContainWild = Vector3.zero;
        private bool isFirstTime = true;

        /// <summary>
        /// DetermineRowHaveWild sets these and they are passed to the fish animation. Only
        /// ResetSpinStatus clears them, so a flag stays true until that reset runs.
        /// </summary>
        [SerializeField] private bool topWild;
        [SerializeField] private bool midWild;
        [SerializeField] private bool btmWild;

        public Canvas[] lotusObjects;

        /// <summary>
        /// Finds the room's audio, fish, play-controller and free-spin controller objects before
        /// base setup. The scene must hold the ones used later, because they are called with no
        /// null check.
        /// </summary>
        protected override void Awake()
        {
            room4700audioManager = FindObjectOfType<Room4700AudioManager>();
            fishFeature = FindObjectOfType<Room4700FishAnimation>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

            base.Awake();
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Stays 0 when subFeatureType is 0, and then no fish animation plays.
            int totalRowHaveWild = 0;
            SpecialEventChecking(spinType);

            // Blocks instant stop for the whole result phase. GetSpinInfo lifts the block when the
            // next spin starts.
            playControllerV5.disableInstantStop = true;
            if (subFeatureType > 0)
            {
                // CheckWildInRow must run first, because DetermineRowHaveWild only reads the flags
                // it writes.
                CheckWildInRow();
                totalRowHaveWild = DetermineRowHaveWild();

                // Waiting on the coroutine keeps the win display from starting until the fish
                // animation and its timing end.
                yield return StartCoroutine(DisplayFishAnimation(totalRowHaveWild));
            }

            // Puts the real symbols back and clears effects before any win is shown.
            ResetFakeSym();

            // With a jackpot type set and a positive jackpot amount, the coroutine ends here and
            // skips every coin, win-line and finish step below.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (spinType == SpinManager.Type.FreeSpin)
            {
                SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
                
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    // inBigWin suppresses the general win sound and ShowAllWins below.
                    // OnBigWinFinish shows the wins when it is called with isShow false.
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5) //full reel
                {
                    // When all five reels count toward the win, the coin counter runs over 2.5
                    // seconds instead of 0.2.
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {                    
                    StartCoroutine(UpdateCoinLoop(0.2f));
                }

                float waitTime = 0f;
                // A positive return plays the five-of-a-kind sound and holds the coroutine for
                // that time plus 0.5 seconds. For example, 1.5 gives a 2.0 second pause.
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
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                // Dimming also runs for big wins, so only winning icons stay bright behind the
                // big-win display.
                DimNotWinningIcon();

                if (isItBigWin)
                {
                    // Stores the win in slotdata first, so it holds this spin's amount when the
                    // event fires and ShowBigWin runs.
                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                
                // Covers a manual base spin with no respin and no auto spin. Free spins, respins
                // and auto spins go to the else branch, which only waits and finishes.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        // Shows the spin button only in NORMAL mode with no free spins pending.
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (!isItBigWin)
                    {
                        // Skips the line animation when free spins or a bonus follow, or when no
                        // line won.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                // Leaves the full win display up for 2 seconds before the lines
                                // cycle.
                                yield return new WaitForSeconds(2f);
                            }

                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // With no winning lines, waits one symbol animation time before finishing.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    // Big wins finish through OnBigWinFinish instead.
                    if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // A spin with no coin win finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// This empty override means the base free-spin sync does nothing in this room.
        /// </summary>
        protected override void SyncFreeSpinInfo()
        {
        }

        /// <summary>
        /// Plays the free-spin trigger sequence. Input goes off and the trigger symbols are
        /// highlighted and animated. After FreeSpinTimeDelay the controls hide, auto spin stops and
        /// a popup opens.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            // Clears the running total so the free-spin round starts from zero.
            slotdata.totalWin = 0;

            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);

            // In NORMAL2 the selection popup opens, the music fades and the mode moves from NORMAL
            // to BONUS. Every other mode plays a transition sound and the standard free-spin
            // popup.
            if (currentMode == SlotMachineCore.GameMode.NORMAL2)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();

                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                room4700audioManager.PlayFreeSpinTransSfx();
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Swaps the base frame for the free-spin frame, hides the toast message by scaling it to
        /// zero and switches the win music, then runs the base. currentSlotMachine must be a
        /// SlotRoom4700LakeOfMysteryPearl and audioMixerManager a WinBgmGameAudioManager, or the
        /// casts throw.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            baseSpinFrame.SetActive(false);
            freeSpinFrame.SetActive(true);
            ((SlotRoom4700LakeOfMysteryPearl)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Reverses EnterFreeSpinMode. It clears the round's win and free type, restores the
        /// frames, the toast scale and the normal win music, and hides the free-spin spin button
        /// before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;

            baseSpinFrame.SetActive(true);
            freeSpinFrame.SetActive(false);

            ((SlotRoom4700LakeOfMysteryPearl)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Goes through one reel's queued results row by row and counts icon 25 into
        /// freespinIconCount, 5 into jackpotIcon and 3 into bonusIconCount. Counts add to what the
        /// caller passed in, and any other id is ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case 25:
                        freespinIconCount += 1;
                        break;
                    case 5:
                        jackpotIcon += 1;
                        break;
                    case 3:
                        bonusIconCount += 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs as reel index stops and decides which symbols to zoom.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int totalFreeSpinIcon = 0,
                totalJackpotIcon = 0,
                totalBonusIcon = 0;

            // Counts reels, not icons, among reels 0 to index-1. Two 5s on one reel add only 1.
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    totalJackpotIcon++;
                }

                if (reelManager[i].IsReelContains(25))
                {
                    totalFreeSpinIcon++;
                }

                if (reelManager[i].IsReelContains(3))
                {
                    totalBonusIcon++;
                }
            }

            // Any 212 on the stopping reel is zoomed at once.
            if (reelManager[index].IsReelContains(212))
            {
                reelManager[index].ZoomSymbolOfType(212);
            }

            if(subFeatureType > 0)
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    ReelManager reelManager = slotReelsObject[2].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(i);

                    // The marked cell is reel 2, row 3 - subFeatureType: subFeatureType 1 gives
                    // row 2 and 3 gives row 0. If that cell holds 8021, the 212 symbols on reel 2
                    // are zoomed, whichever reel just stopped.
                    if(i == 3 - subFeatureType && slotIcon.Icon == 8021)
                    {
                        this.reelManager[2].ZoomSymbolOfType(212);
                    }
                }
            }

            // Adds the stopping reel to the counts. Because of the else-if, a reel holding both 5
            // and 25 counts only toward the jackpot. A zoom happens only when
            // CommonFunction.CheckCanPlaySoundScheme accepts the count with 2 and R5_15, or with 3
            // and R5_12345.
            if (reelManager[index].IsReelContains(5))
            {
                totalJackpotIcon++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotIcon, 2, ReelPattern.R5_15, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                totalFreeSpinIcon++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreeSpinIcon, 3, ReelPattern.R5_12345, false))
                {
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        /// <summary>
        /// Passes currentReelIndex + 1 to CommonFunction.CheckCanDoClimax, first with the jackpot
        /// count, 2 and R5_15, then with the free-spin count, 3 and R5_12345. Either acceptance
        /// returns true, and totalBonusIcon is not read.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R5_15, false))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345, false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only when isShow is false and coins were won. It plays the all-win sound, then
        /// after 0.1 s shows and dims the wins. After symbolAnimationTime it stops icon animation,
        /// enables the free-spin button and plays win lines, unless none won or auto spin is on.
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
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        EnableFreeSpinButton();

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
        /// Input stays disabled for 0.5 s plus the time AnimateFish returns. For example, a return
        /// of 2.0 gives 2.5 s.
        /// </summary>
        protected IEnumerator DisplayFishAnimation(int totalRowHaveWild)
        {
            SlotMachineEvent.DoInputDisabled(true);
            float timeWait = 0f;

            CleanUpGoldFishEffect();
            GoldFishAppearAnimation();
            yield return new WaitForSeconds(0.5f);
            timeWait = fishFeature.AnimateFish(totalRowHaveWild, topWild, midWild, btmWild);
            yield return new WaitForSeconds(timeWait);
            SlotMachineEvent.DoInputDisabled(false);
        }

        /// <summary>
        /// Rebuilds rowContainWild from zero. Any reel with icon 8021 in row 0, 1 or 2 sets x, y or
        /// z to 1, and rows past 2 are ignored. For example, 8021 on reel 1 row 0 and reel 4 row 2
        /// gives (1, 0, 1).
        /// </summary>
        void CheckWildInRow()
        {
            rowContainWild = Vector3.zero;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                    if (slotIcon.Icon == 8021)
                    {
                        if (j == 0)
                        {
                            rowContainWild.x = 1;
                        }
                        else if (j == 1)
                        {
                            rowContainWild.y = 1;
                        }
                        else if (j == 2)
                        {
                            rowContainWild.z = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns rowContainWild into a count of marked rows and raises the matching flags. For (1,
        /// 0, 1) it returns 2 with topWild and btmWild true. It never lowers a flag.
        /// </summary>
        private int DetermineRowHaveWild()
        {
            int n = 0;

            if (rowContainWild.x == 1)
            {
                n++;
                topWild = true;
            }

            if (rowContainWild.y == 1)
            {
                n++;
                midWild = true;
            }

            if (rowContainWild.z == 1)
            {
                n++;
                btmWild = true;
            }

            return n;
        }

        /// <summary>
        /// After 1 s, switches on the WildAppearObject child of each 8021 icon in row rowToAction,
        /// 0.1 s apart. isGoLeft true walks reel indices 4 down to 0, and false walks up from reel
        /// 0. An icon without that child makes Find return null and the call throw.
        /// </summary>
        public IEnumerator PlayWildAppearObject(int rowToAction, bool isGoLeft = true)
        {
            yield return new WaitForSeconds(1f);

            if (!isGoLeft)
            {
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rowToAction);

                    if (slotIcon.Icon == 8021)
                    {
                        slotIcon.transform.Find("WildAppearObject").gameObject.SetActive(true);
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            else
            {
                for (int i = 4; i >= 0; i--)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rowToAction);

                    if (slotIcon.Icon == 8021)
                    {
                        slotIcon.transform.Find("WildAppearObject").gameObject.SetActive(true);
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
        }

        /// <summary>
        /// Lights the GoldFishEffect child only on the marked cell, reel 2 row 3 - subFeatureType,
        /// and only when it holds 212 or 8021. The glow sound plays either way.
        /// </summary>
        void GoldFishAppearAnimation()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                    if (i == 2 && j == 3 - subFeatureType)
                    {
                        if (slotIcon.Icon == 212 || slotIcon.Icon == 8021)
                        {
                            SlotIconManager iconTemp = reelManager.GetSlotIconManagerOnRow(j);
                            iconTemp.transform.Find("GoldFishEffect").gameObject.SetActive(true);
                        }
                    }
                }
            }

            audioMixerManager.PlaySfx(room4700audioManager.wildGlow);
        }

        /// <summary>
        /// Switches off the serialized effects and every icon's WildAppearObject. GoldFishEffect
        /// children on icons are left as they are.
        /// </summary>
        void CleanUpGoldFishEffect()
        {
            for (int i = 0; i < goldFishEffects.Length; i++)
            {
                goldFishEffects[i].SetActive(false);
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                    slotIcon.transform.Find("WildAppearObject").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Undoes SetFake on every icon: the symbol child goes back to full scale and the FakeSym
        /// child to zero.
        /// </summary>
        private void ResetFakeSym()
        {
            CleanUpGoldFishEffect();

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    GameObject FakeSymObject = slotIcon.transform.Find("FakeSym").gameObject;

                    slotIcon.transform.Find("symbol").transform.localScale = Vector3.one;
                    FakeSymObject.transform.localScale = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// On reel col, hides each 8021 symbol by scaling it to zero. Its FakeSym child is shown
        /// instead and plays a clip named after a random id from fakePool.
        /// </summary>
        public void SetFake(int col)
        {
            int[] fakePool = { 201, 202, 203, 204, 101, 102, 103, 104, 105 };
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                ReelManager reelManager = slotReelsObject[col].GetComponent<ReelManager>();
                SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(i);
                GameObject FakeSymObject = slotIcon.transform.Find("FakeSym").gameObject;

                if (slotIcon.Icon == 8021)
                {
                    slotIcon.transform.Find("symbol").transform.localScale = Vector3.zero;
                    FakeSymObject.transform.localScale = Vector3.one;
                    FakeSymObject.GetComponent<tk2dSpriteAnimator>().Play(fakePool[Random.Range(0, fakePool.Length)].ToString());
                }

                // The marked cell on reel 2 is handled after the random clip, so clip "212"
                // replaces it.
                if (col == 2 && i == 3 - subFeatureType)
                {
                    SlotIconManager slotIconTemp = reelManager.GetSlotIconManagerOnRow(i);
                    GameObject FakeSymObjectTemp = slotIconTemp.transform.Find("FakeSym").gameObject;

                    if (slotIconTemp.Icon == 8021)
                    {
                        slotIconTemp.transform.Find("symbol").transform.localScale = Vector3.zero;
                        FakeSymObjectTemp.transform.localScale = Vector3.one;
                        FakeSymObjectTemp.GetComponent<tk2dSpriteAnimator>().Play("212");
                    }
                }
            }
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            // Lifts the instant-stop block that ResultPresentation set, before the base spin
            // request.
            playControllerV5.disableInstantStop = false;
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Clears the rows, flags, fake symbols and effects before the base reset, so the next fish
        /// animation starts with no row marked.
        /// </summary>
        public override void ResetSpinStatus()
        {
            rowContainWild = Vector3.zero;
            ResetFakeSym();
            topWild = midWild = btmWild = false;
            CleanUpGoldFishEffect();
            base.ResetSpinStatus();
        }
    }

    public class Room4700SymbolManager : SymbolManager
    {
        private int colorTween;

        public override void Awake()
        {
            base.Awake();
            // The frame starts hidden when present.
            SYMBOL_FRAME = "WinFrame";

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);

                return;
            }

            // Plays "<Icon>-Animate" once, for example "105-Animate" for icon 105. Later calls
            // only report finish until StopAnimateIcon clears isAnimationPlayed.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(Icon + "-Animate");

                isAnimationPlayed = true;

                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }

            // Ids 101 to 199 also show the win frame.
            if(Icon > 100 && Icon < 200)
            {
                GetFrame().SetActive(true);
            }
        }

        /// <summary>
        /// Clears the played flag so the next AnimateIcon plays again. A machine with custom icon
        /// animation does its own reset. Otherwise the icon returns to its static clip and stops,
        /// and its LeanTweens are cancelled.
        /// </summary>
        public override void StopAnimateIcon()
        {
            isAnimationPlayed = false;

            if (currentSlotMachine  is SlotIconManager.ICustomIconAnimation)
            {
                spriteAnimator.Stop();
                ((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition);
            }
            else
            {
                spriteAnimator.Play(Icon.ToString());

                if (spriteAnimator != null)
                {
                    spriteAnimator.Stop();
                }

                LeanTween.cancel(gameObject);
            }
            
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            // Only icon 2 has a free-spin animation.
            if (Icon == 2)
            {
                spriteAnimator.Play("2-Animate");
            }
        }

        public void PlayFrameAnimation()
        {
            // Turning the frame off and on again makes it go through activation anew, restarting
            // what plays when it is enabled.
            GetFrame().SetActive(false);
            GetFrame().SetActive(true);
        }
    }

    /// <summary>
    /// Adds nothing to SlotMachineP048. The spin manager casts currentSlotMachine to this type to
    /// call ToastMessageObject.
    /// </summary>
    public class SlotRoom4700LakeOfMysteryPearl : SlotMachineP048
    {
    }
}
