/*
 * Controls one dinosaur target on screen. Awake splits its child sprite renderers into body images
 * and shadows by the Shadow tag, InitFish links it to its group and pool view, and UpdateFade sets
 * its transparency. HitDinoEffect flashes the body red briefly. Death cancels that flash,
 * reparents the unit and disables its colliders, then either triggers an item for types 201 to 203
 * or plays the death animation, fades out and drops coins for the local player. tweenId lets a
 * later flash or death cancel a pending colour reset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Dino {
	public class Dino_UnitBehavior : MonoBehaviour {
		public Dino_TargetObject.TargetInfo dinoInfo;

		SpriteRenderer[] dinoImage;
		SpriteRenderer[] dinoShadow;
		Animator[] dinoAnimator;

		Dino_GroupBehavior gb;
		Dino_PoolView pv;

		Vector3 startPosition;
		Vector3 endPosition;

		/// <summary>
		/// -1 means no flash has been scheduled yet. The id is passed to LeanTween.cancel before a
		/// new flash and on death.
		/// </summary>
		int tweenId = -1;

		/// <summary>
		/// Set by Death and never cleared; once set, UpdateFade no longer touches the colours, so
		/// the death fade is not overwritten.
		/// </summary>
		bool _isDeath = false;
		public bool isDeath {
			get { return _isDeath; }
		}

		private void Awake ()
		{
			dinoAnimator = GetComponentsInChildren<Animator> ();

			SpriteRenderer[] tempRenderers = GetComponentsInChildren<SpriteRenderer> ();
			List<SpriteRenderer> tempImage = new List<SpriteRenderer> ();
			List<SpriteRenderer> tempShadow = new List<SpriteRenderer> ();

			foreach (SpriteRenderer spriteRenderer in tempRenderers) {
				// Renderers tagged Shadow are faded at half the body alpha; all others count as
				// body images and take the hit and death tints.
				if (spriteRenderer.tag == "Shadow") {
					tempShadow.Add (spriteRenderer);
				} else {
					tempImage.Add (spriteRenderer);
				}
			}

			this.dinoImage = tempImage.ToArray ();
			this.dinoShadow = tempShadow.ToArray ();
		}
	
		public void InitFish (Dino_TargetObject.TargetInfo fishInfo, Dino_GroupBehavior gb, Dino_PoolView pv)
		{
			dinoInfo = fishInfo;
			this.gb = gb;
			this.pv = pv;

			// A unit that arrives with zero or negative life points is removed from its group and
			// destroyed at once.
			if (dinoInfo.lifePoint <= 0) {
				gb.RemoveDino (this);
				Destroy (this.gameObject);
			}
		}

		public void UpdateFade (float fadeValue)
		{
			if (_isDeath)
				return;
			
			foreach (var image in dinoImage) {
				Color color = image.color;
				color.a = fadeValue;

				image.color = color;
			}

			foreach (var shadow in dinoShadow) {
				Color color = shadow.color;
				// Shadows get half the alpha: a fadeValue of 0.8 gives a shadow alpha of 0.4.
				color.a = fadeValue / 2;

				shadow.color = color;
			}
		}

		public void Death (int playerId, Dino_TargetObject.TargetInfo deathTarget)
		{
			_isDeath = true;

			// Cancelling the pending flash reset first stops it from running after death.
			LeanTween.cancel (tweenId);

			foreach (var image in dinoImage) {
				image.color = Color.white;
			}

			Vector3 currentPosition = this.transform.position;
			Quaternion currentRotation = this.transform.rotation;

			// Reparents under the pool's fish holder while keeping world placement, then reapplies
			// the position and rotation saved above.
			transform.SetParent (pv.fishHolder.transform, true);

			this.gameObject.transform.position = currentPosition;
			this.gameObject.transform.rotation = currentRotation;

			// With every child collider disabled, the dying unit stops receiving collisions.
			foreach (Collider2D collider in this.gameObject.GetComponentsInChildren<Collider2D> ()) {
				collider.enabled = false;
			}

			Debug.Log (dinoInfo.targetType);
			pv.PlayDinoDeathSound (dinoInfo.targetType);

			// Trigger Item
			if (this.dinoInfo.targetType == 201) {
				// Item targets need the killer's gun view; if there is none, the method returns
				// here and the unit is neither removed nor destroyed.
				if (pv.GetGunView (playerId) == null)
					return;
				pv.GetGunView (playerId).EquipCrystal (this.transform);
				gb.RemoveDino (this);
				GameObject.Destroy (this.gameObject);
				return;
			} else if (this.dinoInfo.targetType == 202) {
				if (pv.GetGunView (playerId) == null)
					return;
				pv.GetGunView (playerId).EquipLaserGun (this.transform.position);
				gb.RemoveDino (this);
				GameObject.Destroy (this.gameObject);
				return;
			} else if (this.dinoInfo.targetType == 203) {
				if (pv.GetGunView (playerId) == null)
					return;
				pv.GetGunView (playerId).TriggerBombExplosion (this.transform.position);
				gb.RemoveDino (this);
				GameObject.Destroy (this.gameObject);
				return;
			} else {
				// Ordinary targets play their death animation. After 0.5 s the unit is removed
				// from its group and destruction is scheduled 5 s later. Meanwhile, from 2.0 s the
				// sprites fade from alpha 1 to 0 over 0.5 s, so the fade ends at 2.5 s, well
				// before the destroy at 5.5 s.
				foreach (var animator in dinoAnimator) {
					animator.Play ("death");
				}

				LeanTween.delayedCall (this.gameObject, 0.5f, () => {
					LeanTween.delayedCall (this.gameObject, 1.5f, () => {
						LeanTween.value (this.gameObject, 1f, 0f, 0.5f).setOnUpdate ((float value) => {
							foreach (var image in dinoImage) {
								image.color = new Color (1f, 1f, 1f, value);
							}

							foreach (var shadow in dinoShadow) {
								// The fade builds new colours, so shadows become black at half
								// alpha whatever their earlier tint.
								shadow.color = new Color (0f, 0f, 0f, value / 2);
							}
						});
					});
					gb.RemoveDino (this);
					Destroy (this.gameObject, 5f);
				});

				// Coins drop only when the local player made the kill and has a gun view; the gun
				// view's bet and the target payout, truncated to an int, go to the coin effect.
				if (playerId == pv.thisPlayerId) {
					if (pv.GetGunView (playerId) == null)
						return;
					GameObject coin = GameObject.Instantiate (pv.coinEffectPrefab, this.gameObject.transform.position, Quaternion.identity);
					coin.GetComponent<Dino_CoinDroping> ().Init (pv.GetGunView (playerId).betAmount, (int)deathTarget.payout, pv);
				}
			}
		}

		public void HitDinoEffect ()
		{
			// Cancels any earlier reset, so repeated hits restart the 0.1 s timer instead of
			// stacking resets.
			LeanTween.cancel (tweenId);

			foreach (var image in dinoImage) {
				image.color = new Color (1f, 0.5f, 0.5f, 1f);
			}

			// The tween id is kept so that a later hit or death can cancel this reset.
			this.tweenId = LeanTween.delayedCall (this.gameObject, 0.1f, () => {
				foreach (var image in dinoImage) {
					image.color = Color.white;
				}
			}).id;
		}
	}

}
