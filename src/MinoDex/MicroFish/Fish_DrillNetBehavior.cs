/*
 * Turns overlaps between this drill net's trigger and creature colliders into batched hit reports
 * for a gun. OnTriggerEnter2D plays each touched creature's hit effect and, when the net belongs
 * to the local player's gun, queues the creature's target id in hitFishList. Update drains that
 * list through the gun view on a 0.1 s timer. The list is the only state the two methods share,
 * and it must be created in Start before any trigger event arrives.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MinoDex.MicroFish
{
	public class Fish_DrillNetBehavior : MonoBehaviour
	{
        public double betAmount;
        public int thisGunType;
        float timer = 0.1f;
        public GunView gv;
        public long bulletId = -1;
        /// <summary>
        /// Target ids gathered since the last report; it stays empty for another player's gun,
        /// since ids are added only under gv.myOwnGun.
        /// </summary>
        List<int> hitFishList;

        void Start()
        {
            hitFishList = new List<int>();
        }

        void Update()
        {
            // The timer is reset after each check, so collected hits are reported every 0.1 s.
            timer -= Time.deltaTime;
            if (timer <= 0.0f)
            {
                // The overshoot is dropped. At 0.016 s per frame the timer reaches 0.004 after six
                // frames and -0.012 on the seventh, then restarts at a full 0.1, so the real
                // spacing rounds up to whole frames.
                timer = 0.1f;
                // With nothing queued no call is made, so quiet periods send no reports.
                if (hitFishList.Count > 0)
                {
                    if (gv.myOwnGun)
                    {
                        gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    }
                    // After clearing, a creature that leaves and re-enters the trigger can be
                    // reported again; one that stays inside is not, since only entry events add
                    // ids.
                    hitFishList.Clear();
                }
            }
        }


        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                // Each of the six lookups below runs independently, so a collider under more than
                // one behaviour type is handled by every one that is found.
                FishBehavior fb = other.GetComponentInParent<FishBehavior>();
                if (fb != null)
                {
                    // Target ids are de-duplicated, so each creature is reported once per batch. For
                    // another player's gun nothing is added, so the effect replays on every entry.
                    if (!hitFishList.Contains(fb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }

                TacoBehavior tb = other.GetComponentInParent<TacoBehavior>();
                if (tb != null)
                {
                    if (!hitFishList.Contains(tb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(tb.fish.targetId);
                        }
                        tb.HitFishEffect();
                    }
                }

                DragonBehavior db = other.GetComponentInParent<DragonBehavior>();
                if (db != null)
                {
                    if (!hitFishList.Contains(db.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(db.fish.targetId);
                        }
                        db.HitFishEffect();
                    }
                }

                CrabBehavior cb = other.GetComponentInParent<CrabBehavior>();
                if (cb != null)
                {
                    if (!hitFishList.Contains(cb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(cb.fish.targetId);
                        }
                        cb.HitFishEffect();
                    }
                }

                BulbFishBehavior bb = other.GetComponentInParent<BulbFishBehavior>();
                if (bb != null)
                {
                    if (!hitFishList.Contains(bb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(bb.fish.targetId);
                        }
                        bb.HitFishEffect();
                    }
                }

                CrocodileBehavior kb = other.GetComponentInParent<CrocodileBehavior>();
                if (kb != null)
                {
                    if (!hitFishList.Contains(kb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(kb.fish.targetId);
                        }
                        kb.HitFishEffect();
                    }
                }
            }
        }

	}
}
