/*
 * Moves a fired bullet in a straight line, bouncing it off walls, and on its first fish hit spawns
 * a net object that carries the shooting gun and bullet id, then removes itself. Init has to be
 * called before the bullet moves; until then Update leaves it in place.
 */
using System;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;
        GunView gv;
        bool moving;
        bool hasHit;
        Vector3 direction;
        [SerializeField]
        float speed;
        [SerializeField]
        int _bulletType;
        public int bulletType { get { return _bulletType; } }

        long bulletShotId;

        public bool isAimming;

        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }

            // Vector2.Angle is unsigned, so the sign of x picks the turn: leftward directions
            // rotate counter-clockwise and rightward ones clockwise, e.g. (1, 1) gives 45 degrees
            // and a rotation of -45.
            var angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);

            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
        }

        void Update()
        {
            if (moving)
            {
                // Speed is in world units per second, so movement does not depend on frame rate.
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Any contact clears the flip that Init may have set.
            GetComponent<SpriteRenderer>().flipY = false;

            if (other.tag == "Wall")
            {
                // Walls named Left or Right reverse the horizontal direction and all others the
                // vertical one; the bullet is moved onto the wall's first child on that axis so it
                // does not stay inside the wall.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0f, 0f);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0f, other.transform.GetChild(0).position.y - transform.position.y, 0f);
                }

                // Rotation is recomputed the same way as in Init so the sprite follows the new
                // direction.
                var angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0f, 0f, (direction.x < 0 ? 1 : -1) * angle);
            }
            else if (other.tag == "Fish" && !hasHit)
            {
                // Unity defers Destroy to the end of the frame, so this flag keeps a second fish
                // overlap in the same frame from spawning another net.
                hasHit = true;

                var net = GameObject.Instantiate(explosivePrefab);

                net.transform.localScale = Vector3.one;

                net.transform.position = gameObject.transform.position;

                net.GetComponentInChildren<NetBehavior>().gv = gv;
                net.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;

                if (gv != null)
                {
                    // The gun is told about the bullet before it is destroyed.
                    gv.DisposeBullet(this);
                }

                Destroy(gameObject);

                // The net is removed one second after it appears.
                Destroy(net, 1);
            }
        }
    }
}
