/*
 * Gun-side part of the drill weapon. Equipping plays an acquire sound and, one second later, an
 * attach sound. Firing spawns a drill bullet at the launcher and hands it the gun, bet, shot id
 * and ownership.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	public class Fish_DrillEffect : MonoBehaviour {
		public GameObject drillObject;
		public GameObject launcher;
		public GunView gv;
		public GameObject BulletPrefab;

		public AudioClip acquireSfx;
		public AudioClip attachSfx;
		public AudioClip fireSfx;

		public void EquipWeapon ()
		{
			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.PlaySfxAudio (acquireSfx);

			LeanTween.delayedCall (this.gameObject, 1f, () => {
				PlayAttachSfx ();
			});
		}

		void PlayAttachSfx(){
			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.PlaySfx (attachSfx);
		}

		public void FireWeapon (GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate)
		{
			GameObject bullet = GameObject.Instantiate (BulletPrefab, 
				this.launcher.transform.position, this.drillObject.transform.rotation);
			Fish_DrillBulletBehavior drill = bullet.GetComponent<Fish_DrillBulletBehavior>();
			// The bullet flies along the gun's up vector, or its negation when rotate is set. The
			// bullet's Init applies a matching sign change to its rotation.
			if(!rotate){
				drill.Init(this.gv, this.launcher.transform.rotation, this.gv.transform.up, 
					gunShoot._betValue, shootId, myOwnGun, rotate);
			}else{
				drill.Init(this.gv, this.launcher.transform.rotation, -this.gv.transform.up, 
					gunShoot._betValue, shootId, myOwnGun, rotate);
			}


			FishSfxController fsc = FindObjectOfType<FishSfxController> ();
			fsc.PlaySfxAudio (fireSfx);
		}

		/// <summary>
		/// Only hides this object; it does not call SuperWeaponFinish.
		/// </summary>
		public void CancelWeapon ()
		{
			this.gameObject.SetActive (false);
		}
	}
}
