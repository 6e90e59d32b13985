/*
 * Drives a single pteranodon boss target through its life. Its group calls InitFish, then
 * ShowAnimation when the time window opens, and then either HideAnimation when the window closes
 * or Death when the target is killed. Both end paths disable colliders, have the group drop the
 * target from PoolView and the game area, and finish with a LeanTween callback that deactivates
 * the group object. tweenId holds the pending tween so that a later show or end can cancel it
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino2
{
	public class PteranodonBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		public Animator groupAnimator;
		Animator[] fishAnimator;
		Animator[] childAnimator;

		SpriteRenderer[] images;

		PteranodonGroupBehavior gb;
		PoolView pv;

		Vector3 startPosition;
		Vector3 endPosition;
		int fishId;
		bool _isDeath = false;

		public AudioClip killedSfx;
		public AudioClip appearSfx;
		public Animator animator;

		public bool isDeath { get { return _isDeath; } }

		int tweenId = -1;

		bool delayBlood = false;
		float countBlood = 0f;
		public Vector3 bloodSize;

		void Awake()
		{
			// Renderers named Light or shadow are left out of images, so the colour and alpha
			// changes below never touch them.
			var tempImages = GetComponentsInChildren<SpriteRenderer>();
			fishAnimator = GetComponents<Animator>();
			childAnimator = GetComponentsInChildren<Animator>();
			List<SpriteRenderer> tempList = new List<SpriteRenderer>();
			List<SpriteRenderer> tempAniList = new List<SpriteRenderer>();
			foreach (var img in tempImages)
			{
				if (img.gameObject.name != "Light" && img.gameObject.name != "shadow")
				{
					tempList.Add(img);
				}
			}

			images = tempList.ToArray();
		}

		public void InitFish(TargetObject.TargetInfo fishInfo, PteranodonGroupBehavior gb, PoolView pv, int fishId)
		{
			fish = fishInfo;
			this.fishId = fishId;

			this.gb = gb;
			this.pv = pv;

			// A target that arrives with zero or fewer life points is removed at once; the group
			// checks its exist flag right after this call and stops spawning.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveFish(this);
			}
		}

		public void ShowAnimation()
		{
			_isDeath = false;

			// Cancelling first stops a pending fade from an earlier hide or death, which would
			// otherwise deactivate the group after this show.
			LeanTween.cancel(tweenId);
			// Death sets the group animator to speed 0, so it is restored here.
			groupAnimator.speed = 1;
			FishSfxController sfx = FindObjectOfType<FishSfxController>();
			sfx.PlayBossFish(appearSfx);
			foreach (var anim in fishAnimator)
			{
				anim.speed = 1;
				anim.Play("appear");
			}

			foreach (var img in images)
			{
				img.color = new Color(1, 1, 1, 1);
			}

			foreach (var col in gameObject.GetComponentsInChildren<Collider2D>())
			{
				col.enabled = true;
			}

		}

		public void HideAnimation()
		{
			_isDeath = true;

			LeanTween.cancel(tweenId);
			gb.RemoveFish(this);

			foreach (var col in gameObject.GetComponentsInChildren<Collider2D>())
			{
				col.enabled = false;
			}


			foreach (var anim in fishAnimator)
			{
				anim.speed = 1;
				anim.Play("fadeout");
			}

			foreach (var img in images)
			{
				img.color = new Color(1, 1, 1, img.color.a);
			}


			// After one second the animators switch to the null state and the group object is
			// deactivated, which also clears the group's swimCondition.
			tweenId = LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() => {

				foreach (var anim in fishAnimator)
				{
					anim.speed = 1;
					anim.Play("null");
					gb.DisableGameObject();
				}
			}).id;
		}

		public void Death(int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;

			LeanTween.cancel(tweenId);

			foreach (var col in gameObject.GetComponentsInChildren<Collider2D>())
			{
				col.enabled = false;
			}

			foreach (var img in images)
			{ 
				img.color = Color.white;
			}

			foreach (var anim in fishAnimator)
			{
				anim.speed = 0;
			}

			pv.CheckVoDeathPrefab(deathInfo.targetType);
			groupAnimator.speed = 0;
			animator.Play("death");
			// Runs in two stages: a 1.3 second hold on the frozen pose while death plays, then a
			// one second fade of alpha from 1 to 0, about 2.3 seconds in all. tweenId is
			// reassigned to the inner tween, so a cancel hits whichever stage is still pending.
			tweenId = LeanTween.delayedCall(gameObject, 1.3f, () =>
			{
				tweenId = LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((t) => {

					foreach (var img in images)
					{
						img.color = new Color(1, 1, 1, t);
					}
				}).setOnComplete(() => {

					foreach (var anim in fishAnimator)
					{
						anim.speed = 1;
						gb.DisableGameObject();
					}
				}).id;
			}).id;

			pv.ShowPteranodonPayout(deathInfo.payout, playerId);
			gb.RemoveFish(this);
		}

		void Update()
		{

			if (delayBlood)
			{
				countBlood += Time.deltaTime;
				if (countBlood >= 0.5f)
				{
					countBlood = 0;
					delayBlood = false;
				}
			}
		}

		public void HitFishEffect()
		{
			// Hits within half a second of the last blood add none; Update counts deltaTime and
			// clears the flag at 0.5 seconds, when Destroy also removes this copy.
			if (delayBlood)
			{
				return;
			}
			delayBlood = true;
			countBlood = 0;
			GameObject blood = Instantiate(pv.GetBloodPrefab());
			blood.transform.position = gameObject.transform.position;
			blood.transform.parent = gameObject.transform.parent;
			blood.transform.localScale = bloodSize;
			Destroy(blood, 0.5f);
		}
	}
}
