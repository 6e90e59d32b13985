/*
 * Serves as the net left behind when a drill stops. It collects the ids of fish whose colliders
 * enter it and, for the local player's gun, reports them to the GunView in batches.
 * Fish_DrillBulletBehavior sets its public fields right after instantiating it and destroys it two
 * seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;

        /// <summary>
        /// Delay in seconds before the first report: contacts made in the first 0.1 seconds are
        /// gathered and sent together.
        /// </summary>
        float timer = 0.1f;

        /// <summary>
        /// Passed to HitUnit as the gun type; the drill sets it to 4.
        /// </summary>
        public int thisGunType;
        public GunView gv;

        /// <summary>
        /// Stays -1 unless the creator assigns a shot id.
        /// </summary>
        public long bulletId = -1;

        List<int> hitFishList;
        /// <summary>
        /// Number of ids already sent; entries from this index onward have not been reported yet.
        /// </summary>
        int reportedCount = 0;

        private void Start()
        {
            hitFishList = new List<int>();
        }
        private void Update()
        {
            timer -= Time.deltaTime;

            // The list is never cleared once the timer runs out; only ids added since the last
            // report are sent. Repeated touches are still filtered by the
            // Contains checks.
            if (timer <= 0 && hitFishList.Count > reportedCount && gv.myOwnGun)
            {
                // Sends only the unsent tail. For example, with five ids and reportedCount at 3,
                // the ids at positions 3 and 4 go out and reportedCount becomes 5. Nothing is sent
                // for another player's gun.
                gv.HitUnit(1, thisGunType, hitFishList.GetRange(reportedCount, hitFishList.Count - reportedCount).ToArray(), bulletId);
                reportedCount = hitFishList.Count;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                if (fish != null)
                {
                    // Ids are recorded only for the local player's gun, so for other guns the
                    // Contains check never matches and the hit effect plays on every new contact.
                    if (!hitFishList.Contains(fish.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }
                        
                        fish.HitFishEffect();
                    }
                }


                // Each of the six lookups runs whether or not an earlier one matched, and all of
                // them search upward from the collider.
                TacoBehavior fishTaco = other.GetComponentInParent<TacoBehavior>();
                if (fishTaco != null)
                {
                    if (!hitFishList.Contains(fishTaco.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(fishTaco.fish.targetId);
                        }
                        
                        fishTaco.HitFishEffect();
                    }
                }


                DragonBehavior fishDragon = other.GetComponentInParent<DragonBehavior>();
                if (fishDragon != null)
                {
                    if (!hitFishList.Contains(fishDragon.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(fishDragon.fish.targetId);
                        }
                        
                        fishDragon.HitFishEffect();
                    }
                }
                

                CrabBehavior crab = other.GetComponentInParent<CrabBehavior>();

                if(crab != null)
                {
                    if (!hitFishList.Contains(crab.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(crab.fish.targetId);
                        }
                        
                        crab.HitFishEffect();
                    }
                }


                BulbFishBehavior bulb = other.GetComponentInParent<BulbFishBehavior>();

                if(bulb != null)
                {
                    if (!hitFishList.Contains(bulb.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(bulb.fish.targetId);
                        }
                        
                        bulb.HitFishEffect();
                    }
                }


                CrocodileBehavior croc = other.GetComponentInParent<CrocodileBehavior>();

                if(croc != null)
                {
                    if (!hitFishList.Contains(croc.fish.targetId))
                    {
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(croc.fish.targetId);
                        }
                        
                        croc.HitFishEffect();
                    }
                }
            }
        }
    }
}
