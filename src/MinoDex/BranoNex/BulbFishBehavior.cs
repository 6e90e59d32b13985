/*
 * Drives one bulb fish target's visuals and lifecycle for BulbFishGroupBehavior. ShowAnimation
 * restores full colour, enables colliders and plays appear. HideAnimation and Death disable
 * colliders, remove the target from its group, and after one second play null and deactivate the
 * group object. Death also freezes the animators, fades everything out and shows the payout
 * through PoolView. HitFishEffect runs a red-to-white tint that tweenId lets any later state
 * cancel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex
{
	public class BulbFishBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		public GameObject selfLight;

		private Animator[] bulbFishAnimator;
		private SpriteRenderer[] bulbFishImage;
		private SpriteRenderer[] bulbFishShadow;

		private BulbFishGroupBehavior gb;
		private PoolView pv;

		private Vector3 startPosition;
		private Vector3 endPosition;
		private int tweenId = -1;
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
			// Only animators on this object itself are collected, not those on children.
			bulbFishAnimator = GetComponents<Animator> ();
			hitCurve = new AnimationCurve ();
			hitCurve.AddKey (new Keyframe (0, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (0.6f, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (1, 1, 0, 0));

			List<SpriteRenderer> img = new List<SpriteRenderer> ();
			List<SpriteRenderer> shadow = new List<SpriteRenderer> ();

			foreach (var item in spriteRenderers)
			{
				// Renderers on an object named Light go into neither list, so tints and fades
				// never change them.
				if (item.gameObject.name != "Light")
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
			}
			bulbFishImage = img.ToArray ();
			bulbFishShadow = shadow.ToArray ();

		}

		/// <summary>
		/// A target with no life points left is removed from the group at once, which clears the
		/// group's exist flag before registration.
		/// </summary>
		public void InitBulbFish (TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv,int fishId)
		{
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

			if (fish.lifePoint <= 0)
			{
				gb.RemoveBulbFish (this);
			}
		}

		public void ShowAnimation ()
		{
			_isDeath = false;
			// Cancelling tweenId stops a running hit tint so it cannot overwrite the colours reset
			// below.
			LeanTween.cancel (tweenId);
			foreach (var item in bulbFishAnimator)
			{
				item.speed = 1f;
				item.Play ("appear");
			}

			foreach (var renderer in bulbFishImage)
			{
				renderer.color = new Color (1f, 1f, 1f, 1f);
			}

			foreach (var shadow in bulbFishShadow)
			{
				shadow.color = new Color (0f, 0f, 0f, 1f);
			}

			// Colliders on this object itself are not touched, only those on its children and
			// their descendants.
			foreach (var childCount in gameObject.transform)
			{
				foreach (var collider2D in ((Transform)childCount).GetComponentsInChildren<Collider2D> ())
				{
					collider2D.enabled = true;
				}
			}

			if (selfLight != null)
			{
				selfLight.SetActive (true);
			}

			if (dimBg != null)
			{
				dimBg.SetActive (false);
			}
		}

		public void HideAnimation ()
		{
			_isDeath = true;
			LeanTween.cancel (tweenId);
			gb.RemoveBulbFish (this);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var item in bulbFishAnimator)
			{
				item.speed = 1f;
				item.Play ("fadeout");
			}

			foreach (var renderer in bulbFishImage)
			{
				renderer.color = new Color (1f, 1f, 1f, renderer.color.a);
			}

			// A one-second dummy tween acts as a timer; on completion the animators return to the
			// null state and the group object is deactivated.
			LeanTween.value (gameObject, 0f, 1f, 1f).setOnComplete (() => {
				foreach (var item in bulbFishAnimator)
				{
					item.speed = 1f;
					item.Play ("null");
					gb.DisableGameObject ();
				}
			});

			if (selfLight != null)
			{
				selfLight.SetActive (false);
			}

			if (dimBg != null)
			{
				dimBg.SetActive (true);
			}
		}

		public void Death (int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;
			LeanTween.cancel (tweenId);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var renderer in bulbFishImage)
			{
				renderer.color = Color.white;
			}

			foreach (var item in bulbFishAnimator)
			{
				item.speed = 0f;
			}

			// Alpha falls from 1 to 0 over one second; at t = 0.5 bodies are half-transparent
			// white and shadows half-transparent black.
			LeanTween.value (gameObject, 1f, 0f, 1f)
				.setOnUpdate ((t) => {
					foreach (var renderer in bulbFishImage)
					{
						renderer.color = new Color (1f, 1f, 1f, t);
					}

					foreach (var shadow in bulbFishShadow)
					{
						shadow.color = new Color (0f, 0f, 0f, t);
					}
				})
				.setOnComplete (() => {
					foreach (var item in bulbFishAnimator)
					{
						item.speed = 1f;
						item.Play ("null");
						gb.DisableGameObject ();
					}
				});

			pv.ShowBulbFishPayout (deathInfo.payout, playerId);

			gb.RemoveBulbFish (this);

			if (selfLight != null)
			{
				selfLight.SetActive (false);
			}

			if (dimBg != null)
			{
				dimBg.SetActive (true);
			}
		}

		public void HitFishEffect ()
		{
			LeanTween.cancel (tweenId);
			// Green and blue rise from 0 to 1 over 0.7 s, so the body starts pure red and returns
			// to white.
			tweenId = LeanTween.value (gameObject, 0f, 1f, 0.7f)
				.setOnUpdate ((t) => {
					foreach (var renderer in bulbFishImage)
					{
						renderer.color = new Color (1f, t, t, 1f);
					}

				}).id;
		}
	}
}
