/*
 * Symbol view for this slot that drives per-icon overlay objects on top of the base sprite
 * animation. The Icon setter swaps raw icon 3 for bonusSpecialSymbol before storing it, which is
 * why the bonus check later tests 31 to 33 rather than 3. AnimateIcon, AnimateBonusIcon and
 * AnimateFreeSpinIcon each switch on a matching overlay through checkAnimation, and
 * StopAnimateIcon turns all seven overlays off. The bonus and scatter paths also play an
 * "-Animate" sprite clip and schedule a delayed call that hides the overlay, restores the static
 * sprite and resets the tint to white.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot3200SymbolManager : SymbolManager
    {

        public GameObject highPay1;
        public GameObject highPay2;
        public GameObject midPay1;
        public GameObject midPay2;
        public GameObject scatter;
        public GameObject wild;
        public GameObject bonus;

        /// <summary>
        /// Value stored in place of incoming icon 3. It is also the sprite-name base used by
        /// AnimateBonusIcon.
        /// </summary>
        public int bonusSpecialSymbol = 31;

        public override int Icon
        {
            get
            {
                return base.Icon;
            }

            set
            {
                // Only exactly 3 is swapped: with the default, setting 3 stores 31, and any other
                // value passes through unchanged.
                if (value == 3)
                    value = bonusSpecialSymbol;

                base.Icon = value;
            }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void AnimateIcon()
        {
            // While a big win is showing, neither the base animation nor any overlay is started.
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            base.AnimateIcon();
            // Icons without a case here, such as scatter and bonus values, get only the base
            // animation; their overlays come from the dedicated methods below.
            switch (Icon)
            {
                case 201:
                    checkAnimation(highPay1);            
                    break;
                case 202:
                    checkAnimation(highPay2);
                    break;
                case 203:
                    checkAnimation(midPay1);
                    break;
                case 204:
                    checkAnimation(midPay2);
                    break;
                case 1:
                    checkAnimation(wild);
                    break;
                default:
                    break;
            }

        }

        void checkAnimation(GameObject obj)
        {
            if(obj == null) { return; }
            // Turning an already active object off and then on again makes its components receive
            // a fresh enable, so a repeated win restarts the effect instead of leaving it
            // mid-play.
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
                obj.SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();

            if(highPay1 != null)
            {
                highPay1.SetActive(false);
            }
            if (highPay2 != null)
            {
                highPay2.SetActive(false);
            }
            if (midPay1 != null)
            {
                midPay1.SetActive(false);
            }
            if (midPay2 != null)
            {
                midPay2.SetActive(false);
            }
            if (scatter != null)
            {
                scatter.SetActive(false);
            }
            if (wild != null)
            {
                wild.SetActive(false);
            }
            if (bonus != null)
            {
                bonus.SetActive(false);
            }

        }

        public override void AnimateBonusIcon()
        {
            // Accepts 31, 32 and 33, but always plays the clip named after bonusSpecialSymbol, for
            // example "31-Animate", so all three show the same animation.
            if (Icon == 33 || Icon == 31 || Icon == 32)
            {
                checkAnimation(bonus);
                string posibleSpriteName = bonusSpecialSymbol.ToString() + "-Animate";
                spriteAnimator.Play(posibleSpriteName);
                transform.localScale = new Vector3(1f, 1f, 1f);

                // After 2.5 seconds the overlay is hidden, the static sprite named by
                // bonusSpecialSymbol returns, and the symbol sprite is tinted white again. The
                // call is bound to this gameObject.
                LeanTween.delayedCall(gameObject, 2.5f, () => {
                    bonus.SetActive(false);
                    spriteAnimator.Play(bonusSpecialSymbol.ToString());
                    GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                });

            }

   

        }

        public override void AnimateFreeSpinIcon()
        {
            if (Icon == 2)
            {
                checkAnimation(scatter);
           
                    string posibleSpriteName = "2-Animate";
                    spriteAnimator.Play(posibleSpriteName);

                    // The scatter overlay stays up for 3.5 seconds before sprite "2" and the white
                    // tint are restored.
                    LeanTween.delayedCall(gameObject, 3.5f, () => {
                        scatter.SetActive(false);
                        spriteAnimator.Play("2");
                        GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;

                    });

              
            }
        }
    }
}
