/*
 * Runs the laser weapon effect on a gun. EquipWeapon shows it with its aiming indicator and the
 * move animation. FireWeapon hides the indicator, plays the shot animation and spawns a laser
 * bullet at the muzzle object. FireEnd reports the finished super weapon to the gun view and hides
 * the effect, while CancelWeapon hides it without that report.
 */
using UnityEngine;

namespace MinoDex.Fish5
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
            this.gameObject.SetActive(true);
            indicator.SetActive(true);
            this.GetComponent<Animator>().Play("move");
        }

        public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun,bool rotate)
        {
            indicator.SetActive(false);
            this.GetComponent<Animator>().Play("shot");

            GameObject Effectbullet = GameObject.Instantiate(bulletPerfab, gunShootObj.transform.position,
                gunShootObj.transform.rotation);

            Fish_LaserBulletBehavior bullet = Effectbullet.GetComponent<Fish_LaserBulletBehavior>();
            // With rotate set, the bullet travels along the gun view's down axis instead of its up
            // axis; the bullet's Init turns it to face whichever direction it is given.
            if (!rotate)
            {
                bullet.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
            else
            {
                bullet.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
        }

        public void FireEnd()
        {
            gv.SuperWeaponFinish();
            this.gameObject.SetActive(false);
        }

        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }
    }
}
