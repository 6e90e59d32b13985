/*
 * Customises the shared wheel-of-fortune jackpot game: one spin per round, Idle/Play animations on
 * the background and decoration, and a wheel turned to the angle of the entry the jackpot handler
 * picks. After each spin the progression step plays the room animations and checks for a win,
 * re-enabling the spin button only when there is none.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3901JackpotGame : WheelOfFortune
    {
        [Header("5800")]
        public AudioClip spinSound;

        public GameObject BG;
        public GameObject DecoObject;
        public GameObject shine;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Overrides whatever clickNeeded the caller passes, so every round needs a single
            // spin.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void ResetGame()
        {
            shine.SetActive(false);
            DecoObject.GetComponent<Animator>().Play("Idle");
            BG.GetComponent<Animator>().Play("Idle");
            base.ResetGame();
        }

        /// <summary>
        /// Replaces the base reset entirely: every tier's progress object returns to its Idle
        /// animation, and base.ResetProgressionBar is not called.
        /// </summary>
        protected override void ResetProgressionBar()
        {
            foreach (GameObject grandProgress in progressionBar.grandProgressObject)
            {
                grandProgress.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject majorProgress in progressionBar.majorProgressObject)
            {
                majorProgress.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject minorProgress in progressionBar.minorProgressObject)
            {
                minorProgress.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject miniProgress in progressionBar.miniProgressObject)
            {
                miniProgress.GetComponent<Animator>().Play("Idle");
            }
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);
            SpinButton.GetComponent<UnityEngine.UI.Button>().interactable = false;

            JackpotGameManagerV2.CollectableType collectableEntry =
                (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetedAngle = TargetAngleSpin(collectableEntry);
            // Subtracting 1800 (five full turns) sends the wheel through extra revolutions before
            // it eases onto the target over 7 s. The button stays locked until CheckJackpotWin.
            LeanTween.rotateZ(Wheel, targetedAngle - 1800, 7f)
                .setEase(LeanTweenType.easeOutCirc)
                .setOnComplete(() =>
                {
                    shine.SetActive(true);
                    this.UpdateProgressionBar(collectableEntry);
                });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            // The picked entry isn't used here; after progressionUpdateDelayTime only the room
            // animations play before the win check.
            LeanTween.delayedCall(this.gameObject, progressionUpdateDelayTime, () =>
            {
                DecoObject.GetComponent<Animator>().Play("Play");
                BG.GetComponent<Animator>().Play("Play");
                this.CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // Spinning is re-enabled only when the handler reports no win; the base then handles
            // the result.
            if (!jackpotHandler.isWin())
            {
                SpinButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.GetComponent<Animator>().Play("Show");
        }

        /// <summary>
        /// Left empty, so no particle is spawned here.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
        }

        /// <summary>
        /// Does nothing and reports a zero-length gem animation.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0f;
        }
    }
}
