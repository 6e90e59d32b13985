/*
 * Launches the drill. FireWeapon spawns the drill bullet at drillObject's position and rotation
 * and initialises it with the bet from gunShoot, the shot id and whether the shooter owns it. The
 * drill flies along the gun view's up axis, or the opposite way when rotate is set. CancelWeapon
 * only hides this object.
 */
using UnityEngine;

namespace MinoDex.BranoNex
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
            GameObject torpedo = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            Fish_DrillBulletBehavior drill = torpedo.GetComponent<Fish_DrillBulletBehavior>();
            if (!rotate)
                drill.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            else
                drill.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
        }
        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
