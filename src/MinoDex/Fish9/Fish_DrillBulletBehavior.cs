/*
 * Drives the drill super weapon projectile. It flies at full speed for a fixed time, bouncing off
 * walls and piercing fish, then slows to a stop and bursts into a drill net. For the local
 * player's bullet, fish touched since the last frame are reported in one gv.HitUnit call per
 * Update. fishAllHitList stops a fish from counting twice between wall bounces and is emptied at
 * every bounce. Start creates both lists, and Init must run before the drill moves. When the speed
 * reaches zero, the drill spawns the net, destroys itself and calls SuperWeaponFinish on the gun
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        [SerializeField]
        private float speed = 20;
        private GunView gv;
        public GameObject netPrefab;
        public AudioClip[] bounceSfx;

        private bool moving = false;
        private Vector3 direction;
        private float currentSpeed;
        /// <summary>
        /// Seconds of full-speed flight. Fish contacts only count while this is above 0.
        /// </summary>
        private float duration = 6f;
        /// <summary>
        /// Exposed through bulletType. The hit reports and the net both use gun type 4 instead.
        /// </summary>
        private int _bulletType = 3;
        private double betAmount = 0;
        private int bounceSoundIndex = 0;
        private List<int> fishHitList;
        private List<int> fishAllHitList;
        private long bulletShotId = 0;
        private bool ownBullet = false;
        public int bulletType => _bulletType;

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

            float r = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * r);
        }

        void Update()
        {
            // Batched ids are sent with code 1 and gun type 4, then cleared. Only an own bullet
            // records ids, so other players' drills never report from here.
            if (fishHitList.Count > 0 && ownBullet) {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }

            if (moving) {
                // After the full-speed phase, speed falls by speed/4 each second. With the default
                // speed of 20, that is 5 per second, so the drill takes 4 s to stop.
                if (duration > 0) {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                } else {
                    if (currentSpeed > 0f) {
                        GetComponent<Animator>().Play("timeout");
                        currentSpeed -= Time.deltaTime * (speed / 4);
                        transform.position += direction * currentSpeed * Time.deltaTime;
                    } else {
                        // The net is spawned at triple scale with the bet, gun type 4 and bullet
                        // id, and is removed after 2 s. SuperWeaponFinish is called after the
                        // drill is queued for destruction.
                        GameObject temp = Instantiate(netPrefab);
                        temp.transform.localScale = new Vector3(3f, 3f, 3f);
                        temp.transform.position = this.gameObject.transform.position;
                        Fish_DrillNetBehavior netBehavior = temp.GetComponentInChildren<Fish_DrillNetBehavior>();
                        netBehavior.gv = gv;
                        netBehavior.betAmount = betAmount;
                        netBehavior.thisGunType = 4;
                        netBehavior.bulletId = bulletShotId;

                        Destroy(this.gameObject);
                        Destroy(temp, 2f);
                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall") {
                // Emptying the all-hits list on each bounce lets a fish already pierced be hit
                // again on the next pass.
                fishAllHitList.Clear();
                // Uses the same reflection, snap to the wall's first child, and re-aim as the
                // regular bullet.
                if (other.name.Contains("Left") || other.name.Contains("Right")) {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                } else {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float r = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * r);

                if (bounceSoundIndex >= bounceSfx.Length) {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0) {
                // Each fish kind is checked on its own, and a fish counts only if its id is in
                // neither list. HitFishEffect plays for any drill, but ids are recorded only for
                // an own bullet, so for other drills the effect plays on every entry.
                if (other.GetComponentInParent<FishBehavior>() != null) {
                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList!=null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<DragonBehavior>() != null) {
                    DragonBehavior fish = other.GetComponentInParent<DragonBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<TacoBehavior>() != null) {
                    TacoBehavior fish = other.GetComponentInParent<TacoBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                // Crab, bulb fish and crocodile are looked up on the collider's root object rather
                // than on the collider's own parent chain.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null) {
                    CrabBehavior fish = other.transform.root.GetComponentInParent<CrabBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null) {
                    BulbFishBehavior fish = other.transform.root.GetComponentInParent<BulbFishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }
                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null) {
                    CrocodileBehavior fish = other.transform.root.GetComponentInParent<CrocodileBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId)) {
                        if (ownBullet) {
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
