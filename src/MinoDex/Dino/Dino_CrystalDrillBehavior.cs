/*
 * Drives the crystal drill shot. For 6 s it flies at full speed, bouncing off walls and collecting
 * each target it passes through; it then slows to a stop and becomes a net. Hits are gathered in
 * OnTriggerEnter2D and sent once per frame from Update, and only when the shot belongs to this
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_CrystalDrillBehavior : MonoBehaviour
    {
        private Dino_GunView gv;
        public GameObject netPrefab;
        [SerializeField] private float speed = 20f;

        public ParticleSystem imbueParticle;
        public ParticleSystem trailParticle;
        public Sound explodeSfx;
        public AudioClip[] bounceSfx;

        /// <summary>
        /// Exposed as a read-only 3, though hits and the net are reported with type 4.
        /// </summary>
        int _bulletType = 3;
        public int bulletType { get { return _bulletType; } }

        bool moving;
        Vector3 direction;
        /// <summary>
        /// Seconds of full-speed flight; once it drops below zero the drill moves into its slowing
        /// phase.
        /// </summary>
        float duration = 6;
        float currentSpeed;
        double betAmount;
        int bounceSoundIndex;
        List<int> dinoCurrentHitList;
        /// <summary>
        /// dinoCurrentHitList holds hits not yet sent, and dinoAllHitList holds every target hit
        /// since the last wall bounce, so the same target cannot be counted twice in one pass.
        /// </summary>
        List<int> dinoAllHitList;
        long bulletShotId;
        bool ownBullet;

        void Start()
        {
            // Start runs after Init, so a trigger before it would meet null lists;
            // OnTriggerEnter2D checks for this case.
            dinoCurrentHitList = new List<int>();
            dinoAllHitList = new List<int>();
            currentSpeed = speed;
            imbueParticle.Stop();
        }

        public void Init(Dino_GunView gunView, Quaternion crystalRotation, Vector3 movingDirection, double betAmount, bool myOwnGun, long shootId)
        {
            gv = gunView;
            direction = movingDirection;
            moving = true;
            transform.rotation = crystalRotation;
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
            this.betAmount = betAmount;
            this.bulletShotId = shootId;
            this.ownBullet = myOwnGun;
        }

        void Update()
        {
            if (dinoCurrentHitList.Count > 0 && ownBullet)
            {
                // All targets hit this frame go out together in a single HitUnit call, and the
                // list is then emptied for the next frame.
                gv.HitUnit(bulletShotId, 4, dinoCurrentHitList.ToArray());
                dinoCurrentHitList.Clear();
            }

            if (moving)
            {
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                    // Fires only on the frame when duration crosses zero: the trail stops, the
                    // imbue effect starts and the explode sound is scheduled 2.55 s later.
                    if (duration < 0)
                    {
                        trailParticle.Stop();
                        imbueParticle.Play();

                        LeanTween.delayedCall(gameObject, 2.55f, () =>
                        {
                            var soundManager = FindObjectOfType<SoundManager>();
                            soundManager.PlayOnce(explodeSfx.clip, 1f, 1f);
                        });
                    }
                }
                else
                {
                    if (currentSpeed > 0)
                    {
                        // Slows by a quarter of the start speed each second, so a speed of 20
                        // falls by 5 per second and stops in about 4 s.
                        currentSpeed -= Time.deltaTime * speed / 4;
                        transform.position += direction * currentSpeed * Time.deltaTime;
                    }
                    else
                    {
                        // At a stop the drill leaves a net of gun type 4 that lasts 2 s and tells
                        // the gun view that the super weapon has finished.
                        GameObject net = Instantiate(netPrefab);
                        net.transform.localScale = Vector3.one;
                        net.transform.position = gameObject.transform.position;

                        Dino_NetBehavior n = net.GetComponentInChildren<Dino_NetBehavior>();
                        n.gv = gv;
                        n.betAmount = betAmount;
                        n.thisGunType = 4;
                        n.bulletId = bulletShotId;

                        Destroy(gameObject);
                        Destroy(net, 2f);

                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // A bounce clears the all-hit list, so the drill can hit the same targets again on
                // its next pass.
                dinoAllHitList.Clear();
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(Mathf.Abs(direction.x) * (other.name.Contains("Left") ? 1 : -1), direction.y, direction.z);
                }
                else
                {
                    direction = new Vector3(direction.x, Mathf.Abs(direction.y) * (other.name.Contains("Btm") ? 1 : -1), direction.z);
                }

                var soundManager = FindObjectOfType<SoundManager>();
                // Bounce sounds play in turn, wrapping back to the first after the last.
                soundManager.PlayOnce(bounceSfx[bounceSoundIndex++], 1f, 1f);
                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Dino" && duration > 0 && ownBullet)
            {
                Dino_UnitBehavior d = other.GetComponentInParent<Dino_UnitBehavior>();

                if (d != null)
                {
                    if (dinoAllHitList == null || dinoCurrentHitList == null)
                    {
                        return;
                    }

                    if (!dinoAllHitList.Contains(d.dinoInfo.targetId) && !dinoCurrentHitList.Contains(d.dinoInfo.targetId))
                    {
                        dinoCurrentHitList.Add(d.dinoInfo.targetId);
                        dinoAllHitList.Add(d.dinoInfo.targetId);

                        d.HitDinoEffect();
                    }
                }
            }
        }
    }
}
