/*
 * Drives one fish in the special-fish chain. It tweens toward a target while a laser sprite is
 * rotated and stretched to follow it. When it touches another fish unit, it reports back to its
 * SpecialFishBehavior so the next fish spawns. On death it shows its payout and flies coins to a
 * set position. SetParent must be called before Move, and coin and coinPos must be set before
 * PlayDeathAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class SpecialFishUnitBehavior : MonoBehaviour
    {
        public SpecialFishBehavior parent;

        public GameObject[] effect;

        public RectTransform laserEffect;

        public Transform targetTransform;

        public Text numberTxt;

        public Animator fishAnimation;

        public Text payoutTxt;

        // Start is called before the first frame update
        void Start()
        {
            payoutTxt.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // The laser is aimed and sized every frame because both this fish and its target may
            // be moving.
            if (isMoving)
            {
                if (numberTxt != null)
                    numberTxt.transform.parent.gameObject.SetActive(true);

                laserEffect.gameObject.SetActive(true);

                Vector2 diff = (targetTransform.position - laserEffect.transform.position);

                // Subtracting 90 degrees turns the rect's up axis, not its right axis, toward the
                // target.
                laserEffect.transform.eulerAngles = new Vector3(0f, 0f, (Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg) - 90f);

                // Height is the distance divided by the vertical scale, times 70; a distance of 2
                // at scale 1 gives a height of 140.
                laserEffect.sizeDelta = new Vector2(laserEffect.sizeDelta.x, diff.magnitude / laserEffect.transform.localScale.y * 70);



            }
            else
            {
                if (numberTxt != null)
                    numberTxt.transform.parent.gameObject.SetActive(false);

                if (laserEffect != null)
                    laserEffect.gameObject.SetActive(false);
            }

        }

        public void SetParent(SpecialFishBehavior fish)
        {
            parent = fish;
        }

        public bool isMoving;

        public GameObject coin;

        public Vector3 coinPos;

        public void Move(GameObject target)
        {
            // The target's position is read once, so the 2 second tween heads to where it was at
            // call time, while the laser keeps tracking it.
            targetTransform = target.transform;

            isMoving = true;

            LeanTween.move(gameObject, target.transform.position, 2f);

            EnableEffect(1);

            parent.playSfx();
        }

        /// <summary>
        /// Unlike the other overload this leaves isMoving false, so Update shows no laser or number
        /// during this move.
        /// </summary>
        public void Move(Vector3 pos)
        {
            Debug.LogWarning(pos);
            LeanTween.move(gameObject, pos, 1f);
        }

        public bool isDeath;

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only touches with another fish unit count, and objects tagged Fish or Wall or named
            // GameArea are excluded.
            if ((other.tag != "Fish") && (other.tag != "Wall") && (other.gameObject.name != "GameArea") && (other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null))
            {
                LeanTween.cancel(gameObject);

                EnableEffect(2);

                if (parent != null)
                {
                    // isMoving allows one handoff per fish; parent.isMoving is cleared first
                    // because AnimateFish returns at once while it is true.
                    if (isMoving == true)
                    {
                        parent.isMoving = false;
                        parent.AnimateFish();

                        isMoving = false;
                    }
                }
            }
        }

        /// <summary>
        /// 1 shows the first effect and any other value the second; effect needs at least two
        /// entries.
        /// </summary>
        public void EnableEffect(int i)
        {
            if (i == 1)
            {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
            }
            else
            {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
            }
        }

        public void SetNumber(int num)
        {
            numberTxt.text = num.ToString();
        }

        public void PlayDeathAnimation(int payOut)
        {
            if (isDeath)
                return;

            isDeath = true;

            if (fishAnimation != null)
                fishAnimation.Play("death");

            payoutTxt.text = payOut.ToString();

            payoutTxt.gameObject.SetActive(true);

            // Five coins start 0.1 seconds apart, and each rises 1 unit over 0.3 seconds, flies to
            // coinPos over 0.3 seconds and is destroyed 1 second after its rise ends.
            for (int i = 0; i < 5; i++)
            {
                GameObject tempCoin = Instantiate(coin);
                // The coin has no parent yet, so its local position is its world position; it is
                // parented to the fish afterward.
                tempCoin.transform.localPosition = gameObject.transform.position;
                tempCoin.transform.parent = gameObject.transform;

                LeanTween.delayedCall(gameObject, i * 0.1f, () => {

                    LeanTween.moveY(tempCoin, this.gameObject.transform.position.y + 1f, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.move(tempCoin, coinPos, 0.3f);

                        Destroy(tempCoin, 1f);
                    });
                });
            }
        }
    }

}
