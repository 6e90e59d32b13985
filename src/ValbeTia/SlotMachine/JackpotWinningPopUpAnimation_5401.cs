/*
 * Runs this room's jackpot win pop-up as a timeline of LeanTween delayed calls. The background
 * fades at once, music and coin particles start at 1 s, the win amount counts up from 2 s, and the
 * win button appears at 6 s. When the count-up ends, the effects stop, and 6 s later the win is
 * reported and the pop-up fades out with the caller's completion action.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class JackpotWinningPopUpAnimation_5401 : JackpotWinningPopUpAnimation
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;
            var displayJackpotAnimationTime = DisplayTime(jackpotType);

            SwitchJackpotSpriteAsset(jackpotType);
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

            // Start the win music and coin particles
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                audioManager.PlayJackpotWinAnimationBGM();

                backCoinParticle.Play();
                frontCoinParticle.Play();
            });
            // Play number effect
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);

                jackpotAmountTxt.SetActive(true);
                // The tween value goes from 0 to 1 over DisplayTime and scales the amount: at 0.5
                // with 1,000,000 the text reads 500,000, and the format adds thousands separators
                // with at least one digit.
                jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
                    .setOnUpdate((modifier) =>
                    {
                        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text =
                            ((double) modifier * totalBonusAmount).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        StopBurstParticle();
                        audioManager.StopAudioSourceSFX();
                        ActiveCollectButton(false);

                        Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");

                        LeanTween.delayedCall(gameObject, 6f, () =>
                        {
                            // Without a SM_PlayControllerManager instance the win goes through
                            // SlotMachineEvent.DoWinning; otherwise only the total win text is
                            // updated.
                            if (SM_PlayControllerManager.Instance == null)
                                SlotMachineEvent.DoWinning(spinManager.slotdata);
                            else
                                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });
                    }).id;
            });

            // Timed from the call itself rather than from the count-up, so the button appears at 6
            // s whatever DisplayTime is.
            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
        }
    }
}
