/*
 * Moves one unit toward a target while a laser image is stretched from it to that target each
 * frame, and reports contact to a SpecialFishBehavior parent. Move or Move2 sets the target and
 * isMoving; Update derives laser and label visibility from isMoving and isEnableEffect. Touching
 * another unit of this type stops the tween and calls the parent's AnimateFish. PlayDeathAnimation
 * shows the payout and sends five coins to coinPos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class SpecialFishUnitBehavior : MonoBehaviour
    {
        public SpecialFishBehavior parent;
        /// <summary>
        /// Needs at least two entries: effect[0] is shown by Move, effect[1] on contact.
        /// </summary>
        public GameObject[] effect;
        public RectTransform laserEffect;

        public Transform targetTransform;

        public Text numberTxt;
        public Animator fishAnimation;

        public Text payoutTxt;

        public bool isMoving;

        public GameObject coin;
        /// <summary>
        /// World position that the coins from PlayDeathAnimation fly to.
        /// </summary>
        public Vector3 coinPos;
        public bool isDeath;

        /// <summary>
        /// When false, Update hides the laser, the label and both effects every frame, and
        /// EnableEffect turns everything off whatever index it gets.
        /// </summary>
        private bool isEnableEffect = true;

        private void Start()
        {
            payoutTxt.gameObject.SetActive(false);
        }


        private void Update()
        {
            if (isMoving)
            {
                if (isEnableEffect)
                {
                    if (numberTxt != null)
                    {
                        numberTxt.transform.parent.gameObject.SetActive(true);
                    }

                    laserEffect.gameObject.SetActive(true);

                    // Points the laser's local up axis at the target: Atan2 gives the angle from
                    // the x axis, minus 90 degrees. Height is distance / y scale × 70, so distance
                    // 2 at scale 1 gives 140.
                    Vector2 targetpos = targetTransform.position - laserEffect.transform.position;
                    laserEffect.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(targetpos.y, targetpos.x) * Mathf.Rad2Deg - 90);
                    laserEffect.sizeDelta = new Vector2(laserEffect.sizeDelta.x, targetpos.magnitude / laserEffect.transform.localScale.y * 70);

                }
                else
                {
                    if (numberTxt != null)
                    {
                        numberTxt.transform.parent.gameObject.SetActive(false);
                    }

                    laserEffect.gameObject.SetActive(false);
                }

            }
            else
            {
                if (numberTxt != null)
                    numberTxt.transform.parent.gameObject.SetActive(false);

                if (laserEffect != null)
                    laserEffect.gameObject.SetActive(false);
            }

            if (!isEnableEffect)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }

        }

        public void SetParent(SpecialFishBehavior fish)
        {
            parent = fish;
        }

        /// <summary>
        /// Two-second tween with the laser and effect[0]; SetParent must come first, because this
        /// calls parent.playSfx.
        /// </summary>
        public void Move(GameObject target)
        {
            targetTransform = target.transform;
            isMoving = true;

            LeanTween.move(gameObject, target.transform.position, 2f);

            EnableEffect(1);

            isEnableEffect = true;

            parent.playSfx();
        }

        /// <summary>
        /// Same flight as Move, but effects are switched off, so Update hides the laser while
        /// isMoving stays true.
        /// </summary>
        public void Move2(GameObject target)
        {
            targetTransform = target.transform;
            isMoving = true;

            LeanTween.move(gameObject, target.transform.position, 2f);

            EnableEffect(0);

            isEnableEffect = false;

            parent.playSfx();
        }

        public void Move(Vector3 pos)
        {
            LeanTween.move(gameObject, pos, 1f);
        }

        public void Move2(Vector3 pos)
        {
            isEnableEffect = false;
            LeanTween.move(gameObject, pos, 1f);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only another unit of this type counts; objects tagged Fish or Wall, or named
            // GameArea, are ignored.
            if (other.tag != "Fish" && other.tag != "Wall" &&
                other.gameObject.name != "GameArea" &&
                other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null)
            {
                LeanTween.cancel(gameObject);
                parent.isMoving = false;

                EnableEffect(2);

                if (parent != null)
                {
                    // Clearing isMoving makes AnimateFish run once per move even if more triggers
                    // follow.
                    if (isMoving)
                    {
                        parent.AnimateFish();
                        isMoving = false;
                    }
                }

            }
        }

        public void EnableEffect(int i)
        {
            if (!isEnableEffect)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                return;
            }

            if (i == 1)
            {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
            }
            else if (i == 2)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
            }
            else
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetNumber(int num)
        {
            numberTxt.text = num.ToString();
        }

        /// <summary>
        /// isDeath makes repeat calls return at once, so payout and coins appear a single time.
        /// </summary>
        public void PlayDeathAnimation(int payOut)
        {
            if (isDeath)
                return;

            isDeath = true;

            if (fishAnimation != null)
            {
                fishAnimation.Play("death");
            }

            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);

            // Coin i starts after i × 0.1 s (0 to 0.4 s), rises 1 unit over 0.3 s, flies to
            // coinPos over 0.3 s and is destroyed 1 s after the rise ends.
            for(int i = 0; i < 5; i++)
            {
                var tempCoin = Instantiate(coin);
                // The coin has no parent yet, so localPosition is world space; assigning the
                // parent afterwards keeps that world position.
                tempCoin.transform.localPosition = this.gameObject.transform.position;
                tempCoin.transform.parent = this.gameObject.transform;

                var delay = i * 0.1f;

                LeanTween.delayedCall(this.gameObject, delay, ()=>{
                    LeanTween.moveY(tempCoin, this.gameObject.transform.position.y + 1f, 0.3f).setOnComplete(()=>{
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        Destroy(tempCoin, 1f);
                    });
                });
            }
        }
    }
}
