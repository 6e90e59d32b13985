/*
 * Drives one laser shot. Init stores the gun view, bullet id and ownership and turns the object
 * toward the travel direction. CreateNet spawns a net at the laser's current position and
 * rotation, only for the local player's own shot, and FireEnd destroys that net together with the
 * laser.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_LaserBulletBehavior : MonoBehaviour
    {
        public GameObject netPerfab;
        
        GunView gv;
        private long shootId;
        private bool ownGun;
        private GameObject net;
        
        
        public void Init(GunView gunView,Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            this.gv = gunView;
            this.ownGun = ownBullet;
            this.shootId = bulletId;

            transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            // Vector2.Angle is unsigned (0 to 180), so the sign comes from x: a leftward direction
            // gives a positive z rotation and a rightward one a negative rotation. Example: (1,1)
            // gives angle 45 and rotation -45.
            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0f ? 1 : -1) * angle);
        }

        public void CreateNet()
        {
            if (!ownGun) return;
            net = GameObject.Instantiate(netPerfab);
            net.transform.position = transform.position;
            net.transform.rotation = transform.rotation;

            NetBehavior netBehavior = net.GetComponent<NetBehavior>();
            netBehavior.gv = this.gv;
            netBehavior.betAmount = this.gv.BetValue;
            // The net carries gun type 3, and its bet is read from the gun view's BetValue at the
            // moment the net is created.
            netBehavior.thisGunType = 3;
            netBehavior.bulletId = shootId;
            
            
            net.SetActive(true);
        }

        public void FireEnd()
        {
            GameObject.Destroy(net);
            GameObject.Destroy(this.gameObject);
        }
    }
}
