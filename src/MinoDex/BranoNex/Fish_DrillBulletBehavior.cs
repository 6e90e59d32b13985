/*
 * Drives the drill shot. It flies straight for a fixed time, bouncing off walls and marking each
 * fish-like target it passes, then slows to a stop, bursts into a net and tells the gun view the
 * super weapon is over. Start builds the hit lists and Init sets the direction and shot data;
 * Update reads fishHitList every frame, so both must have run first. Trigger contacts collect
 * target ids into fishHitList, and Update sends that batch through gv.HitUnit and clears it.
 * fishAllHitList keeps a target from being counted twice between wall bounces, and only the
 * shooter's own drill records ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        private GunView gv;
        public GameObject netPrefab;
        public AudioClip[] bounceSfx;

        private bool moving;
        private Vector3 direction;
        [SerializeField]
        private float speed = 20f;
        /// <summary>
        /// The speed actually applied. It equals speed until duration runs out and then falls
        /// toward zero.
        /// </summary>
        private float currentSpeed;

        private int _bulletType = 3;
        public int bulletType { get { return _bulletType; } }
        private double betAmount;
        private int bounceSoundIndex;
        /// <summary>
        /// fishHitList holds ids not yet reported this frame. fishAllHitList holds ids hit since
        /// the last wall bounce.
        /// </summary>
        private List<int> fishHitList, fishAllHitList;
        /// <summary>
        /// Seconds of full-speed flight. Once this reaches zero, fish contacts stop counting.
        /// </summary>
        private float duration = 6f;
        private long bulletShotId;
        private bool ownBullet;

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

            // Facing uses the same rule as the other bullets: the angle from up, positive for
            // leftward directions and negative for rightward ones.
            float angle = Vector2.Angle(movingDirection, Vector2.up);

            transform.rotation = Quaternion.Euler(0f, 0f, (direction.x < 0 ? 1 : -1) * angle);
        }

        // Update is called once per frame
        void Update()
        {
            // Sends this frame's new hits as one batch. The list is copied to an array before it
            // is cleared.
            if (fishHitList.Count > 0 && ownBullet)
            {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }

            if (moving)
            {
                // With speed 20 and a duration of 6, the drill covers about 120 units at full
                // speed, scaled by the direction's length.
                if (duration > 0f)
                {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    // After the timer ends, currentSpeed drops by speed/4 per second, so from 20
                    // it reaches zero in about 4 s and covers roughly 40 more units (an average
                    // speed of 10 over 4 s).
                    if (currentSpeed > 0)
                    {
                        GetComponent<Animator>().Play("timeout");
                        currentSpeed -= Time.deltaTime * speed / 4f;
                        transform.position += direction * currentSpeed * Time.deltaTime;
                    }
                    else
                    {
                        // Once stopped, the drill spawns a net at three times scale carrying the
                        // bet, the shot id and gun type 4. It then destroys itself, has the net
                        // removed after 2 s, and notifies the gun view.
                        GameObject explosion = Instantiate(netPrefab);
                        explosion.transform.localScale = new Vector3(3f, 3f, 3f);
                        explosion.transform.position = gameObject.transform.position;

                        Fish_DrillNetBehavior net = explosion.GetComponentInChildren<Fish_DrillNetBehavior>();
                        net.gv = gv;
                        net.betAmount = betAmount;
                        net.thisGunType = 4;
                        net.bulletId = bulletShotId;

                        Destroy(gameObject);
                        Destroy(explosion, 2);
                        gv.SuperWeaponFinish();
                    }
                }

            }
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // Clearing the all-hit list on every bounce lets the drill hit the same target
                // again on each pass across the area.
                fishAllHitList.Clear();
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0f, 0f, (direction.x < 0 ? 1 : -1) * angle);
                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0f)
            {
                // Each target kind is looked up separately. For the shooter's own drill, the two
                // id checks stop a target from being recorded twice before the next bounce. Other
                // players' drills record nothing, so the hit effect plays on every contact.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {

                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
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
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                // Crab, bulb fish and crocodile are searched for on the collider's root object
                // only, not on the parents in between.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {

                    CrabBehavior fish = other.transform.root.GetComponentInParent<CrabBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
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
