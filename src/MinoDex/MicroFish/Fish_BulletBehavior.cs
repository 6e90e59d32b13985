/*
 * Moves one fired bullet and turns its first valid fish hit into a net. Init aims it, and
 * FixedUpdate moves it straight (type 0) or homes it on selectedFishObj (type 1). On contact,
 * OnTriggerEnter2D bounces it off walls, or on a fish spawns the explosion prefab, hands the
 * NetBehavior the gun, bullet id and type, and disposes of the bullet through the GunView.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public int bulletType { get { return _bulletType; } }

        public GameObject explosivePrefab;

        private GunView gv;

        bool moving;
        bool hasHit;

        Vector3 direction;
        
        public bool isAimming = false;

        [SerializeField] float speed;

        [SerializeField] int _bulletType;

        long bulletShotId;

        public Rigidbody2D rb;
        public GameObject selectedFishObj;

        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            // The sprite points up at rest. For direction (1, 1) the angle from up is 45, and a
            // positive x makes it -45 degrees, turning the sprite clockwise onto its path.
            transform.rotation = Quaternion.Euler(0, 0, ((movingDirection.x < 0)? 1:-1) * angle);

            gv = gunView;
            direction = movingDirection;
            moving = true;

            bulletShotId = bulletId;
        }

        void FixedUpdate()
        {
            if (moving)
            {
                if(bulletType == 0)
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step, so speed is in
                    // units per second.
                    rb.MovePosition(transform.position + direction * speed * Time.deltaTime);
                }
                else if (bulletType == 1)
                {
                    // A homing bullet is dropped when its target is gone or when it sits exactly
                    // on the target's position.
                    if (selectedFishObj != null && Vector2.Distance(transform.position, selectedFishObj.transform.position) != 0)
                    {
                        rb.MovePosition(Vector2.MoveTowards(transform.position, selectedFishObj.transform.position, speed * Time.deltaTime));
                    }
                    else
                    {
                        if (gv != null)
                        {
                            gv.DisposeBullet(this);
                        }

                        Destroy(gameObject);
                    }
                }
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Overwrites any rb set in the inspector with this object's own Rigidbody2D.
            rb = gameObject.GetComponent<Rigidbody2D>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall")
            {
                // Walls named with Left or Right flip the x direction, and other walls flip y. The
                // bullet is then moved onto the wall's first child along that axis, so (0.6, 0.8)
                // hitting a right wall leaves as (-0.6, 0.8).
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
                transform.rotation = Quaternion.Euler(0, 0, ((direction.x < 0) ? 1 : -1) * angle);
            }
            else if (other.tag == "Fish")
            {
                // Homing bullets pass through every fish except their selected one.
                if (bulletType != 0 &&  selectedFishObj != other.gameObject)
                {
                    return;
                }
                // Destroy takes effect only at the end of the frame, so without this flag a second
                // fish overlapping in the same step could spawn a second net.
                if (hasHit)
                {
                    return;
                }
                hasHit = true;
                GameObject ex = Instantiate(explosivePrefab);
                ex.transform.localScale = Vector3.one;
                ex.transform.position = gameObject.transform.position;
                ex.GetComponentInChildren<NetBehavior>().gv = gv;
                ex.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
                ex.GetComponentInChildren<NetBehavior>().thisGunType = bulletType;
                if(bulletType == 1 && selectedFishObj != null)
                {
                    ex.GetComponentInChildren<NetBehavior>().selectedFish = selectedFishObj;
                }

                if (gv != null)
                {
                    gv.DisposeBullet(this);
                }

                Destroy(gameObject);
                
                Destroy(ex, 2f);
            }
        }
    }
}
