/*
 * Runs the laser weapon's visible launcher. EquipWeapon shows it with the aiming indicator and the
 * move animation. FireWeapon hides the indicator, plays the shot animation and spawns a laser
 * bullet at gunShootObj, aimed along the gun view's up axis or its reverse when rotate is set.
 * FireEnd tells the gun view the super weapon is finished and hides the launcher, while
 * CancelWeapon hides it without that notice.
 */
using UnityEngine;

namespace MinoDex.BranoNex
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
            GameObject torpedo = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation);
            Fish_LaserBulletBehavior torp = torpedo.GetComponent<Fish_LaserBulletBehavior>();
            // The bullet takes its bet from gunShoot._betValue, so the net it creates later bets
            // that value.
            if (!rotate)
                torp.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            else
                torp.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
        }

        public void FireEnd()
        {
            gv.SuperWeaponFinish();
            gameObject.SetActive(false);
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
