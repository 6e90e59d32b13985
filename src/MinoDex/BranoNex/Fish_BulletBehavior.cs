/*
 * Moves one gun bullet each frame, either straight along its firing direction or homing on a
 * chosen fish. It bounces the bullet off walls and, on its first valid fish contact, spawns a net
 * object that carries the bullet's gun view, shot id, type and bet category. Init must run before
 * Update can move the bullet, because moving starts false and Init sets the direction, shot id and
 * sprite. On a hit the bullet tells the gun view to dispose of it and destroys itself, and the
 * spawned explosion is destroyed one second later.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;
        public GameObject ownExplosivePrefab;
        private GunView gv;
        private bool moving;
        private bool hasHit;
        private Vector3 direction;
        [SerializeField]
        private float speed;

        private long bulletShotId;
        private int betCategory;
        public Sprite[] betCategorySprite;
        private float strength = 0.5f;
        public int bulletType;
        public GameObject selectedFishObj;
        public bool isAimming;
        public bool isOwn;

        public Rigidbody2D rb;

        /// <summary>
        /// Sets facing, state and sprite. The z rotation is the unsigned angle from up, made
        /// negative for rightward directions: a direction of (1,1) is 45° from up and gives -45°
        /// (clockwise), while (-1,1) gives +45°. betCategory indexes betCategorySprite directly, so
        /// it must lie within that array's range.
        /// </summary>
        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId, bool _isOwn, int _betCategory)
        {
            // A negative flipValue mirrors the sprite vertically; the first trigger contact of any
            // kind clears the flip again.
            if (flipValue < 0)
                GetComponent<SpriteRenderer>().flipY = true;

            float angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);

            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;

            isOwn = _isOwn;
            betCategory = _betCategory;

            gameObject.GetComponent<SpriteRenderer>().sprite = betCategorySprite[betCategory];
        }

        // Update is called once per frame
        void Update()
        {

            if (moving)
            {

                // Type 0 flies straight. The direction is not normalized here, so its length
                // scales the distance covered per frame.
                if (bulletType == 0)
                {
                    rb.MovePosition(transform.position + direction * speed * Time.deltaTime);

                }
                else if (bulletType == 1)
                {
                    // Type 1 homes on selectedFishObj with MoveTowards, which never overshoots the
                    // target. Once the target is missing, reached exactly, or cleared because it
                    // died, the bullet switches to type 0 and flies along the stored direction,
                    // which homing never updates.
                    if (selectedFishObj != null && Vector2.Distance(transform.position, selectedFishObj.transform.position) != 0)
                    {

                        rb.MovePosition(Vector2.MoveTowards(transform.position, selectedFishObj.transform.position, speed * Time.deltaTime));
                        // Dropping a dead target here makes the next frame take the else branch
                        // and switch to straight flight.
                        if (selectedFishObj.GetComponent<FishBehavior>().isDeath)
                        {
                            selectedFishObj = null;
                        }

                    }
                    else
                    {
                        bulletType = 0;
                    }

                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall")
            {
                // Walls whose name contains Left or Right flip x; any other wall flips y. The
                // bullet is then snapped along that axis to the wall's first child, so the next
                // frame starts from that child's line.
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
                // Facing is recomputed with the same rule as Init. For example, (1,1) reflected
                // off a side wall becomes (-1,1), and the rotation goes from -45° to +45°.
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0f, 0f, (direction.x < 0 ? 1 : -1) * angle);
            }
            else if (other.tag == "Fish")
            {
                // A homing bullet ignores every fish except its chosen one; a straight bullet
                // accepts any fish.
                if (bulletType != 0 && selectedFishObj != other.gameObject)
                {
                    return;
                }
                // Destroy only takes effect at the end of the frame, so hasHit stops a second fish
                // trigger in the same frame from spawning a second net.
                if (hasHit)
                {
                    return;
                }
                hasHit = true;
                GameObject explosivePrefab = this.explosivePrefab;
                GameObject explosion = Instantiate(explosivePrefab);
                explosion.transform.localScale = Vector3.one;
                explosion.transform.position = gameObject.transform.position;


                // The net gets every value it needs to report the hit, because this bullet is
                // destroyed right after.
                NetBehavior net = explosion.GetComponentInChildren<NetBehavior>();
                net.gv = gv;

                net.bulletId = bulletShotId;
                net.thisGunType = bulletType;
                net.betCategory = betCategory;
                // Only a homing bullet whose target is still set passes that target on.
                if (bulletType == 1 && selectedFishObj != null)
                {

                    net.selectedFish = selectedFishObj;
                }


                if (gv != null)
                {
                    gv.DisposeBullet(this);
                }

                Destroy(gameObject);
                Destroy(explosion, 1);
            }
        }
    }
}
