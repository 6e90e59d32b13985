// Joined from MinoDex.Fish9.NetBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex; betCategory added for this family's Fish_BulletBehavior.
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex {

    public class NetBehavior : MonoBehaviour {

        public double betAmount;
        public int thisGunType=0;
        public GunView gv;
        // Bet tier of the bullet that opened this net (BranoNex Fish_BulletBehavior sets it).
        public int betCategory;

        public bool isSendHit = false;
        public bool isNotHitEffect = false;

        public GameObject selectedFish=null;
        public long bulletId = -1;
        /// <summary>
        /// Lifetime in seconds; hits are collected until it runs out and then sent together.
        /// </summary>
        public float timer = 0.1f;
        List<int> hitFishList = new List<int>();

        private void Start() {
        }

        /// <summary>
        /// After the timer, sends at most one HitUnit with every collected target id and destroys
        /// the net; isSendHit keeps the report from going twice.
        /// </summary>
        private void FixedUpdate() {
            timer -= Time.deltaTime;
            if (timer <= 0) {  
                if (hitFishList.Count > 0 && !isSendHit) {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    isSendHit = true;
                }
                Destroy(this.gameObject);
            }
        }
        
        private void OnTriggerEnter2D(Collider2D other) {
            
            // Only colliders tagged "Fish" count; the same collider is then checked against every
            // target component type below.
            if (other.tag == "Fish") {
                // With gun type 1 only the collider of selectedFish counts; if selectedFish is
                // null the net ignores every hit.
                if(thisGunType == 1) { // For snipe skill
                    if(selectedFish == null) // If fish are killed by other player
                        return;
                    if(selectedFish != other.gameObject)
                        return;
                }
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                // Each target id is taken once per net, so a fish with several colliders is not
                // reported twice.
                if (fish != null && hitFishList.Contains(fish.fish.targetId) == false) {
                    // Only the local player's gun collects ids to report; other guns' nets only
                    // play hit effects. Target id 0 is never collected for a FishBehavior.
                    if (gv.myOwnGun && fish.fish.targetId != 0) {
                        hitFishList.Add(fish.fish.targetId);
                    }
                    // isNotHitEffect suppresses the effect only for FishBehavior targets; the boss
                    // types below always play theirs.
                    if(isNotHitEffect == false )
                        fish.HitFishEffect();
                }
                // Each GetComponentInParent search runs even after an earlier type matched, so one
                // collider can feed several lists.
                TacoBehavior taco = other.GetComponentInParent<TacoBehavior>();
                if (taco != null && hitFishList.Contains(taco.fish.targetId) == false) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(taco.fish.targetId);
                    }
                    taco.HitFishEffect();
                }
                DragonBehavior dragon = other.GetComponentInParent<DragonBehavior>();
                if (dragon != null && hitFishList.Contains(dragon.fish.targetId) == false) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(dragon.fish.targetId);
                    }
                    dragon.HitFishEffect();
                }
                CrabBehavior crab = other.GetComponentInParent<CrabBehavior>();
                if (crab != null && hitFishList.Contains(crab.fish.targetId) == false) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(crab.fish.targetId);
                    }
                    crab.HitFishEffect();
                }
                BulbFishBehavior bulbFish = other.GetComponentInParent<BulbFishBehavior>();
                if (bulbFish != null && hitFishList.Contains(bulbFish.fish.targetId) == false) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(bulbFish.fish.targetId);
                    }
                    bulbFish.HitFishEffect();
                }
                CrocodileBehavior crocodile = other.GetComponentInParent<CrocodileBehavior>();
                if (crocodile != null && hitFishList.Contains(crocodile.fish.targetId) == false) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(crocodile.fish.targetId);
                    }
                    crocodile.HitFishEffect();
                }  
            }
        }
    }

}
