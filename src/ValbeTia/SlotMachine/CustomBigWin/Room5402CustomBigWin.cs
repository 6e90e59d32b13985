/*
 * Runs a big or mega win pop-up whose amount counts up from an initial value to the target, over a
 * duration chosen by IsMegaWin. ShowBigWinContent records the final value, opens the content and
 * starts the count through BigWinTextAnimation and ShowTextBigWinAmount. The collect button
 * appears after coinCounterDelay plus buttonShowDelay. Pressing it cancels the count, writes the
 * final amount and closes after 1.5 s; a count that finishes on its own hides the content instead.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room5402CustomBigWin : CustomBigWinV2
    {
        public string BigWinAnimationName;

        public override void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Stored so PressBigWinButton can show the exact amount if the count is cut short.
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
            // The tween id is kept so PressBigWinButton can cancel the count.
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, duration).setOnUpdate((float modifier) =>
            {


                // Linear interpolation: with initialValue 1000, targetValue 5000 and modifier 0.5,
                // the text shows 3,000. The format always keeps at least one digit, so zero shows
                // as 0.
                showingValue = ((double)(targetValue - initialValue) * modifier) + initialValue;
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
            LeanTween.cancel(_bigwinAmountTween);
            // Writes the stored final value, so the player sees the full amount even when the
            // count was stopped partway.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            ActiveCollectButton(false);
            StopParticle();

            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }
    }
}
