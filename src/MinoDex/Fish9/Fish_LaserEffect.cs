/*
 * Drives the laser weapon's on-screen stages. EquipWeapon shows it with its indicator and the move
 * animation, and FireWeapon plays the shot and spawns a projectile at gunShootObj. FireEnd or
 * CancelWeapon hides it again.
 */
using UnityEngine;
namespace MinoDex.Fish9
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
        gameObject.GetComponent<Animator>().Play("move");
    }

    public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun,bool rotate)
    {
        indicator.SetActive(false);
        gameObject.GetComponent<Animator>().Play("shot");
        GameObject obj = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation);
        Fish_LaserBulletBehavior bulletBehaviorBehavior = obj.GetComponent<Fish_LaserBulletBehavior>();
        // The projectile travels along the gun's up vector, or along its opposite when rotate is
        // set. The bet comes from gunShoot._betValue.
        if(!rotate)
            bulletBehaviorBehavior.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue,shootId,ownGun);
        else
            bulletBehaviorBehavior.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
    }

    public void FireEnd()
    {
        gv.SuperWeaponFinish();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike FireEnd, this hides the effect without calling gv.SuperWeaponFinish.
    /// </summary>
    public void CancelWeapon()
    {
        gameObject.SetActive(false);
    }


}
}
