// Joined from MinoDex.BranoNex.CrabBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish9; Death with isMySelf added (as in Fish5) for this family's PoolView.
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish9
{
	/// <summary>
	/// Crab target that shows, fades out or dies with a payout, and hands its removal back to its
	/// CrabGroupBehavior.
	/// </summary>
	public class CrabBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;

		private Animator[] crabAnimator;
		private SpriteRenderer[] crabImage;
		private SpriteRenderer[] crabShadow;

		private CrabGroupBehavior gb;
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
			// Renderers tagged Shadow are kept apart so that Death can fade them as black while
			// the others fade as white.
			SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer> ();
			// Animators are collected from this object and its ancestors, so the appear, fadeout
			// and null states play on those too.
			crabAnimator = GetComponentsInParent<Animator> ();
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
			crabImage = img.ToArray ();
			crabShadow = shadow.ToArray ();

		}

		public void InitCrab (TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv,int fishId)
		{
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

			// A target that arrives with no life left is removed from the group at once.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveCrab (this);
			}
		}

		public void ShowAnimation ()
		{
			if (dimBg != null)
			{
				dimBg.SetActive (false);
			}

			_isDeath = false;
			LeanTween.cancel (tweenId);
			foreach (var item in crabAnimator)
			{
				item.speed = 1f;
				item.Play ("appear");
			}

			foreach (var renderer in crabImage)
			{
				renderer.color = new Color (1f, 1f, 1f, 1f);
			}

			// Colliders are re-enabled under each child transform, undoing the disabling done by
			// HideAnimation and Death.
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
			gb.RemoveCrab (this);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var item in crabAnimator)
			{
				item.speed = 1f;
				item.Play ("fadeout");
			}

			foreach (var renderer in crabImage)
			{
				renderer.color = new Color (1f, 1f, 1f, 1f);
			}

			// The 1 s value tween only times the end of the fadeout state; afterward each animator
			// is set to null and the group object is disabled.
			LeanTween.value (gameObject, 0f, 1f, 1f).setOnComplete (() => {
				foreach (var item in crabAnimator)
				{
					item.speed = 1f;
					item.Play ("null");
					gb.DisableGameObject ();
				}
			});
		}

		public void Death (int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
		{
			// The isMySelf flag is not used; both overloads die the same way.
			Death (playerId, deathInfo);
		}

		public void Death (int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;
			LeanTween.cancel (tweenId);
			foreach (var collider2D in gameObject.GetComponentsInChildren<Collider2D> ())
			{
				collider2D.enabled = false;
			}

			foreach (var renderer in crabImage)
			{
				renderer.color = Color.white;
			}

			foreach (var item in crabAnimator)
			{
				// Speed 0 freezes the current pose while the tween below fades images and shadows
				// from alpha 1 to 0 over 1 s; speed is restored before the null state plays.
				item.speed = 0f;
			}

			LeanTween.value (gameObject, 1f, 0f, 1f)
				.setOnUpdate ((t) => {
				foreach (var renderer in crabImage)
				{
					renderer.color = new Color (1f, 1f, 1f, t);
				}

				foreach (var shadow in crabShadow)
				{
					shadow.color = new Color (0f, 0f, 0f, t);
				}
			})
				.setOnComplete (() => {
				foreach (var item in crabAnimator)
				{
					item.speed = 1f;
					item.Play ("null");
					gb.DisableGameObject ();
				}
			});

			pv.ShowCrabPayout (deathInfo.payout, playerId);

			gb.RemoveCrab (this);

		}

		public void HitFishEffect ()
		{
			LeanTween.cancel (tweenId);
			// Green and blue rise from 0 to 1 over 0.7 s, so the crab flashes red and returns to
			// white; the stored id lets ShowAnimation, HideAnimation and Death cancel it.
			tweenId = LeanTween.value (gameObject, 0f, 1f, 0.7f)
				.setOnUpdate ((t) => {
				foreach (var renderer in crabImage)
				{
					renderer.color = new Color (1f, t, t, 1f);
				}

			}).id;
		}
	}
}
