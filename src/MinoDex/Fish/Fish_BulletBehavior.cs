/*
 * Moves a fired bullet in a straight line and reflects it off walls. When it first touches a fish,
 * it turns into a net effect. GunView calls Init with the direction, a flip sign and the shot id.
 * Update moves the bullet each frame. Trigger contacts either reflect and re-rotate it, or spawn
 * the net explosion carrying the gun view and shot id, tell the gun to dispose of the bullet, and
 * destroy it.
 */
using RalmeNo.Common.Connection;
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;

        private GunView gv;
        private bool moving;
        private Vector3 direction;
        [SerializeField]
        private float speed;
        public int bulletType
        {
            get
            {
                return _bulletType;
            }
        }
        [SerializeField]
        private int _bulletType;

        private long bulletShotId;
        private bool hasHit;

        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        public bool isAimming = false;


        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }

            // Vector2.Angle is unsigned, from 0 to 180. The sign comes from the x direction.
            // Example: direction (1, 1) gives 45, and since x is positive the rotation is -45°,
            // tilting the sprite toward the right.
            float angle = Vector2.Angle(movingDirection, Vector2.up);

            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);
            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
        }

        private void Update()
        {
            if (moving)
            {
                // The direction is used as given, not normalised, so its length scales the speed.
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Any trigger contact clears the flip that Init may have set.
            GetComponent<SpriteRenderer>().flipY = false;

            if (other.tag == "Wall")
            {
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    // Side walls reverse the x component, and all other walls reverse y. The
                    // bullet is then moved onto the matching coordinate of the wall's first child.
                    // For example, a bullet at x 9.7 with that child at x 9.5 is placed at 9.5.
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


            }
            else if (other.tag == "Fish" && !hasHit)
            {
                // Destroy takes effect only at the end of the frame, so this flag stops a second
                // fish touched in the same frame from spawning another net.
                hasHit = true;

                var eb = Instantiate<GameObject>(explosivePrefab);
                eb.transform.localScale = Vector3.one;
                eb.transform.position = gameObject.transform.position;

                eb.GetComponentInChildren<NetBehavior>().gv = gv;
                eb.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
                if (gv != null)
                {
                    gv.DisposeBullet(this);
                }
                // The bullet is removed at once, and the explosion object is removed after one
                // second.
                Destroy(gameObject);
                Destroy(eb, 1f);
            }
        }


    }
}
