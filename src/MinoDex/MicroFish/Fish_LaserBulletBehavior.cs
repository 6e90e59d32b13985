/*
 * Drives one laser shot. Init records the firing gun, the bullet id and whether the shot is the
 * local player's, and that flag gates both sound cues and net creation. CreateNet spawns a net
 * placed on the laser and wires it to the same gun and bullet id. FireEnd destroys the net
 * together with the laser.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class Fish_LaserBulletBehavior : MonoBehaviour
	{
        public GameObject netPerfab;
        GunView gv;
        long shootId;
        bool ownGun;
        public GameObject background;

        GameObject net;

        public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            ownGun = ownBullet;
            shootId = bulletId;
            // Local rotation is zeroed regardless of the laserRotation argument, so the laser's
            // world orientation is its parent's.
            transform.localEulerAngles = new Vector3(0, 0, 0);
            if (ownGun)
            {
                background.SetActive(true);
            }
        }

        public void PlayLaserSfx1(){
            if (ownGun)
            {
                FishSfxController fsfx = GameObject.FindObjectOfType<FishSfxController>();
                if (fsfx != null)
                    fsfx.PlayLaserSW(0);
            }
        }

        public void PlayLaserSfx2()
        {
            if (ownGun)
            {
                FishSfxController fsfx = GameObject.FindObjectOfType<FishSfxController>();
                if (fsfx != null)
                    fsfx.PlayLaserSW(1);
            }
        }

        public void CreateNet()
        {
            if (!ownGun)
            {
                return;
            }
            net = GameObject.Instantiate(netPerfab);
            net.transform.position = this.transform.position;
            net.transform.rotation = this.transform.rotation;
            NetBehavior nb = net.GetComponent<NetBehavior>();
            nb.gv = gv;
            // The bet is read from the gun when the net is created, and laser nets always report
            // gun type 3.
            nb.betAmount = gv.BetValue;
            nb.thisGunType = 3;
            nb.bulletId = shootId;

            net.SetActive(true);
        }
        public void FireEnd()
        {
            GameObject.Destroy(net);
            GameObject.Destroy(gameObject);
        }

	}
}
