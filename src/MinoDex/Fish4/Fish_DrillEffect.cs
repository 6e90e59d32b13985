/*
 * Fires a drill bullet from the drill object's current position and rotation, aimed along the
 * gun's up axis or its reverse when rotate is set, passing the bet value and shot id on. For the
 * local player's gun it also plays the drill sound, and it tells the gun view a drill was fired.
 * CancelWeapon only hides this effect object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class Fish_DrillEffect : MonoBehaviour
    {
        public GameObject drillObject;
        public GameObject launcher;
        public GunView gv;
        public GameObject BulletPrefab;

        public bool isOwnGun;

        public void FireWeapon(GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate)
        {
            var bullet = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            var drillBehavior = bullet.GetComponent<Fish_DrillBulletBehavior>();
            if (!rotate)
            {
                drillBehavior.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
            else
            {
                drillBehavior.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }

            // Holds the ownership of the most recent shot.
            isOwnGun = myOwnGun;

            if (isOwnGun)
            {
                var gameSound = FindObjectOfType<FishSfxController>();

                if (gameSound != null)
                    gameSound.PlayDrill(1);
            }

            if (gv != null)
            {
                gv.FireDrill();
            }
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
