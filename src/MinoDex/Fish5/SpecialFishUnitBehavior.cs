/*
 * Drives one fish of a special-fish sequence. It tweens toward a target and shows one of two
 * effect objects. When it touches another unit, it hands control back to its SpecialFishBehavior
 * parent, which spawns the next fish. At the end the parent calls PlayDeathAnimation, which shows
 * the payout and sends five coins to coinPos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5 {
    public class SpecialFishUnitBehavior : MonoBehaviour {
        public SpecialFishBehavior parent;
        public GameObject[] effect;
        public Transform targetTransform;

        public Animator fishAnimation;
        public Text payoutTxt;

        public bool isMoving = false;

        public GameObject coin;

        public Vector3 coinPos;

        public bool isDeath;

        /// <summary>
        /// When this is false, both Update and EnableEffect keep the two effect objects off; the
        /// mode-2 moves use this to hide effects.
        /// </summary>
        private bool isEnableEffect = true;
        // Use this for initialization
        void Start() {
            payoutTxt.gameObject.SetActive(false);
        }

        void Update() {
            if(!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetParent(SpecialFishBehavior fish) {
            parent = fish;
        }

        /// <summary>
        /// The GameObject overloads mark the unit as moving so that its trigger can advance the
        /// parent chain. The Vector3 overloads do not, so SpecialFishBehavior marks a later fish
        /// that it sends to the gun itself.
        /// </summary>
        public void Move(GameObject target) {
            targetTransform = target.transform;
            isMoving = true;
            LeanTween.move(gameObject, target.transform.position,2.0f);
            EnableEffect(1);
            isEnableEffect = true;

            parent.playSfx();
        }

        public void Move2(GameObject target) {
            targetTransform = target.transform;
            isMoving = true;
            LeanTween.move(gameObject, target.transform.position, 2.0f);
            EnableEffect(0);
            isEnableEffect = false;

            parent.playSfx();
        }

        public void Move(Vector3 pos) {
            LeanTween.move(gameObject, pos, 1.0f);
        }

        public void Move2(Vector3 pos) {
            isEnableEffect = false;
            LeanTween.move(gameObject, pos, 1.0f);
        }

        /// <summary>
        /// Only colliders that carry another SpecialFishUnitBehavior count, and only if they are
        /// not tagged Fish or Wall and not named GameArea. The handler stops this unit's tweens
        /// and, if the unit was marked moving, advances the parent chain. Clearing isMoving
        /// afterwards keeps repeated contacts from spawning extra fish.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other) {
            if (other.tag != "Fish" && other.tag != "Wall" && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null) {
                LeanTween.cancel(gameObject);
                parent.isMoving = false;
                EnableEffect(2);
                if (parent != null && isMoving) {
                    parent.AnimateFish();
                    isMoving = false;
                }
            }
        }

        /// <summary>
        /// Code 1 shows effect[0], code 2 shows effect[1], and any other code hides both. The array
        /// needs at least two entries.
        /// </summary>
        public void EnableEffect(int i) {
            if (!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            } else {
                if (i == 1) {
                    effect[0].SetActive(true);
                    effect[1].SetActive(false);
                } else if (i == 2) {
                    effect[0].SetActive(false);
                    effect[1].SetActive(true);
                } else {
                    effect[0].SetActive(false);
                    effect[1].SetActive(false);
                }
            }
            
        }

        public void SetNumber(int num) {
        }

        public void PlayDeathAnimation(int payOut) {
            if(isDeath) {
                return;
            }
            isDeath = true;
            if(fishAnimation != null){
                fishAnimation.Play("death");
            }
            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);

            // Coins start at 0, 0.1, 0.2, 0.3 and 0.4 seconds. Each rises 1 unit above the fish
            // over 0.3 seconds, then flies to coinPos over 0.3 seconds, and is destroyed 1 second
            // after that flight starts.
            for (int i = 0; i < 5; i++) {
                GameObject tempCoin = Instantiate(coin);
                // The new coin has no parent yet, so setting localPosition places it at the fish's
                // world position. Reparenting afterwards keeps that world position.
                tempCoin.transform.localPosition = gameObject.transform.position;
                tempCoin.transform.parent = gameObject.transform;

                float subSec = i * 0.1f;
                LeanTween.delayedCall(gameObject, subSec, () => {
                    LeanTween.moveY(tempCoin, gameObject.transform.position.y + 1.0f, 0.3f).setOnComplete(() => {
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        Destroy(tempCoin, 1.0f);
                    });

                });
            }
        }
    }

}
