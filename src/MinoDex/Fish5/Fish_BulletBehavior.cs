// Joined from MinoDex.Fish9.Fish_BulletBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish5.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    /// <summary>
    /// Bullet that flies straight (type 0) or homes on selectedFishObj (type 1). It bounces off
    /// walls and turns into a net on the first fish it is allowed to hit.
    /// </summary>
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;
        [SerializeField]
        private float speed;

        private GunView gv;
        private bool moving = false;
        private bool hasHit = false;
        [SerializeField]
        private int _bulletType = 0;
        private Vector3 direction;
        private long bulletShotId = 0;

        /// <summary>
        /// Working type, copied from the serialized _bulletType in Init. A homing bullet drops to 0
        /// once it loses its target.
        /// </summary>
        public int bulletType;
        public bool isAimming = false;
        public Rigidbody2D rb;
        public GameObject selectedFishObj;

        /// <summary>
        /// Must be called before the bullet moves, since moving stays false until then. A flipValue
        /// below zero mirrors the sprite vertically.
        /// </summary>
        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            bulletType = _bulletType;
            if (flipValue < 0) {
                GetComponent<SpriteRenderer>().flipY = true;
            }

            // Vector2.Angle is unsigned (0 to 180), so the sign comes from x. Direction (1, 1)
            // gives 45 with x > 0, so the rotation is -45, turning the sprite's up toward the
            // upper right.
            float r = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * r);
            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
        }

        void FixedUpdate()
        {
            if (moving) {
                if (bulletType == 0) {
                    rb.MovePosition(transform.position + direction * speed * Time.deltaTime);
                }

                else if (bulletType == 1) {
                    // When the target is gone or reached exactly, the else branch switches to
                    // straight flight along the direction stored in Init.
                    if (selectedFishObj != null && Vector2.Distance(transform.position, selectedFishObj.transform.position) != 0) {
                        rb.MovePosition(Vector2.MoveTowards(transform.position, selectedFishObj.transform.position, speed * Time.deltaTime));
                        // A dead fish is released here, so the next physics step falls through to
                        // straight flight.
                        if (selectedFishObj.GetComponent<FishBehavior>() != null && selectedFishObj.GetComponent<FishBehavior>().isDeath) {
                            selectedFishObj = null;
                        }
                    }
                    else {
                        bulletType = 0;
                    }
                }
            }
        }

        void Start()
        {
            rb = this.gameObject.GetComponent<Rigidbody2D>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Any trigger contact clears the vertical flip set by Init.
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall") {
                // Walls named Left or Right reverse x, and any other wall reverses y; (0.6, 0.8)
                // on a Right wall becomes (-0.6, 0.8). The position is snapped to the wall's first
                // child on that axis, and the sprite is re-aimed along the new direction.
                if (other.name.Contains("Left") || other.name.Contains("Right")) {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                } else {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float r = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * r);
            }
            else if (other.tag == "Fish") {
                // A homing bullet passes through every fish except its own target.
                if (bulletType != 0 && selectedFishObj != other.gameObject) {
                    return;
                }
                // Stops a second overlapping fish in the same step from spawning another net
                // before Destroy takes effect at the end of the frame.
                if (hasHit) {
                    return;
                }
                hasHit = true;

                GameObject temp = Instantiate(explosivePrefab);
                temp.transform.localScale = Vector3.one;
                temp.transform.position = this.gameObject.transform.position;
                NetBehavior netBehavior = temp.GetComponentInChildren<NetBehavior>();
                netBehavior.gv = gv;
                netBehavior.bulletId = bulletShotId;
                // Passes the current type, which is 0 if the bullet has already lost its homing
                // target.
                netBehavior.thisGunType = bulletType;

                if (bulletType == 1 && selectedFishObj != null) {
                    netBehavior.selectedFish = selectedFishObj;
                }

                // The gun view is told before this object is destroyed. The spawned net object is
                // removed after one second.
                if (gv != null) {
                    gv.DisposeBullet(this);
                }
                Destroy(this.gameObject);
                Destroy(temp, 1f);
            }
        }
    }
}
