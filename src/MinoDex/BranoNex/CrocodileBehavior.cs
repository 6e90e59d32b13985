/*
 * Drives one crocodile target's visuals and lifecycle for CrocodileGroupBehavior. ShowAnimation
 * hides dimBg, plays appear and schedules a bite on the child animator list three seconds later.
 * HideAnimation and Death cancel that bite, disable colliders, remove the target from the group,
 * and after one second play null and deactivate the group. Death also freezes this object's
 * animators, fades everything out and shows the payout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex
{
	public class CrocodileBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;

		private Animator[] crocodileAnimator;
		private Animator[] crocodileChildAnimator;
		private SpriteRenderer[] crocodileImage;
		private SpriteRenderer[] crocodileShadow;

		private CrocodileGroupBehavior gb;
		private PoolView pv;

		private Vector3 startPosition;
		private Vector3 endPosition;
		private int tweenId = -1;
		private int childTweenId = -1;
		private AnimationCurve hitCurve;
		private bool _isDeath;
		public GameObject dimBg;

		public bool isDeath
		{
			get
			{
				return _isDeath;
			}
		}

		void Awake ()
		{
			SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer> ();
			crocodileAnimator = GetComponents<Animator> ();
			// GetComponentsInChildren also returns this object's own animators, so the delayed
			// bite plays on them as well as on children.
			crocodileChildAnimator = GetComponentsInChildren<Animator> ();
			hitCurve = new AnimationCurve ();
			hitCurve.AddKey (new Keyframe (0, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (0.6f, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (1, 1, 0, 0));

			List<SpriteRenderer> img = new List<SpriteRenderer> ();
			List<SpriteRenderer> shadow = new List<SpriteRenderer> ();

			foreach (var item in spriteRenderers)
			{
				if (item.tag == "Shadow")
				{
					shadow.Add (item);
				}
				else
				{
					img.Add (item);
				}
			}
			crocodileImage = img.ToArray ();
			crocodileShadow = shadow.ToArray ();

		}

		/// <summary>
		/// Stores the target data and owners; a target whose lifePoint is zero or below goes
		/// straight to the group's RemoveCrocodile.
		/// </summary>
		public void InitCrocodile (TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv,int fishId)
		{
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

			if (fish.lifePoint <= 0)
			{
				gb.RemoveCrocodile (this);
			}
		}

		public void ShowAnimation ()
		{
			_isDeath = false;

			if (dimBg != null)
			{
				dimBg.SetActive (false);
			}

			LeanTween.cancel (tweenId);
			foreach (var item in crocodileAnimator)
			{
				item.speed = 1f;
				item.Play ("appear");
			}

			// childTweenId is kept so that hiding or death within the three seconds can cancel the
			// bite before it starts.
			childTweenId =  LeanTween.delayedCall (gameObject, 3f, () => {
				foreach (var item in crocodileChildAnimator)
				{
					item.speed = 1f;
					item.Play ("bite");
				}			
			}).id;

			foreach (var renderer in crocodileImage)
			{
				renderer.color = new Color (1f, 1f, 1f, 1f);
			}

			// Only colliders on children and their descendants are re-enabled, not any on this
			// object itself.
			foreach (var childCount in gameObject.transform)
			{
				foreach (var collider2D in ((Transform)childCount).GetComponentsInChildren<Collider2D> ())
				{
					collider2D.enabled = true;
				}
			}
		}

		public void HideAnimation ()
		{
			_isDeath = true;
			LeanTween.cancel (tweenId);
			LeanTween.cancel (childTweenId);
			gb.RemoveCrocodile (this);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var renderer in crocodileImage)
			{
				renderer.color = new Color (1f, 1f, 1f, 1f);
			}

			// One-second timer tween; on completion this object's animators return to the null
			// state and the group object is deactivated.
			LeanTween.value (gameObject, 0f, 1f, 1f).setOnComplete (() => {
				foreach (var item in crocodileAnimator)
				{
					item.speed = 1f;
					item.Play ("null");
					gb.DisableGameObject ();
				}
			});

		}

		public void Death (int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;
			LeanTween.cancel (tweenId);
			LeanTween.cancel (childTweenId);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var renderer in crocodileImage)
			{
				renderer.color = Color.white;
			}

			foreach (var item in crocodileAnimator)
			{
				item.speed = 0f;
			}

			// Alpha falls from 1 to 0 over one second; at t = 0.25 bodies are 25% opaque white and
			// shadows 25% opaque black.
			LeanTween.value (gameObject, 1f, 0f, 1f).setOnUpdate ((t) => {

					foreach (var renderer in crocodileImage)
					{
						renderer.color = new Color (1f, 1f, 1f, t);
					}

					foreach (var shadow in crocodileShadow)
					{
						shadow.color = new Color (0f, 0f, 0f, t);
					}				
				}
				).setOnComplete (() => {
					foreach (var item in crocodileAnimator)
					{
						item.speed = 1f;
						item.Play ("null");
						gb.DisableGameObject ();
					}
				});

			pv.ShowCrocodilePayout (deathInfo.payout, playerId);

			gb.RemoveCrocodile (this);
		}

		public void HitFishEffect ()
		{
			LeanTween.cancel (tweenId);
			// Green and blue climb from 0 to 1 over 0.7 s, from pure red at the hit back to white;
			// the id lets a later hit or state change cancel it.
			tweenId = LeanTween.value (gameObject, 0f, 1f, 0.7f)
				.setOnUpdate ((t) => {
				foreach (var renderer in crocodileImage)
				{
					renderer.color = new Color (1f, t, t, 1f);
				}

			}).id;
		}
	}
}
