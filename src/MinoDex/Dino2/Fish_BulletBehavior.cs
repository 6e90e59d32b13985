/*
 * A fired bullet. It moves each frame along direction at speed and bounces off colliders tagged
 * "Wall" by mirroring one axis. On its first contact with a "Fish" collider it spawns a net
 * explosion that carries the gun view and bullet id. The bullet is then destroyed, and the
 * explosion is removed after 1 s.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;

        private GunView gv;
        private bool moving;
        private bool hasHit;
        private Vector3 direction;
        [SerializeField]
        private float speed;

        [SerializeField]
        private int _bulletType;
        public int bulletType
        {
            get { return _bulletType; }
        }
        private long bulletShotId;

        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            // A negative flipValue flips the sprite vertically until the first trigger contact of
            // any kind.
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }
            // Vector2.Angle is unsigned (0 to 180), so the sign comes from x. For example,
            // direction (1,1) gives 45, and since x > 0 the rotation is -45, turning the sprite
            // clockwise toward the right.
            float newAngel = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * newAngel);

            this.gv = gunView;
            this.direction = movingDirection;
            moving = true;
            this.bulletShotId = bulletId;
        }

        private void Update()
        {
            if (moving)
            {
                // direction is not normalised here, so its length scales the speed.
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall")
            {
                // Walls named with "Left" or "Right" reverse x, and all other walls reverse y. The
                // bullet is then moved onto the x or y of the wall's first child, which that child
                // must exist for.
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

                // The sprite is re-aimed along the bounced direction with the same signed-angle
                // rule used in Init.
                float newAngel = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, 
                    (direction.x < 0 ? 1 : -1) * newAngel);
            }
            else if (other.tag == "Fish" && !hasHit)
            {
                // hasHit makes sure only one net is spawned, because Destroy takes effect at the
                // end of the frame and a second fish trigger could arrive first.
                hasHit = true;
                var explosive = Instantiate(explosivePrefab);
                explosive.transform.localScale = Vector3.one;
                explosive.transform.position = gameObject.transform.position;
                explosive.GetComponentInChildren<NetBehavior>().gv = gv;
                explosive.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
                Destroy(gameObject);
                Destroy(explosive, 1);
            }
        }
    }
}
