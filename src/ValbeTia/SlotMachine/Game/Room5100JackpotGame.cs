/*
 * Customises the wheel-of-fortune jackpot round for this room, where one click decides the
 * outcome. WheelSpinAnimation gets the result from jackpotHandler, turns the wheel to that
 * result's angle, then shows the shine overlay and calls UpdateProgressionBar.
 * UpdateProgressionBar waits progressionUpdateDelayTime and then calls CheckJackpotWin. The spin
 * button stays disabled from the click until CheckJackpotWin finds no win. ResetGame hides the
 * shine so a new round starts without it.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5100JackpotGame : WheelOfFortune
    {
        [Header("5100")]
        public AudioClip spinSound;
        public GameObject shine;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Overrides whatever count the caller passes, so a single click is enough to decide
            // the round.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            ValbeTia.SlotMachine.HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void ResetGame()
        {
            shine.SetActive(false);
            base.ResetGame();
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);
            // Disabled before the tween starts so that a second click cannot start a second spin.
            // CheckJackpotWin turns it back on.
            this.SpinButton.GetComponent<Button>().interactable = false;
            var newEntryType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            var angleSpin = TargetAngleSpin(newEntryType);
            // Subtracting 5 × 360 = 1800 degrees from the target angle makes the wheel turn five
            // extra times over 7 seconds before it eases into the chosen slot.
            LeanTween.rotateZ(Wheel, angleSpin+(-360*5), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete (() => {
                shine.SetActive(true);
                UpdateProgressionBar(newEntryType);
            });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            // The collected type is ignored. Only the win check runs, after the delay.
            LeanTween.delayedCall(this.gameObject, this.progressionUpdateDelayTime, () => {
                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // The button comes back only when there is no win, so a winning round cannot be spun
            // again.
            if (!this.jackpotHandler.isWin())
            {
                this.SpinButton.GetComponent<Button>().interactable = true;
            }
            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.GetComponent<Animator>().Play("Show");
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            // hide particle
        }

        /// <summary>
        /// Gem and particle effects are suppressed. Returning 0 reports that the gem animation
        /// takes no time.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0;
        }
                
    }
}
