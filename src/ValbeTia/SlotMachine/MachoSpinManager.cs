/*
 * Runs the spin cycle from reel stop to result presentation. PreparingReelStop locks the buttons
 * and stops the reels, then starts OnReelStopped, which expands the wild columns recorded by
 * OnThisReelStop. OnReelStopped then waits until inSpinning is false and starts
 * ResultPresentation. ResultPresentation either hands off to the room jackpot event through
 * DoJackpotTriggerEvent or shows the wins, big win and coin count. Each path ends in
 * OnFinishPlayWinLineAnimation, directly or as a callback. GetSpinInfo stops a running
 * presentation before the next spin, and ResetSpinStatus clears the wild and jackpot state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class MachoSpinManager : ReelSpinManagerV2
    {
        public ExpandableWild expWild;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;

        /// <summary>
        /// Set when a stopped reel qualifies for an expandable wild; OnReelStopped reads it and
        /// ResetSpinStatus clears it.
        /// </summary>
        [Header("ExpandableWild")]
        private bool haveExpandableWild;
        /// <summary>
        /// Column indexes of expandable wild reels, in stop order; OnReelStopped expands them one
        /// by one.
        /// </summary>
        private List<int> expandableColumnIndexes = new List<int>();

        int bigWinRatioGhostPirate = 10;

        int bonusCoinsWin = 0;

        /// <summary>
        /// Static, so all instances share its subscribers; ResultPresentation takes the jackpot
        /// path only while there is a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1100;

        [SerializeField] protected GameAudioManager gameAudioManager;


        protected override void Awake()
        {
            expWild.Init();
            base.Awake();
        }

        protected override void PlayBGMContinued()
        {
            gameAudioManager.PlayBGMContinued();
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            // A jackpotType of -1 means no jackpot, which is the value ResetSpinStatus sets.
            if (OnTriggerJackpotEventRoom1100 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            } 
            else if (totalCoinsWin > 0)
            {
                // The wait is 0 unless the line manager plays a five-of-a-kind effect.
                var waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                ShowAllWins();
                
                DimNotWinningIcon();

                var winlinePlayTime = 0f;
                if (currentSlotMachine is ICustomAudio)
                {
                    ((ICustomAudio)currentSlotMachine).WinLineSfx(out winlinePlayTime);
                }

                yield return new WaitForSeconds(waitTime);

                // Big win, five of a kind and plain win are exclusive; five of a kind starts the
                // coin loop with 1f instead of 0.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");

                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(1f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0));
                }

                // The win line animation plays only on a manual spin with no respin left and no
                // auto spin, and it calls OnFinishPlayWinLineAnimation when done; every other case
                // calls it at once. This check also runs after a big win.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button comes back only in base mode with no free spins counted.
                    if (currentMode == 0 && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // A zero win skips all display and finishes at once.
                OnFinishPlayWinLineAnimation();
            }

        }

        protected override float InstantReelStopTime()
        {
            return 0;
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // Delayed by 0.5 s; OnReelStopped calls the controller's CleanFreeSpinCoinWin
            // directly, with no delay.
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        /// <summary>
        /// Runs the base display reset after 0.5 s.
        /// </summary>
        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            // Stopping the previous win line coroutine and presentation first keeps an earlier
            // spin's display from running into this one. Coroutines that ResultPresentation
            // started itself, such as UpdateCoinLoop, are separate and keep running.
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Timeline from the call: at 1 s the icons are dimmed, and each matching icon moves to z
        /// -0.6, plays the jackpot sound and grows to 1.2 over 0.5 s. It then plays 5-Animate and
        /// shrinks back 2.5 s later, finishing near 4.5 s. The event fires at 5.5 s, timed from the
        /// call rather than from the first delay.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (var j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reel = slotReelsObject[i].GetComponent<ReelManager>();
                        var slotIcon = reel.GetSlotIconManagerOnRow(j);

                        var Icon = slotIcon.Icon;
                        // The match is on decimal text, so 5, 52 and 501 count but 15 does not.
                        var checkIcon = Icon.ToString().StartsWith("5");
                        if (checkIcon)
                        {
                        
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }

                            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(2.5f, () => {
                                if (slotIcon != null)
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f);
                                }
                                });
                            });
                        }
                    }
                }
            });
           LeanTween.delayedCall(5.5f, () =>
           {
               // Passing OnFinishPlayWinLineAnimation leaves the end of the presentation to the
               // subscriber.
               OnTriggerJackpotEventRoom1100(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
        });
        }

        /// <summary>
        /// This only visits every row of every reel; each icon's HighLightWinAndSpecialSymbol
        /// decides how it is shown.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reel.GetSlotIconManagerOnRow(j);

                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }

        }
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {

            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // The free spin stop button is disabled whenever remainingFreeSpin is 0 or more,
            // whatever the spin type.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // Waits for the reels to finish stopping, then starts OnReelStopped without waiting
            // for it.
            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            if (haveExpandableWild)
            {
                for ( int j = 0 ; j < expandableColumnIndexes.Count ; j++)
                {
                    expWild.CheckAndExpand(slotReelsObject[expandableColumnIndexes[j]], expandableColumnIndexes[j]);
                }

            }

            // In base mode with no jackpot and no auto spin, inSpinning is cleared here; otherwise
            // the loop yields every frame until other code clears it.
            if (jackpotType == -1 && currentMode == 0 && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }
            Debug.Log("Executing on reel stopped!!!!!!!!!!!!!!!!!!!!!");
            DispatchUpdateDisplayEvent();
            // The handle is kept so GetSpinInfo can stop this presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // Runs for each stopped reel; a qualifying reel shows its wild at once and is recorded
            // for expansion after all reels stop.
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                haveExpandableWild = true;
                expWild.ShowExpandWild(index);
                expandableColumnIndexes.Add(index);
            }
        }

        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            // -1 is the no-jackpot value that ResultPresentation and OnReelStopped check.
            jackpotType = -1;
            expWild.CancelWildTween();
            expandableColumnIndexes.Clear();
            base.ResetSpinStatus();
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            // A free spin restored at login skips the dimming.
            if (!callFromLogin)
            {
                DimNotWinningIcon();
            }
            yield return new WaitForSeconds(0.5f);

            if (audioMixerManager != null)
            {
                audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.freeSpinSlotSfx);
            }
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            // After FreeSpinTimeDelay, hides the play controls, stops auto spin and opens the free
            // spin pop-up.
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");

        }

        protected override float FreeSpinTimeDelay()
        {
            // Ends the wait 1 s before gameAudioManager's free spin clip ends, so a 3.2 s clip
            // gives a 2.2 s wait.
            return gameAudioManager.clip.freeSpinSlotSfx.length - 1;
        }

        /// <summary>
        /// Each case needs at least two icons: free spin icons trigger from reel index 1 onward,
        /// while jackpot and bonus icons trigger only at index 1. Two free spin icons at reel 3
        /// return true; two jackpot icons at reel 3 return false.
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
            return bigWinRatioGhostPirate;
        }

    }
}
