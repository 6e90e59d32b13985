/*
 * Drives a single T-rex boss target. Its group calls InitFish, then ShowAnimation when the time
 * window opens, and then HideAnimation when the window closes or Death when the target is killed.
 * Both end paths disable colliders, drop the target through the group, and finish with a LeanTween
 * callback that plays the null state and deactivates the group object. HitFishEffect adds blood at
 * most once per half second, and PlayRoar plays a random roar clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino2
{
	public class TrexBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		Animator[] fishAnimator;
		Animator[] childAnimator;

		SpriteRenderer[] images;

		TrexGroupBehavior gb;
		PoolView pv;

		Vector3 startPosition;
		Vector3 endPosition;
		int fishId;
		bool _isDeath = false;

		public AudioClip killedSfx;
		public AudioClip appearSfx;
		public AudioClip[] roarSfx;
		public AudioClip runSfx;

		public bool isDeath { get { return _isDeath; } }

		int tweenId = -1;

		bool delayBlood = false;
		float countBlood = 0f;
		public Vector3 bloodSize;
		void Awake()
		{
			var tempImages = GetComponentsInChildren<SpriteRenderer>();
			fishAnimator = GetComponents<Animator>();
			childAnimator = GetComponentsInChildren<Animator>();
			List<SpriteRenderer> tempList = new List<SpriteRenderer>();
			List<SpriteRenderer> tempAniList = new List<SpriteRenderer>();
			foreach (var img in tempImages)
			{
				// Renderers named Light or shadow keep their own colour during the fades below.
				if (img.gameObject.name != "Light" && img.gameObject.name != "shadow")
				{
					tempList.Add(img);
				}
			}

			images = tempList.ToArray();
		}

		public void InitFish(TargetObject.TargetInfo fishInfo, TrexGroupBehavior gb, PoolView pv, int fishId)
		{
			fish = fishInfo;
			this.fishId = fishId;

			this.gb = gb;
			this.pv = pv;

			// A target already at zero life is dropped at once, and the group sees its cleared
			// exist flag and stops spawning.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveFish(this);
			}
		}

		public void ShowAnimation()
		{
			_isDeath = false;

			LeanTween.cancel(tweenId);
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

			FishSfxController sfx = FindObjectOfType<FishSfxController>();
			sfx.PlayBossFish(runSfx);
			foreach (var anim in fishAnimator)
			{
				anim.speed = 1;
				anim.Play("fadeout");
			}

			foreach (var img in images)
			{
				// Sets RGB to white and keeps each renderer's current alpha.
				img.color = new Color(1, 1, 1, img.color.a);
			}


			// Waits 1.5 seconds, half a second longer than the other bosses' hide, before
			// switching to the null state and deactivating the group.
			LeanTween.value(gameObject, 0, 1, 1.5f).setOnComplete(() =>
			{

				foreach (var anim in fishAnimator)
				{
					anim.speed = 1;
					anim.Play("null");
					gb.DisableGameObject();
				}
            });
		}




		public void Death(int playerId, TargetObject.TargetInfo deathInfo)
		{
			
			_isDeath = true;

			LeanTween.cancel(tweenId);
			gameObject.GetComponent<Dino_ShakeCamera>().Reset();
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
			// Unlike the pteranodon, the fade from alpha 1 to 0 starts at once and lasts one
			// second, with the animators held at speed 0 until it ends.
			LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((t) => {

				foreach (var img in images)
				{
					img.color = new Color(1, 1, 1, t);
				}
			}).setOnComplete(() => {

				foreach (var anim in fishAnimator)
				{
					anim.speed = 1;
					anim.Play("null");
					gb.DisableGameObject();
				}
			});

			// The payout appears right away, while the fade is still running.
			pv.ShowTrexPayout(deathInfo.payout, playerId);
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
			if (delayBlood)
			{
				return;
			}
			delayBlood = true;
			countBlood = 0;
			GameObject blood = Instantiate(pv.GetBloodPrefab());
			// The blood is placed at the target's position but parented to the target's parent, so
			// it does not follow the target; it is destroyed after 0.5 seconds, matching the
			// throttle.
			blood.transform.position = gameObject.transform.position;
			blood.transform.parent = gameObject.transform.parent;
			blood.transform.localScale = bloodSize;
			Destroy(blood, 0.5f);
		}
		public void PlayRoar()
		{
			FishSfxController sfx = FindObjectOfType<FishSfxController>();
			// Random.Range with int bounds excludes the upper bound, so with three clips the index
			// is 0, 1 or 2.
			sfx.PlayBossFish(roarSfx[UnityEngine.Random.Range(0, roarSfx.Length)]);

		}
	}
}
