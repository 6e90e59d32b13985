/*
 * Shows a big win popup whose amount counts up from an initial value to the target through a
 * LeanTween value tween. It picks the mega or normal animation and sound, and closes either when
 * that tween completes or when the player presses the button. bigWinFinalValue, set on show, and
 * _bigwinAmountTween, set in ShowTextBigWinAmount, are the state PressBigWinButton depends on, so
 * showing must come first.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room5401CustomBigWin : CustomBigWinV2
    {
        public string BigWinAnimationName;

        public override void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Kept so PressBigWinButton can write the exact final amount after cancelling the
            // count-up tween.
            bigWinFinalValue = targetValue;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            bigWinContent.SetActive(true);

            if (IsMegaWin())
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                PlayMegaWinSound();
            }

            StopParticle();
            BigWinTextAnimation(targetValue, initialValue);

            if (audioManager != null)
            {
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
            }
            // The button appears only after coinCounterDelay plus buttonShowDelay seconds have
            // passed.
            LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
        }

        protected override void BigWinTextAnimation(long targetValue, long initialValue)
        {
            backCoinParticle.Play();
            textBigWinAmount.SetActive(true);

            ShowTextBigWinAmount(targetValue, initialValue);
        }

        protected override float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration;

            if (IsMegaWin())
            {
                duration = megaWinDuration;

                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                PlayMegaWinSound();
            }
            else
            {
                duration = bigWinDuration;

                bigWinContent.GetComponent<Animator>().Play(BigWinAnimationName);
                PlayBigWinSound();
            }

            double showingValue = 0;
            // The tween runs from 0 to 1 over the chosen duration. With targetValue 1000 and
            // initialValue 200, a modifier of 0.5 shows 600. The format string prints 1234567 as
            // "1,234,567" and zero as "0".
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0.0f, 1f, duration)
                .setOnUpdate((float modifier) =>
                {
                    showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    StopParticle();
                    ActiveCollectButton(false);
                    HideBigWinContent();
                }).id;

            return duration;
        }

        protected override void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");
            // Cancelling stops the OnComplete above, so the popup closes through the 1.5 second
            // delayed ImmidiateCloseBigWin rather than HideBigWinContent.
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");

            ActiveCollectButton(false);
            StopParticle();
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }
    }
}
