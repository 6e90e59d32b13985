/*
 * Collects the fish a drill net overlaps and, for the local player's gun, reports them to the gun
 * view in one HitUnit call once a 0.1 s window has passed. Each fish kind on the colliding
 * object's parents is handled separately and gets its hit effect. Ids are recorded only when
 * gv.myOwnGun is true. The spawner sets gv, betAmount, thisGunType and bulletId right after
 * instantiation, before Start and the first Update run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        private List<int> hitFishList;
        public long bulletId = -1;
        /// <summary>
        /// The collection window, counted down in Update.
        /// </summary>
        private float timer = 0.1f;

        void Start()
        {
            hitFishList = new List<int>();
        }

        void Update()
        {
            timer -= Time.deltaTime;
            // Once the 0.1 s window is over, the gathered hits are reported once and the net stops
            // updating.
            if (timer <= 0 && hitFishList.Count > 0) {
                // For another player's gun the list stays empty. The condition above then never
                // holds, and the net keeps updating until it is destroyed.
                if (gv.myOwnGun) {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                }
                enabled = false;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish") {
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                // Because ids are recorded only for an own gun, the duplicate check only takes
                // effect then. Otherwise every trigger entry replays the effect.
                if (fish != null && !hitFishList.Contains(fish.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(fish.fish.targetId);
                    }
                    fish.HitFishEffect();
                }

                TacoBehavior tacoBehavior = other.GetComponentInParent<TacoBehavior>();
                if (tacoBehavior != null && !hitFishList.Contains(tacoBehavior.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(tacoBehavior.fish.targetId);
                    }
                    tacoBehavior.HitFishEffect();
                }

                DragonBehavior dragonBehavior = other.GetComponentInParent<DragonBehavior>();
                if (dragonBehavior != null && !hitFishList.Contains(dragonBehavior.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(dragonBehavior.fish.targetId);
                    }
                    dragonBehavior.HitFishEffect();
                }

                CrabBehavior crabBehavior = other.GetComponentInParent<CrabBehavior>();
                if (crabBehavior != null && !hitFishList.Contains(crabBehavior.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(crabBehavior.fish.targetId);
                    }
                    crabBehavior.HitFishEffect();
                }

                BulbFishBehavior bulbFishBehavior = other.GetComponentInParent<BulbFishBehavior>();
                if (bulbFishBehavior != null && !hitFishList.Contains(bulbFishBehavior.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(bulbFishBehavior.fish.targetId);
                    }
                    bulbFishBehavior.HitFishEffect();
                }

                CrocodileBehavior crocodileBehavior = other.GetComponentInParent<CrocodileBehavior>();
                if (crocodileBehavior != null && !hitFishList.Contains(crocodileBehavior.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(crocodileBehavior.fish.targetId);
                    }
                    crocodileBehavior.HitFishEffect();
                }
            }
        }
    }
}
