/*
 * Drives the laser weapon's visuals. EquipWeapon shows the weapon and plays the "move" animation.
 * FireWeapon plays "shot", spawns a laser bullet aimed along the gun's up axis and notifies the
 * gun view. FireEnd or CancelWeapon hide the weapon again. Sounds play only while isOwnGun is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.Fish4
{
	public class Fish_LaserEffect : MonoBehaviour 
	{
		#region Field
		
		public GameObject laserBase;
		public GameObject launcher;
		public GameObject indicator;
		public GameObject gunShootObj;
		public GameObject bulletPerfab;
		public GameObject netBase;
		public GunView gv;
		public bool isOwnGun;
		
		#endregion Field

        #region Public method
		public void EquipWeapon()
		{
			gameObject.SetActive(true);
			
			indicator.SetActive(true);
			GetComponent<Animator>().Play("move");
			PlayGetSfx();
		}

		public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
		{			
			indicator.SetActive(false);
			GetComponent<Animator>().Play("shot");
			var tempBullet = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation);
			var laserBullet = tempBullet.GetComponent<Fish_LaserBulletBehavior>();
              // When rotate is set the direction is negated, so the bullet faces the gun's down
              // axis instead.
              if(!rotate)
              {
			     laserBullet.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
              }else{
                 laserBullet.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
              }
			
            // Set before PlayFireSfx so the fire sound follows this shot's owner; PlayGetSfx in
            // EquipWeapon uses whatever value the last shot or the inspector left.
            isOwnGun = ownGun;
            PlayFireSfx();

            if(gv != null)
            {
                gv.FireLaser();
            }
		}
		
		public void PlayGetSfx()
        {
            if(isOwnGun)
            {
                var sfx = FindObjectOfType<FishSfxController>();
                if(sfx != null)
                {
                    sfx.PlayLaserSP(0);
                }
            }
		}
		
		public void PlayFireSfx()
        {
            if(isOwnGun)
            {
                var sfx = FindObjectOfType<FishSfxController>();
                if(sfx != null)
                {
                    sfx.PlayLaserSP(1);
                }
            }
		}
		
		public void FireEnd()
		{			
            gv.SuperWeaponFinish();
			gameObject.SetActive(false);
		}

        /// <summary>
        /// Unlike FireEnd, this hides the weapon without calling SuperWeaponFinish on the gun view.
        /// </summary>
        public void CancelWeapon()
        {
			gameObject.SetActive(false);
        }

		#endregion Public method
	}

}
