/*
 * Plays this room's jackpot win pop-up as a timed chain of LeanTween calls started by AnimateWIn.
 * The background fades to half alpha over 0.5 s. At 1 s the jackpot music and coin particles
 * start, and at 2 s the amount counts up from 0 to totalBonusAmount over the time given by
 * DisplayTime. The collect button appears 6 s after the start, whatever the count's progress. When
 * the count completes, particles and sound stop, and 6 s later the total win text is updated and
 * the pop-up fades out with the finish action.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class JackpotWinningPopUpAnimation_5402 : JackpotWinningPopUpAnimation
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;
            float displayJackpotAnimationTime = DisplayTime(jackpotType);
            SwitchJackpotSpriteAsset(jackpotType);
            LeanTween.alpha(jackpotFadeBG, 0.5f, .5f);
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                audioManager.PlayJackpotWinAnimationBGM();
                backCoinParticle.Play();
                frontCoinParticle.Play();
            });

            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                jackpotAmountTxt.SetActive(true);
                jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
                {
                    // Counts up from zero; for example, 40000 at modifier 0.25 shows 10,000.
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((totalBonusAmount * (double)modifier).ToString("###,###,###,##0"));
                }).setOnComplete(() =>
                {
                    StopBurstParticle();
                    audioManager.StopAudioSourceSFX();
                    ActiveCollectButton(false);
                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        #region mode transition prompt refactor
                        // Without an SM_PlayControllerManager the win goes through
                        // SlotMachineEvent.DoWinning. With one, only its total win text is set to
                        // slotdata.totalWin.
                        if (SM_PlayControllerManager.Instance == null)
                        {
                            //Do the normal update to total win text for any games not use SM_PlayControllerManager for total win update
                            SlotMachineEvent.DoWinning(spinManager.slotdata);
                        }
                        else
                        {
                            //Do the refactored way of update total win (to achieve games with playback total win)
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        }
                        #endregion
                        FadeOutJackpot(onFinishedAction);
                    });
                }).id;
            });

            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
        }
    }
}
