/*
 * Drives the laser super weapon's launcher. EquipWeapon shows it with its aiming indicator and
 * plays "move". FireWeapon hides the indicator, plays "shot" and spawns a laser beam at the
 * shooting point. FireEnd or CancelWeapon then hides the launcher.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_LaserEffect : MonoBehaviour
    {
        public GameObject laserBase;
        public GameObject launcher;
        public GameObject indicator;
        public GameObject gunShootObj;
        public GameObject bulletPerfab;
        public GameObject netBase;
        public GunView gv;

        public void EquipWeapon()
        {
            gameObject.SetActive(true);
            indicator.SetActive(true);
            GetComponent<Animator>().Play("move");
        }

        public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
        {
            indicator.SetActive(false);
            GetComponent<Animator>().Play("shot");
            GameObject g = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation);
            var laserBehave = g.GetComponent<Fish_LaserBulletBehavior>();
            if (!rotate)
            {
                // The beam's heading is the gun view's up axis, negated when rotate is true.
                laserBehave.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
            else
            {
                laserBehave.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
        }

        /// <summary>
        /// Unlike CancelWeapon, FireEnd also tells the gun view that the super weapon has finished.
        /// </summary>
        public void FireEnd()        {
            gv.SuperWeaponFinish();
            gameObject.SetActive(false);
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
