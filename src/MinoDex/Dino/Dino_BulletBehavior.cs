/*
 * Moves a fired bullet in a straight line, bounces it off walls, and on hitting a target swaps it
 * for a net object that carries the shot's gun view, bet, gun type and bullet id. Init must run
 * before the bullet moves, because moving stays false until it does.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_BulletBehavior : MonoBehaviour
    {
        [SerializeField] private float speed;
        public GameObject netPrefab;

        Dino_GunView gv;
        double betAmount;
        int thisGunType;
        bool moving;
        Vector3 direction;
        long bulletId;

        public void Init(Dino_GunView gunView, Vector3 movingDirection, double betAmount, int gunType, int flipValue, long bulletId)
        {
            // A negative flipValue mirrors the sprite vertically.
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }

            gv = gunView;
            direction = movingDirection;
            moving = true;
            this.betAmount = betAmount;
            thisGunType = gunType;
            this.bulletId = bulletId;
        }

        void Update()
        {
            if (moving)
            {
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // Walls are told apart by name: Left or Right flips the x direction and others
                // flip y, with Btm forcing upward. Taking Abs first means a repeated trigger
                // cannot flip the bullet back toward the wall.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(Mathf.Abs(direction.x) * (other.name.Contains("Left") ? 1 : -1), direction.y, direction.z);
                    // Snaps the bullet onto the wall's first child along that axis so it restarts
                    // from a fixed line.
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, Mathf.Abs(direction.y) * (other.name.Contains("Btm") ? 1 : -1), direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y);
                }

                // Vector2.Angle is unsigned, so the sign comes from x; for direction (1,1) the
                // angle is 45 and the z rotation becomes -45.
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
            }
            else if (other.tag == "Dino")
            {
                GameObject net = Instantiate(netPrefab);
                net.transform.localScale = Vector3.one;
                net.transform.position = gameObject.transform.position;

                Dino_NetBehavior n = net.GetComponentInChildren<Dino_NetBehavior>();
                n.gv = gv;
                n.betAmount = betAmount;
                n.thisGunType = thisGunType;
                n.bulletId = bulletId;

                // The bullet is removed at once, and the net is removed one second later.
                Destroy(gameObject);

                Destroy(net, 1f);
            }
        }
    }
}
