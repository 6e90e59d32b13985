/*
 * Builds the net a drill bullet leaves behind. OnTriggerEnter2D adds each new target id the net
 * touches to one list and plays its hit effect. Once the short timer has run out, Update sends the
 * list to the gun view under the bullet's shot id and gun type. Only the local player's net
 * records ids, so only it ever reports.
 */
using MinoDex;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish {
    public class Fish_DrillNetBehavior : MonoBehaviour {

        /// <summary>
        /// Seconds before the collected hits may be sent; targets entering in this window are
        /// gathered into the first report.
        /// </summary>
        float timer = .1f;
        public double betAmount;
        public int thisGunType;

        /// <summary>
        /// Stays -1 until the spawning bullet assigns its shot id.
        /// </summary>
        public long bulletId = -1;

        public GunView gv;

        private List<int> hitFishList;
        // Use this for initialization

        void Start() {
            hitFishList = new List<int>();
        }

        // Update is called once per frame
        void Update() {
            timer -= Time.deltaTime;
            // Once the timer has run out the hit list is sent a single time, after which this
            // component stops updating. The list is not cleared and can only grow.
            if (timer <= 0)
            {
            // With nothing recorded yet, the component stays enabled and checks again each frame,
            // so a later first hit is still reported. For a remote gun this condition never holds.
            if (hitFishList.Count > 0 && gv.myOwnGun)
            {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    enabled = false;
            }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // One collider is checked against six behaviour kinds found among its parents, and
            // each target id is recorded at most once.
            if (other.tag == "Fish")
            {
                var fish = other.GetComponentInParent<FishBehavior>();

                if (fish != null && !hitFishList.Contains(fish.fish.targetId)) {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish.fish.targetId);
                    }
                    fish.HitFishEffect();
                    };

                var fish2 = other.GetComponentInParent<TacoBehavior>();

                if (fish2 != null && !hitFishList.Contains(fish2.fish.targetId))
                {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish2.fish.targetId);
                    }
                    fish2.HitFishEffect();
                };
                var fish3 = other.GetComponentInParent<DragonBehavior>();

                if (fish3 != null && !hitFishList.Contains(fish3.fish.targetId))
                {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish3.fish.targetId);
                    }
                    fish3.HitFishEffect();
                };
                var fish4 = other.GetComponentInParent<CrabBehavior>();

                if (fish4 != null && !hitFishList.Contains(fish4.fish.targetId))
                {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish4.fish.targetId);
                    }
                    fish4.HitFishEffect();
                };
                var fish5 = other.GetComponentInParent<BulbFishBehavior>();

                if (fish5 != null && !hitFishList.Contains(fish5.fish.targetId))
                {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish5.fish.targetId);
                    }
                    fish5.HitFishEffect();
                };
                var fish6 = other.GetComponentInParent<CrocodileBehavior>();

                if (fish6 != null && !hitFishList.Contains(fish6.fish.targetId))
                {
                    //hit fish
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish6.fish.targetId);
                    }
                    fish6.HitFishEffect();
                };
            }
        }
    }
}
