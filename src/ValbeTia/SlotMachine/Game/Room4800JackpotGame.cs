/*
 * Runs a single-spin jackpot wheel. The result is picked from jackpotHandler before any animation,
 * and the wheel is tweened onto it. When the tween completes, shine is shown, and after
 * progressionUpdateDelayTime the stars animation plays and the win check runs. The spin button is
 * disabled when the spin starts and re-enabled only if that check finds no win. ResetGame returns
 * shine and stars, which the spin path turns on, to their idle state.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4800JackpotGame : WheelOfFortune {
        [Header("4800")]
        public GameObject[] jackpotGameBG;
        public AudioClip spinSound;
        public GameObject stars;
        public GameObject shine;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Whatever value the caller passes is replaced, so the base preparation always
            // receives 1.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void ResetGame()
        {
            // Undo what the previous spin turned on before the base reset runs.
            shine.SetActive(false);
            stars.GetComponent<Animator>().Play("Idle");
            base.ResetGame();
        }

        protected override void ResetProgressionBar()
        {

            foreach(var gameObj in progressionBar.grandProgressObject)
            {
                // Only animators that are active and enabled are sent back to Idle; each jackpot
                // tier below repeats the same test.
                if (gameObj.GetComponent<Animator>().isActiveAndEnabled == true)
                {
                    gameObj.GetComponent<Animator>().Play("Idle");
                }
            }

            foreach (var gameObj in progressionBar.majorProgressObject)
            {
                if (gameObj.GetComponent<Animator>().isActiveAndEnabled == true)
                {
                    gameObj.GetComponent<Animator>().Play("Idle");
                }
            }

            foreach (var gameObj in progressionBar.minorProgressObject)
            {
                if (gameObj.GetComponent<Animator>().isActiveAndEnabled == true)
                {
                    gameObj.GetComponent<Animator>().Play("Idle");
                }
            }

            foreach (var gameObj in progressionBar.miniProgressObject)
            {
                if (gameObj.GetComponent<Animator>().isActiveAndEnabled == true)
                {
                    gameObj.GetComponent<Animator>().Play("Idle");
                }
            }
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);
            SpinButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
            // The outcome is fixed here; the tween only animates the wheel onto it.
            var pickType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            // Five full turns are subtracted from this landing angle. For example, 90 becomes 90 -
            // 1800 = -1710, which rests at the same orientation as 90 after the 7-second ease-out
            // tween.
            int zRotate = TargetAngleSpin(pickType);

            //always spin 5 times
            var tweenDescriptor = LeanTween.rotateZ(Wheel, zRotate - 360 * 5, 7f).setEase(LeanTweenType.easeOutCirc);
            tweenDescriptor.setOnComplete(() =>
            {
                shine.SetActive(true);
                // The pick type is passed on, but this override does not use it.
                UpdateProgressionBar(pickType);
            });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                stars.GetComponent<Animator>().Play("Play");
                
                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // On a win the button stays disabled and the base method handles the win.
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

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            // This room spawns no particle effect.
            return;
        }

        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0.0f;
        }
    }
}
