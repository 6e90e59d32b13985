/*
 * Spawns the drill projectile at drillObject's position and rotation. It sends the drill along the
 * gun view's up axis, or the reverse when rotate is set, and passes the shot's bet value, id and
 * whether the gun belongs to the local player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_DrillEffect : MonoBehaviour
    {
        public GameObject drillObject;
        public GameObject launcher;
        public GunView gv;
        public GameObject BulletPrefab;

        public void FireWeapon(GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate)
        {
            Debug.Log("Fire Weapon");
            GameObject bullet = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            Fish_DrillBulletBehavior bulletBehavior = bullet.GetComponent<Fish_DrillBulletBehavior>();

            if (!rotate) {
                bulletBehavior.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue,shootId, myOwnGun);
            } else {
                bulletBehavior.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
        }

        /// <summary>
        /// Only hides the effect object. A drill that has already been fired keeps flying.
        /// </summary>
        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }
    }
}
