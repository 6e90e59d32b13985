/*
 * Launches a drill projectile from the drill object's position and rotation. FireWeapon
 * instantiates BulletPrefab there and sets it to travel along the gun view's up axis, reversed
 * when rotate is true. It passes on the shot's bet, its id and whether the shot belongs to the
 * local player.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_DrillEffect : MonoBehaviour
    {
        public GameObject drillObject, launcher;

        public GunView gv;

        public GameObject BulletPrefab;

        public void FireWeapon(GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate)
        {
            Debug.Log("Fire Weapon");
            GameObject shootObject = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            Fish_DrillBulletBehavior bulletBehavior = shootObject.GetComponent<Fish_DrillBulletBehavior>();

            if(!rotate)
            {
                bulletBehavior.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
            else
            {
                bulletBehavior.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
