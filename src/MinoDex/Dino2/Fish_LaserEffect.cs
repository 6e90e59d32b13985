/*
 * Gun-mounted laser weapon. EquipWeapon shows it with its indicator and Idle animation, then after
 * one second plays the attach sound and starts a looping charge sound. FireWeapon stops that loop,
 * plays the Shot animation and spawns an initialised beam under parentObj. FireEnd reports
 * SuperWeaponFinish and hides the weapon.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MinoDex.Dino2
{
	public class Fish_LaserEffect : MonoBehaviour 
	{
		public GameObject laserBase;
		public GameObject launcher;
		public GameObject indicator;
		public GameObject gunShootObj;
		public GameObject parentObj;
		public GameObject bulletPerfab;
		public GameObject netBase;

		public GunView gv;

		public AudioClip acquireSfx;
		public AudioClip attachSfx;
		public AudioClip chargingSfx;
		public AudioClip fireSfx;

		public void EquipWeapon ()
		{
			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.PlaySfxAudio (acquireSfx);

			this.gameObject.SetActive (true);
			indicator.SetActive (true);
			GetComponent<Animator> ().Play ("Idle");
			LeanTween.delayedCall (this.gameObject, 1f, ()=>{
				PlayLoopingSound();
			});
		}

		void PlayLoopingSound(){
			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.PlaySfx (attachSfx);
			fsc.PlayLoop (chargingSfx, 1f,1f);
		}

		public void FireWeapon (GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
		{
			// The object may be inactive when firing; it is reactivated so the animator can play.
			if (!this.gameObject.activeInHierarchy)
				this.gameObject.SetActive (true);

			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.StopLoop();
			fsc.PlaySfxAudio (fireSfx);

			indicator.SetActive (false);
			GetComponent<Animator> ().Play ("Shot");
			GameObject bullet = GameObject.Instantiate (bulletPerfab, 
				gunShootObj.transform.position, gunShootObj.transform.rotation);
			// After parenting, scale is reset to one and the position re-set to the shoot point,
			// so the beam keeps unit scale relative to parentObj.
			bullet.transform.parent = parentObj.transform;
			bullet.transform.localScale = Vector3.one;
			bullet.transform.position = gunShootObj.transform.position;
			Fish_LaserBulletBehavior laser = bullet.GetComponent<Fish_LaserBulletBehavior>();
			// The beam always aims along the gun's up vector; the bet comes from
			// gunShoot._betValue.
			laser.Init(this.gv, this.gunShootObj.transform.rotation, this.gv.transform.up, gunShoot._betValue, shootId, ownGun);
		}

		public void FireEnd(){
			Debug.Log ("Fire Laser End");
			gv.SuperWeaponFinish();
			this.gameObject.SetActive (false);
		}

		/// <summary>
		/// Hides without calling SuperWeaponFinish or stopping the charge loop.
		/// </summary>
		public void CancelWeapon ()
		{
			this.gameObject.SetActive (false);
		}
	}
}
