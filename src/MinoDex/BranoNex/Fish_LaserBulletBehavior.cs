/*
 * Holds one laser shot's data and, on request, places a net at the laser's position and rotation
 * that reports hits as gun type 3 with the shot's bet and id. Init stores the data and turns the
 * object toward the firing direction. CreateNet and FireEnd are not called within this class, so
 * another component decides when the net appears and when both objects are removed.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_LaserBulletBehavior : MonoBehaviour
    {
        public GameObject netPerfab;
        private GunView gv;
        private long shootId;
        private bool ownGun;
        private double shotBet;
        private GameObject net;

        public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            ownGun = ownBullet;
            shootId = bulletId;
            shotBet = betAmount;
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);

            float angle = Vector2.Angle(movingDirection, Vector2.up);

            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);
        }

        /// <summary>
        /// The net bets the betAmount given to Init.
        /// </summary>
        public void CreateNet()
        {
            // Other players' lasers create no net, so only the shooter's client reports hits.
            if (!ownGun)
            {
                return;
            }

            net = Instantiate(netPerfab);
            net.transform.position = transform.position;
            net.transform.rotation = transform.rotation;

            NetBehavior netBehavior = net.GetComponent<NetBehavior>();
            netBehavior.gv = gv;
            netBehavior.betAmount = shotBet;
            netBehavior.thisGunType = 3;
            netBehavior.bulletId = shootId;
            // The net is activated only after all of its fields are set.
            net.SetActive(true);
        }

        public void FireEnd()
        {
            Destroy(net);
            Destroy(gameObject);
        }
    }
}
