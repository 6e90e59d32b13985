/*
 * Runs one slot machine's spin cycle on top of ReelSpinManagerV2 by overriding the steps the base
 * calls to fetch a spin, stop the reels and present results. During free spins, a stopping reel
 * may expand a wild. The haveExpandableWild flag this sets adds a 4-second wait before wins are
 * shown, and ResetSpinStatus clears it together with jackpotType. Results take one of three paths:
 * a jackpot sequence handed to the OnTriggerJackpotEventRoom800 subscriber, a win display with
 * optional big win and win-line animation, or a direct call to OnFinishPlayWinLineAnimation.
 * Visual steps are timed with coroutine waits or LeanTween delayed calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Util;

namespace ValbeTia.SlotMachine
{
    public class JauntySpinManager : ReelSpinManagerV2
    {
        public ExpandableWild expWild;
        private bool haveExpandableWild = false;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;

        /// <summary>
        /// The subscriber receives jackpotType, the jackpot amount and OnFinishPlayWinLineAnimation
        /// as a callback, because the jackpot path in ResultPresentation never calls that finish
        /// method itself.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom800;

        /// <summary>
        /// The expandable wild is initialised ahead of the base setup.
        /// </summary>
        protected override void Awake() { expWild.Init(); base.Awake(); }

        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = .0f)
        {
            // Sound, the win-line coroutine and any running result presentation are stopped before
            // the base fetch, so a new spin does not overlap the previous spin's presentation.
            SoundManager.StopSFX(); reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);
            Debug.Log("jackpot type: " + jackpotType);

            // The jackpot path needs a subscriber, a jackpotType other than the -1 set by
            // ResetSpinStatus, and a positive jackpot amount. If any of these fails, a win still
            // goes down the normal win path.
            if (OnTriggerJackpotEventRoom800 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                if(haveExpandableWild) yield return new WaitForSeconds(4f);//Expandable effect duration = 4 sec

                // Returns the five-of-a-kind animation time, or 0 when there is none, so the next
                // wait takes no time in that case.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins(); DimNotWinningIcon(); SM_AudioManager.Instance.WinLineSfx();
                yield return new WaitForSeconds(waitTime);

                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(totalCoinsWin);

                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);

                    currentSlotMachine.ShowBigWin();
                }

                // Win lines are animated only after a manual spin with no respins and no auto spin
                // left. In every other case the presentation ends at once through
                // OnFinishPlayWinLineAnimation.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == Mode.Normal && slotdata.freeSpinTotalCount == 0)
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                    if (slotdata.winLineCount > 0) yield return new WaitForSeconds(2f);
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else OnFinishPlayWinLineAnimation();
            }
            else OnFinishPlayWinLineAnimation();
        }

        protected override void DimNotWinningIcon()
        {
            // Calls DimNotWinIcon on every icon of every reel and row, looking up the reel's
            // ReelManager again for each row.
            for (int i = 0; i < slotReelsObject.Length; i++)
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager icon = reel.GetSlotIconManagerOnRow(j);

                    icon.DimNotWinIcon();
                }
        }

        /// <summary>
        /// Left empty, so bonus icons get no animation on this machine.
        /// </summary>
        protected override void DoBonusIconAnimation() { }

        /// <summary>
        /// Input is disabled first. After 0.5 s the free-spin sound plays and the symbols animate,
        /// and 4 s later the controls hide, auto spin stops and the free-spin pop-up opens. On
        /// entry from login the symbol highlight is skipped.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            if (currentSlotMachine is SlotMachineFrozen)
                currentAudioCore.RestoreBGMStateAccordingly(true);

            if (!callFromLogin)
                HighLightFreeSpinSymbol();

            yield return new WaitForSeconds(.5f);
            currentAudioCore.FreeSpinWinSfx();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            /************Freespin feature cut-off time!**********/
            yield return new WaitForSeconds(4f);

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Starts two independent timers: the grid is restyled at 1 s and the jackpot event fires
        /// at 5.5 s. A matching icon scales to 1.2 over 0.5 s, holds for 2.5 s, then scales back
        /// over 0.5 s and plays "5-Animate", finishing at 1 + 0.5 + 2.5 + 0.5 = 4.5 s, one second
        /// before the event.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                SoundManager.PlaySFX(SM_AudioManager.Instance.jackpotIconSfx);
                #region Everything else will be dimmed
                for (int i = 0; i < slotReelsObject.Length; i++)
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                        int iconNo = slotIcon.Icon;

                        // Tests whether the icon number's text starts with the text of
                        // CPS_JACKPOT. Icons that fail are greyed to half brightness in the else
                        // branch.
                        bool IsJackpotSymbol = iconNo.ToString().StartsWith(ReelManagerV2.ECps.CPS_JACKPOT.ToString());
                        if (IsJackpotSymbol)
                        {
                            if (slotIcon != null)
                            {
                                Transform transform = slotIcon.transform;
                                Vector3 position = slotIcon.transform.localPosition;
                                transform.localPosition = new Vector3(position.x, slotIcon.transform.localPosition.y, -0.6f);

                            }
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(() => slotIcon.GetSpriteAnimator().Play("5-Animate")).setEase(LeanTweenType.easeOutQuad);

                                });

                            });
                        }
                        else
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                    }
                #endregion
            });

            LeanTween.delayedCall(5.5f, () => OnTriggerJackpotEventRoom800(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation));
        }

        /// <summary>
        /// Every icon is dimmed first, then icons numbered 2 are moved to z -0.6 and set back to
        /// full white, so only those stand out. Reversing the order would leave them dimmed.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                    int iconNo = slotIcon.Icon;

                    bool IsIconScatter = iconNo.Equals(2);

                    slotIcon.DimNotWinIcon();
                    if (IsIconScatter)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                        slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }
                }
        }

        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            // Waits the quick-spin delay before disabling the spin and stop buttons, then waits
            // for the reel stop animation. OnReelStopped is started but not awaited.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            if (spinType == Type.Spin) SM_PlayControllerManager.DisableSpinButton();
            if (remainingFreeSpin >= 0) SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // The wild check runs only in free spins, detected by a non-zero free-spin count or by
            // FreeSpin mode.
            if (slotdata.freeSpinCurrentCount != 0 || currentMode == Mode.FreeSpin)
                if (expWild.IsThisExpandableWildReel(slotReelObject, index))
                {
                    haveExpandableWild = true;
                    expWild.CheckAndExpand(slotReelObject, index);
                }
        }

        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            // -1 means "no jackpot" to ResultPresentation, so a previous spin's jackpot cannot
            // trigger again.
            jackpotType = -1;
            expWild.CancelWildTween();
            base.ResetSpinStatus();
        }

        protected override void CleanFreeSpinCoinWin()
        {
            LeanTween.delayedCall(.5f, () => SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin());
        }

        public override void ResetDisplay()
        {
            LeanTween.delayedCall(.5f, () => base.ResetDisplay());
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Example: two jackpot icons return true only when currentReelIndex is exactly 3. At
            // index 2 the method falls through and returns true only if at least two free-spin
            // icons are counted, which applies from index 1 onward.
            if (totalJackpotIcon >= 2 && currentReelIndex == 3)
                return true;
            else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                return true;
            else
                return false;
        }

        int bigWinRatioCaiShenDao = 10;
        /// <summary>
        /// You will need to win at least 10x total bet to get into Big, Mega, or Epic Win mode.
        /// </summary>
        public override int BigWinRatio()
        {
            return bigWinRatioCaiShenDao;
        }
    }
}
