/*
 * Room on SlotMachineDragon that listens to SpinManager.OnBonusSpin and animates the bonus-spin
 * object: a horizontal wobble when it appears, and a collapse and hide when it leaves.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 203
    /// </summary>
    public class SlotRoom203FruitCase : SlotMachineDragon
    {
        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// Subscription is paired with the removal in OnDisable so a disabled room stops reacting.
        /// </summary>
        private void OnEnable()
        {
            SpinManager.OnBonusSpin += BonusSpinAnimationHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SpinManager.OnBonusSpin -= BonusSpinAnimationHandler;
        }

        private void BonusSpinAnimationHandler(GameObject obj, bool isAppearing)
        {
            // Resetting scale first means a wobble starts from full size even after an earlier
            // collapse left x at 0.
            obj.transform.localScale = Vector3.one;
            if (isAppearing)
            {
                Vector3 pingPongScaleSize = new Vector3(1.2f, 1, 1);
                // Stretches x to 1.2 and back in 0.2 s steps, ping-ponging three times.
                LeanTween.scale(obj, pingPongScaleSize, 0.2f).setEase(LeanTweenType.easeInOutBounce).setLoopPingPong(3);
            }
            else
            {
                Vector3 collapseSize = new Vector3(0, 1, 1);
                // Squeezes the width to 0, then deactivates the object.
                LeanTween.scale(obj, collapseSize, 0.2f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    obj.SetActive(false);
                });
            }
        }

        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }
    }

}
