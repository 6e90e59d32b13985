/*
 * Moves a fired drill projectile, reports the fish it touches and finally turns it into a net.
 * Init sets the owner, bet, shot id and heading. Each frame, Update first sends any hits that
 * OnTriggerEnter2D collected since the last frame, then runs one of three phases. The projectile
 * flies at full speed until duration runs out, then slows to a stop, then spawns a net and
 * destroys itself. Wall contacts reflect the heading and reset which fish may be hit again, and
 * hits count only during the full-speed phase.
 */
using MinoDex;
using MinoDex.Fish;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {

        /// <summary>
        /// Starting speed in units per second. It also sets the slowdown rate of speed/4 per
        /// second, so the slowdown always lasts about 4 s: 20 drops to 0 in 4 s.
        /// </summary>
        [SerializeField]
        private float speed = 20.0f;
        private GunView gv;
        /// <summary>
        /// Backing value for bulletType; nothing in this class changes it.
        /// </summary>
        private int _bulletType = 3;
        public GameObject netPrefab;

        private bool moving;
        private Vector3 direction;
        /// <summary>
        /// Seconds of full-speed travel; fish hits are accepted only while this is above zero.
        /// </summary>
        private float duration = 6.0f;
        private float currentSpeed;
        private double betAmount;
        public AudioClip[] bounceSfx;
        private int bounceSoundIndex;

        /// <summary>
        /// Target ids hit since the last Update, sent together in one HitUnit call and then
        /// cleared.
        /// </summary>
        private List<int> fishHitList;
        /// <summary>
        /// Target ids hit since the last wall bounce; a target in here is not counted again until a
        /// bounce clears the list.
        /// </summary>
        private List<int> fishAllHitList;

        private long bulletShotId;

        private bool ownBullet;

        public int bulletType
        {
            get { return _bulletType; }
        }

        // Use this for initialization
        void Start() {
            // Start runs before the first Update, so both lists exist when Update first reads
            // them; Init does not touch them.
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            currentSpeed = speed;

            GetComponent<Animator>().Play("start");
        }

        /// <summary>
        /// Stores the gun view, bet, shot id and ownership, starts movement, and turns the sprite
        /// so its up axis points along movingDirection.
        /// </summary>
        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            this.gv = gunView;
            this.direction = movingDirection;
            this.moving = true;
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
            this.betAmount = betAmount;
            this.bulletShotId = bulletId;
            this.ownBullet = ownBullet;
            // Vector2.Angle has no sign (0 to 180), so the sign comes from x. Heading (1,0) gives
            // 90, and x >= 0 makes it -90, which turns up to the right.
            float angle = Vector2.Angle(movingDirection, Vector2.up);

            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
        }

        // Update is called once per frame
        void Update()
        {
                // Only the local player's bullet records ids, so remote bullets never send
                // anything here.
                if (fishHitList.Count > 0 && ownBullet)
                {
                    gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                    fishHitList.Clear();
                }
                if (moving)
                {
                    // Phase 1: full-speed travel while duration is positive.
                    if (duration > 0)
                    {
                        duration -= Time.deltaTime;
                        transform.position += direction * currentSpeed * Time.deltaTime;

                        if (duration < 0)
                        {
                        }
                    }
                    else {
                        // Phase 2: slow down along the same heading, replaying the "timeout"
                        // animation every frame of this phase.
                        if (currentSpeed > 0)
                        {
                            GetComponent<Animator>().Play("timeout");
                            // With speed 20 this removes 5 units/s each second, so currentSpeed
                            // reaches 0 or below after about 4 s.
                            currentSpeed -= Time.deltaTime * (speed / 4);
                            transform.position += direction * currentSpeed * Time.deltaTime;
                        }
                        else
                        {
                            // Phase 3: a 3x-scaled net appears where the bullet stopped. It
                            // carries this shot's id, bet and gun type 4, so its hits are reported
                            // under the same shot.
                            var net = Instantiate(netPrefab);
                            net.transform.localScale = new Vector3(3, 3, 3);

                            net.transform.position = gameObject.transform.position;
                            var nck = net.GetComponentInChildren<Fish_DrillNetBehavior>();
                            nck.gv = this.gv;
                            nck.betAmount = betAmount;
                            nck.thisGunType = 4;
                            nck.bulletId = bulletShotId;
                            // Destroy takes effect at the end of the frame, so SuperWeaponFinish
                            // below still runs, and this branch runs only once.
                            Destroy(gameObject);
                            // The net removes itself after 2 seconds.
                            Destroy(net, 2f);

                        gv.SuperWeaponFinish();
                       }
                    }
                }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // After each bounce, fish already hit on the previous leg can be hit again.
                fishAllHitList.Clear();
                // Walls whose name contains Left or Right flip x; every other wall flips y. For
                // example, heading (0.6, 0.8) on a Left wall becomes (-0.6, 0.8).
                if (other.name.Contains("Left")|| other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    // Snaps the bullet onto the x of the wall's first child and keeps its y, so
                    // the wall needs at least one child.
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);

                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                // Re-aims the sprite along the reflected heading with the same sign rule as Init.
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0)
            {
                // Each of the six target kinds is checked on its own, and an id is skipped if it
                // is in either list. A remote bullet records nothing, so it plays the hit effect
                // every time it enters the collider.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior fish = other.GetComponentInParent<DragonBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior fish = other.GetComponentInParent<TacoBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }               
                
                // These three kinds are looked up from the root of the collider's hierarchy, so
                // they are found only when the component is on that root object.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior fish = other.transform.root.GetComponentInParent<CrabBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior fish = other.transform.root.GetComponentInParent<BulbFishBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior fish = other.transform.root.GetComponentInParent<CrocodileBehavior>();

                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        //hit fish
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }
            }
        }


    }

}
