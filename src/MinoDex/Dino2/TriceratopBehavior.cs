/*
 * Drives a single triceratops boss target that appears with smoke and a fight sound. It can leave
 * in three ways: HideAnimation when the window closes, Death when it is killed, or RunAway, which
 * moves it toward destination. fishAnimator is filled from the Inspector rather than in Awake, and
 * its first entry's object is switched on in ShowAnimation and off in HideAnimation. tweenId
 * records only the run-away move, so later show, hide or death calls cancel that move first.
 */
using UnityEngine;

namespace MinoDex.Dino2
{

	public class TriceratopBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		public Animator[] fishAnimator;
		Animator[] childAnimator;

		SpriteRenderer[] images;

		TriceratopGroupBehavior gb;
		PoolView pv;

		Vector3 startPosition;
		Vector3 endPosition;
		int fishId;
		bool _isDeath = false;

		public AudioClip appearSfx;
		public AudioClip fightSfx;
		public AudioClip killedSfx;
		public float disableTime;

		public Animator animator;
		public Vector2 destination;
		public GameObject smokeEffectObj;
		public bool isDeath { get { return _isDeath; } }

		int tweenId = -1;

		bool delayBlood = false;
		float countBlood = 0f;
		public Vector3 bloodSize;

		void Awake()
		{
			var tempImages = GetComponentsInChildren<SpriteRenderer>();
			childAnimator = GetComponentsInChildren<Animator>();
			System.Collections.Generic.List<SpriteRenderer> tempList = new System.Collections.Generic.List<SpriteRenderer>();
			System.Collections.Generic.List<SpriteRenderer> tempAniList = new System.Collections.Generic.List<SpriteRenderer>();
			foreach (var img in tempImages)
			{
				// Renderers named Light or shadow are kept out of images, and so out of every
				// colour change.
				if (img.gameObject.name != "Light" && img.gameObject.name != "shadow")
				{
					tempList.Add(img);
				}
			}

			images = tempList.ToArray();
		}

		public void InitFish(TargetObject.TargetInfo fishInfo, TriceratopGroupBehavior gb, PoolView pv, int fishId)
		{
			fish = fishInfo;
			this.fishId = fishId;

			this.gb = gb;
			this.pv = pv;
			// Position is reset to the world origin here, and to the local origin again in
			// ShowAnimation, undoing any earlier run-away move.
			gameObject.transform.position = Vector3.zero;
			if (fish.lifePoint <= 0)
			{
				gb.RemoveFish(this);
			}
		}

		public void ShowAnimation()
		{
			_isDeath = false;

			smokeEffectObj.SetActive(true);
			LeanTween.cancel(tweenId);
			fishAnimator[0].gameObject.SetActive(true);
			gameObject.transform.localPosition = Vector3.zero;
			FishSfxController sfx = FindObjectOfType<FishSfxController>();
			sfx.PlayBossFish(appearSfx);
			// The fight sound follows four seconds after the appear sound.
			LeanTween.delayedCall(gameObject, 4.0f, () =>
			{
				FishSfxController fsfx = FindObjectOfType<FishSfxController>();
				fsfx.PlayBossFish(fightSfx,true);
            });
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

			fishAnimator[0].gameObject.SetActive(false);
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


			// After one second the animators go to the null state and the group object is
			// deactivated.
			LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() =>{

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
			Debug.Log("Death Animation");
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
			animator.Play("death");
			// Holds the frozen pose for 1.3 seconds while death plays, then fades alpha from 1 to
			// 0 over one second before restoring animator speed and deactivating the group.
			LeanTween.delayedCall(gameObject, 1.3f, () =>
			{
				LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((t) => {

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
				});
				
			});

			pv.ShowTriceratopPayout(deathInfo.payout, playerId);
			
			gb.RemoveFish(this);
		}

		public void RunAway()
		{
			// isDeath is also set by hide and death, so a target that is already leaving or dead
			// ignores this call; setting it here makes later RunAway calls do nothing too.
			if (isDeath)
			{
				return;
			}

			_isDeath = true;
			FishSfxController sfx = FindObjectOfType<FishSfxController>();
            sfx.StopBossFish();
            fishAnimator[0].Play("idle");
			smokeEffectObj.SetActive(false);
			// transform.rotation.z is the quaternion's z component, not an angle. When it is
			// negative, the x of destination is mirrored, so (12, 3) becomes (-12, 3); either move
			// takes 5 seconds.
			if (transform.rotation.z >= 0)
			{
				tweenId = LeanTween.move(gameObject, destination, 5).id;
			}
			else
			{
				tweenId = LeanTween.move(gameObject, new Vector2(-destination.x, destination.y), 5).id;
			}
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
			// Blood spawns at most once per half second: the flag blocks further hits until Update
			// has counted 0.5 seconds, and each copy is destroyed after the same 0.5 seconds.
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
