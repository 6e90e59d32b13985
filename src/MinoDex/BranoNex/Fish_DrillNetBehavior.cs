/*
 * Collects fish-like targets that overlap the drill's final net and reports them to the gun view
 * under gun type thisGunType. The spawning drill fills in the public fields right after
 * instantiation; Start creates the id list, and Update sends the collected ids in batches. Hit
 * effects play for every player, but ids are recorded only when gv belongs to the local player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        private List<int> hitFishList;
        public long bulletId = -1;
        /// <summary>
        /// Counts down only once. After it passes zero it stays negative, so from then on reporting
        /// is checked every frame.
        /// </summary>
        private float timer = 0.1f;

        private void Start()
        {
            hitFishList = new List<int>();
        }

        private void Update()
        {
            timer -= Time.deltaTime;
            // The report waits 0.1 s so overlaps from the first physics steps are collected; after
            // that any newly collected ids are sent once and the list is emptied.
            if (timer <= 0 && hitFishList.Count > 0 && gv.myOwnGun)
            {
                gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                hitFishList.Clear();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                // hitFishList blocks a repeat only until the next report clears it, and only on
                // the owner's client, where ids are recorded at all.
                if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish.fish.targetId);
                    }
                    // The effect plays even on other players' nets; only recording depends on
                    // myOwnGun.
                    fish.HitFishEffect();
                }

                // Unlike the drill bullet, this net finds every kind through the collider's
                // parents, not only its root.
                var taco = other.GetComponentInParent<TacoBehavior>();
                if (taco != null && !hitFishList.Contains(taco.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(taco.fish.targetId);
                    }
                    taco.HitFishEffect();
                }

                var dragon = other.GetComponentInParent<DragonBehavior>();
                if (dragon != null && !hitFishList.Contains(dragon.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(dragon.fish.targetId);
                    }
                    dragon.HitFishEffect();
                }

                var crab = other.GetComponentInParent<CrabBehavior>();
                if (crab != null && !hitFishList.Contains(crab.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(crab.fish.targetId);
                    }
                    crab.HitFishEffect();
                }
                var bulb = other.GetComponentInParent<BulbFishBehavior>();
                if (bulb != null && !hitFishList.Contains(bulb.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(bulb.fish.targetId);
                    }
                    bulb.HitFishEffect();
                }
                var croco = other.GetComponentInParent<CrocodileBehavior>();
                if (croco != null && !hitFishList.Contains(croco.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(croco.fish.targetId);
                    }
                    croco.HitFishEffect();
                }
            }
        }
    }
}
