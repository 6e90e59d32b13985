// Project class (was missing): the wheel jackpot game: each spin of the wheel lands on a jackpot tier; the server's jackpot is the tier completed.
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Runs a wheel-spin jackpot round on top of JackpotGameManagerV2. Each click of the spin
    /// button asks the jackpot handler for the next tier and tweens the wheel to that tier's angle.
    /// On landing it shows the tier's effect and shine sprite on targetObject, then passes the tier
    /// to the progression bar. The spin button is the only input: it is switched off while the
    /// wheel turns, and back on whenever a game is prepared and in CheckJackpotWin until the
    /// handler reports a win. ResetGame cancels any running wheel tween and returns the wheel to
    /// zero degrees, so every game starts from the same pose.
    /// </summary>
    public class WheelOfFortune : JackpotGameManagerV2
    {
        [Header("Wheel")]
        public GameObject Wheel;
        public GameObject SpinButton;
        public GameObject highlightObject;
        public GameObject targetObject;

        /// <summary>
        /// Wheel angle (degrees about z) that puts each tier under the pointer, by CollectableType.
        /// </summary>
        public int[] collectableAngles = new int[] { 0, 90, 180, 270 };
        public float spinTime = 7f;
        public float gemAppearTime = 0.5f;

        protected override void Awake()
        {
            base.Awake();
            if (SpinButton != null)
            {
                Button button = SpinButton.GetComponent<Button>();
                if (button != null)
                {
                    // The listener is added once here; whether a click has any effect is decided
                    // inside OnClickSpin, and SetSpinButton only toggles interactable.
                    button.onClick.AddListener(OnClickSpin);
                }
            }
        }

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // A newly prepared game always starts with the spin button usable, even if the
            // previous game ended with it disabled.
            SetSpinButton(true);
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            if (Wheel != null)
            {
                // Cancelling first keeps a spin still in flight from later calling OnWheelStopped
                // and turning the wheel off zero again.
                LeanTween.cancel(Wheel);
                Wheel.transform.localEulerAngles = Vector3.zero;
            }
        }

        private void OnClickSpin()
        {
            // Clicks are ignored while the base class blocks input or once the handler already
            // reports a win.
            if (disableClick || jackpotHandler.isWin())
            {
                return;
            }

            clickCounter++;
            if (onClickClickableSfx != null && audioManager != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            WheelSpinAnimation();
        }

        /// <summary>
        /// Turns the wheel five times and stops it on the next tier of the reveal order.
        /// </summary>
        protected virtual void WheelSpinAnimation()
        {
            // Disabled before the tween so a second click cannot start another spin during the
            // spinTime seconds; CheckJackpotWin turns it back on.
            SetSpinButton(false);
            CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();
            int angle = TargetAngleSpin(type);
            // Without a wheel the landing is handled at once, so the round still moves on.
            if (Wheel == null)
            {
                OnWheelStopped(type);
                return;
            }

            // 1800 is five full turns: for a tier at 180 the target is 180 - 1800 = -1620, which
            // points the same way as 180, so the wheel runs five extra turns and slows at the end
            // under easeOutCirc; OnWheelStopped runs only when the tween completes.
            LeanTween.rotateZ(Wheel, angle - 1800, spinTime).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => OnWheelStopped(type));
        }

        private void OnWheelStopped(CollectableType type)
        {
            if (highlightObject != null)
            {
                highlightObject.SetActive(true);
            }

            if (collectableSprite != null)
            {
                PlayParticleEffect(collectableSprite.GetEffect(type), targetObject);
                GemAppearAnimation(targetObject, collectableSprite.GetShineSprite(type), false);
            }

            // The progression bar is updated last, after the landing visuals have started.
            UpdateProgressionBar(type);
        }

        protected int TargetAngleSpin(CollectableType type)
        {
            int index = (int)type;
            // No table, or an index outside it, falls back to 0 degrees instead of throwing.
            if (collectableAngles == null || index < 0 || index >= collectableAngles.Length)
            {
                return 0;
            }

            return collectableAngles[index];
        }

        /// <summary>
        /// Shows the landed tier's gem on the target; returns how long it takes.
        /// </summary>
        protected virtual float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            if (gem == null)
            {
                return 0f;
            }

            Image image = gem.GetComponent<Image>();
            if (image != null && shine != null)
            {
                image.sprite = shine;
            }

            gem.SetActive(true);
            if (skipAnimation)
            {
                return 0f;
            }

            // Starting from zero scale makes the gem pop in, overshooting slightly under
            // easeOutBack; the returned time lets a caller wait for it.
            gem.transform.localScale = Vector3.zero;
            LeanTween.scale(gem, Vector3.one, gemAppearTime).setEase(LeanTweenType.easeOutBack);
            return gemAppearTime;
        }

        protected virtual void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            if (particleObjInstantiate == null || parentGameObject == null)
            {
                return;
            }

            GameObject particle = Instantiate(particleObjInstantiate, parentGameObject.transform);
            particle.transform.localPosition = Vector3.zero;
            // Each effect copy removes itself after 3 seconds, so repeated spins do not pile up
            // instances.
            Destroy(particle, 3f);
        }

        /// <summary>
        /// The spin button comes back until the won tier is complete.
        /// </summary>
        protected override void CheckJackpotWin()
        {
            // The button is re-enabled before the base check runs.
            if (!jackpotHandler.isWin())
            {
                SetSpinButton(true);
            }

            base.CheckJackpotWin();
        }

        private void SetSpinButton(bool interactable)
        {
            if (SpinButton == null)
            {
                return;
            }

            Button button = SpinButton.GetComponent<Button>();
            if (button != null)
            {
                button.interactable = interactable;
            }
        }
    }
}
