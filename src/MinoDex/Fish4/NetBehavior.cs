// Joined from MinoDex.Fish5.NetBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish4.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 {
    /// <summary>
    /// Net spawned by a shot: while `timer` runs it records the target ids of the creatures it
    /// touches, then reports them in a single `gv.HitUnit` call and destroys itself.
    /// </summary>
    public class NetBehavior : MonoBehaviour {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        public bool isSendHit;
        public bool isNotHitEffect;
        public GameObject selectedFish;
        /// <summary>
        /// Target ids this net has recorded. The `Contains` checks keep each id to one entry. Ids
        /// are only added when `gv.myOwnGun` is true, so for other players' nets the list stays
        /// empty and the hit effect plays on every trigger entry.
        /// </summary>
        List<int> hitFishList = new List<int>();
        public long bulletId = -1;
        /// <summary>
        /// Lifetime in seconds, counted down in `FixedUpdate`. The default of 0.1 gives the net a
        /// few physics steps to gather overlaps before it reports.
        /// </summary>
        public float timer=0.1f;
        // Start is called before the first frame update
        void Start() {

        }

        void FixedUpdate() {
            timer -= Time.deltaTime;
            if(timer <= 0) {
                // The report goes out at most once, and only if something was recorded. For
                // example, a net that touched three creatures sends one call carrying an array of
                // three ids, its gun type and `bulletId`. `isSendHit` stops any second call.
                if (hitFishList.Count > 0&&!isSendHit) {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    isSendHit = true;
                }
                // The net is destroyed when the timer ends, whether or not anything was hit.
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.tag == "Fish") {
                // Gun type 1 only counts the fish in `selectedFish`. If nothing is selected, every
                // collider is ignored.
                if (thisGunType == 1) {
                    if (selectedFish == null) return;
                    else {
                        if (selectedFish != other.gameObject) return;
                    }
                }
                var fb = other.GetComponentInParent<FishBehavior>();
                if (fb != null&&!hitFishList.Contains(fb.fish.targetId)) {
                    // For this component kind, id 0 is never recorded, although the hit effect
                    // below still plays. The other kinds have no such check.
                    if (gv.myOwnGun&& fb.fish.targetId!=0) {
                        hitFishList.Add(fb.fish.targetId);
                    }
                    if (!isNotHitEffect) {
                        fb.HitFishEffect();
                    }
                }
                // Each creature component is checked on its own, so a collider whose parents carry
                // several of them is handled once per kind. These kinds play their effect whatever
                // `isNotHitEffect` says.
                var tb = other.GetComponentInParent<TacoBehavior>();
                if (tb != null && !hitFishList.Contains(tb.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(tb.fish.targetId);
                    }
                    tb.HitFishEffect();
                }
                var db = other.GetComponentInParent<DragonBehavior>();
                if (db != null && !hitFishList.Contains(db.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(db.fish.targetId);
                    }
                    db.HitFishEffect();
                }
                var cb = other.GetComponentInParent<CrabBehavior>();
                if (cb != null && !hitFishList.Contains(cb.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(cb.fish.targetId);
                    }
                    cb.HitFishEffect();
                }
                var bb = other.GetComponentInParent<BulbFishBehavior>();
                if (bb != null && !hitFishList.Contains(bb.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(bb.fish.targetId);
                    }
                    bb.HitFishEffect();
                }
                var cocb = other.GetComponentInParent<CrocodileBehavior>();
                if (cocb != null && !hitFishList.Contains(cocb.fish.targetId)) {
                    if (gv.myOwnGun) {
                        hitFishList.Add(cocb.fish.targetId);
                    }
                    cocb.HitFishEffect();
                }
            }
        }
    }
}
