/*
 * Tweens one unit of a special fish toward a target while it shows one of two effect objects. When
 * it touches another unit it stops and asks its parent to animate. On death it shows the payout
 * and sends coins flying. While isEnableEffect is false, Update forces both effects off every
 * frame.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class SpecialFishUnitBehavior : MonoBehaviour
    {
        public SpecialFishBehavior parent;
        public GameObject[] effect;
        public Transform targetTransform;
        public Animator fishAnimation;
        public Text payoutTxt;
        public bool isMoving;
        public GameObject coin;
        public Vector3 coinPos;
        /// <summary>
        /// The first PlayDeathAnimation call sets this, so later calls return at once.
        /// </summary>
        public bool isDeath = false;
        private bool isEnableEffect = true;

    
        void Start() {
            payoutTxt.gameObject.SetActive(false);
        }

        void Update()
        {
            if(!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetParent(SpecialFishBehavior fish) {
            this.parent = fish;
        }

        /// <summary>
        /// Tweens for 2 seconds, requests effect 1 and sets the isMoving flag that OnTriggerEnter2D
        /// checks.
        /// </summary>
        public void Move(GameObject target)
        {
            targetTransform = target.transform;
            isMoving = true;
            LeanTween.move(gameObject, target.transform.position, 2 );
            EnableEffect(1);
            isEnableEffect = true;
            parent.playSfx();
        }

        /// <summary>
        /// Like Move, but then clears isEnableEffect, so Update keeps both effects hidden during
        /// the trip.
        /// </summary>
        public void Move2(GameObject target)
        {
            targetTransform = target.transform;
            isMoving = true;
            LeanTween.move(gameObject, target.transform.position, 2);
            EnableEffect(0);
            isEnableEffect = false;
            parent.playSfx();
        }

        /// <summary>
        /// The position overloads only tween for 1 second. They leave isMoving and the target
        /// untouched and play no sound.
        /// </summary>
        public void Move(Vector3 pos)
        {
            LeanTween.move(gameObject, pos, 1);
        }

        public void Move2(Vector3 pos)
        {
            isEnableEffect = false;
            LeanTween.move(gameObject, pos, 1);
            
        }


        private void OnTriggerEnter2D(Collider2D other) {

            // Reacts only to another SpecialFishUnitBehavior that is not tagged Fish or Wall and
            // not named GameArea. It stops every tween on this object and shows effect[1].
            if(other.tag != "Fish" && other.tag != "Wall" && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null) {
                LeanTween.cancel(gameObject);
                parent.isMoving = false;
                EnableEffect(2);

                // Clearing the flag stops repeated contacts during one trip from calling
                // AnimateFish again.
                if(parent != null && isMoving) {
                    parent.AnimateFish();
                    isMoving = false;
                }

               
            }
        }

        /// <summary>
        /// Index 1 shows only effect[0], index 2 shows only effect[1], and any other value hides
        /// both. The effect array needs at least two entries.
        /// </summary>
        public void EnableEffect(int i) {
            if(!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                return;
            }

            if(i == 1) {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
                return;
            } else if(i == 2) {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
                return;
            } else {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetNumber(int num) {

        }


        public void PlayDeathAnimation(int payOut) {

            if(isDeath) {
                return;
            }

            isDeath = true;
            if(fishAnimation != null) {
                fishAnimation.Play("death");
            }

            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);

            // Coins start 0.1 s apart. Each rises 1 unit in 0.3 s, moves to coinPos in 0.3 s, and
            // is destroyed 1 s after that move starts.
            for(int i = 0; i < 5; i++) {
                GameObject tempCoin = Instantiate(coin);
                tempCoin.transform.localPosition = gameObject.transform.position;
                tempCoin.transform.parent = gameObject.transform;
                float delay = i * 0.1f;

                LeanTween.delayedCall(gameObject, delay, () => {
                    LeanTween.moveY(tempCoin, this.gameObject.transform.position.y + 1, 0.3f).setOnComplete(() => {
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        Destroy(tempCoin, 1);
                    });   
                });
            }

            
        }
    }
}
