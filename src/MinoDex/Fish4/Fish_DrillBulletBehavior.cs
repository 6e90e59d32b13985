// Joined from MinoDex.Fish5.Fish_DrillBulletBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish4.
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    /// <summary>
    /// A drill shot that flies in a straight line, reflects off Wall triggers and collects the
    /// target ids of fish it passes through. When its run ends it slows to a stop, drops a net and
    /// tells the GunView that the super weapon has finished.
    /// </summary>
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        private GunView gv;

        /// <summary>
        /// Units per second during the run. It also sets the slowdown rate.
        /// </summary>
        [SerializeField]
        private float speed = 20f;

        public GameObject netPrefab;

        public AudioClip[] bounceSfx;
        /// <summary>
        /// Stays false until Init, so the drill does not move before then.
        /// </summary>
        private bool moving;
        private Vector3 direction;
        private float currentSpeed;
        private double betAmount;

        private int bounceSoundIndex;

        private int _bulletType = 3;

        /// <summary>
        /// Ids hit since the last frame, which Update sends in one batch.
        /// </summary>
        private List<int> fishHitList;
        /// <summary>
        /// Every id hit since the last wall bounce. It blocks repeat hits on the same fish until
        /// the drill bounces.
        /// </summary>
        private List<int> fishAllHitList;

        public int bulletType => _bulletType;

        /// <summary>
        /// Seconds of full-speed flight. Fish are registered only while this is above zero.
        /// </summary>
        private float duration = 6f;

        private long bulletShotId;

        private bool ownBullet = false;

        /// <summary>
        /// The hit lists exist only from Start on. Trigger contacts before then fail the null
        /// checks in OnTriggerEnter2D and are ignored.
        /// </summary>
        private void Start()
        {
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            currentSpeed = speed;

            GetComponent<Animator>().Play("start");
        }

        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;

            direction = movingDirection;

            moving = true;

            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);

            this.betAmount = betAmount;
            bulletShotId = bulletId;

            this.ownBullet = ownBullet;

            // Vector2.Angle is unsigned, so the sign comes from x. For direction (1, 1), the angle
            // is 45 and x is not negative, giving a z rotation of -45, which tilts the drill's up
            // axis to the right.
            float angle = Vector2.Angle(movingDirection, Vector2.up);

            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
        }

        private void Update()
        {
            // Only the owner reports hits. All ids collected since the last frame go to the
            // GunView in one HitUnit call, and then the batch is emptied.
            if(fishHitList.Count > 0 && ownBullet)
            {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }


            if (moving)
            {
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    // Speed drops by a quarter of speed each second. With speed 20, it falls by 5
                    // per second and reaches zero about 4 seconds after the full-speed phase. The
                    // timeout animation is requested every frame meanwhile.
                    if (currentSpeed > 0)
                    {
                        GetComponent<Animator>().Play("timeout");
                        currentSpeed -= Time.deltaTime * speed * 0.25f;
                        transform.position += direction * currentSpeed * Time.deltaTime;
                    }
                    else
                    {
                        // Once stopped, the drill spawns a net at its own position at triple scale
                        // and passes it the GunView, bet, bullet id and gun type 4.
                        GameObject net = Instantiate(netPrefab);
                        net.transform.localScale = new Vector3(3, 3, 3);
                        net.transform.position = gameObject.transform.position;

                        Fish_DrillNetBehavior behavior = net.GetComponentInChildren<Fish_DrillNetBehavior>();
                        behavior.gv = gv;
                        behavior.betAmount = this.betAmount;
                        behavior.thisGunType = 4;
                        behavior.bulletId = bulletShotId;

                        // Destroy takes effect at the end of the frame, so the calls after it in
                        // this block still run.
                        Destroy(gameObject);
                        Destroy(net, 2);

                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // Clearing this list lets the drill hit fish it has already passed, once it has
                // bounced.
                fishAllHitList.Clear();

                // Walls are told apart by name. A name containing Left or Right reverses x; any
                // other wall reverses y.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z); 
                    // Snaps the drill to the x of the wall's first child, so each wall needs at
                    // least one child, or GetChild throws.
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z); 
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }

                // Re-aims the drill along the new direction, using the same angle rule as Init.
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);

                if(bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish")
            {
                // Fish count only during the full-speed phase, not while the drill slows down.
                if (duration > 0)
                {
                    // Each target kind is checked on its own. The first three kinds are searched
                    // from the hit collider up through its parents.
                    if (other.GetComponentInParent<FishBehavior>() != null)
                    {
                        FishBehavior fish = other.GetComponentInParent<FishBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            // A fish counts once per leg between bounces and must be in neither
                            // list. Only the owner records ids, so on another player's drill the
                            // hit effect plays on every trigger entry.
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
                                {
                                    fishHitList.Add(fish.fish.targetId); 
                                    fishAllHitList.Add(fish.fish.targetId); 
                                }

                                fish.HitFishEffect();
                            }
                        }
                    }

                    if (other.GetComponentInParent<DragonBehavior>() != null)
                    {
                        DragonBehavior fish = other.GetComponentInParent<DragonBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
                                {
                                    fishHitList.Add(fish.fish.targetId); 
                                    fishAllHitList.Add(fish.fish.targetId); 
                                }

                                fish.HitFishEffect();
                            }
                        }
                    }

                    if (other.GetComponentInParent<TacoBehavior>() != null)
                    {
                        TacoBehavior fish = other.GetComponentInParent<TacoBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
                                {
                                    fishHitList.Add(fish.fish.targetId); 
                                    fishAllHitList.Add(fish.fish.targetId); 
                                }

                                fish.HitFishEffect();
                            }
                        }
                    }

                    // A root transform has no parent, so this finds a CrabBehavior only on the
                    // root object itself. The bulb fish and crocodile checks below work the same
                    // way.
                    if(other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                    {
                        CrabBehavior fish = other.transform.root.GetComponentInParent<CrabBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
                                {
                                    fishHitList.Add(fish.fish.targetId); 
                                    fishAllHitList.Add(fish.fish.targetId); 
                                }
                                fish.HitFishEffect();
                            }
                        }
                    }

                    if(other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                    {
                        BulbFishBehavior fish = other.transform.root.GetComponentInParent<BulbFishBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
                                {
                                    fishHitList.Add(fish.fish.targetId); 
                                    fishAllHitList.Add(fish.fish.targetId); 
                                }

                                fish.HitFishEffect();
                            }
                        }
                    }

                    if(other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                    {
                        CrocodileBehavior fish = other.transform.root.GetComponentInParent<CrocodileBehavior>();

                        if(fish != null && fishAllHitList != null && fishHitList != null)
                        {
                            if(!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                            {
                                if(ownBullet)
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
    }
}
