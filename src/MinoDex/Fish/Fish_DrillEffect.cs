/*
 * Launches the drill super weapon. FireWeapon spawns a drill bullet at the drill object's position
 * and rotation and passes it the gun view, the shot's bet, shot id and ownership, while
 * CancelWeapon only hides this object.
 */
using UnityEngine;
using MinoDex;

namespace MinoDex.Fish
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
            var g = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            var drillBehave = g.GetComponent<Fish_DrillBulletBehavior>();

        // The flight heading is the gun view's up axis, negated when rotate is true.
        if (!rotate)
        {
            drillBehave.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
        }
        else
        {
            drillBehave.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
        }
    }

    public void CancelWeapon()
    {
        gameObject.SetActive(false);
    }
   }
}
