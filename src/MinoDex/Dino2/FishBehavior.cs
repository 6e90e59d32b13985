/*
 * Runs one fish inside a swimming group. Awake splits the child sprite renderers into body and
 * shadow sets by the "Shadow" tag. InitFish stores the target data, the owning group and the pool
 * view, so it must run before any exit method, since they all use gb or pv. SpeedUpAnimation
 * handles a fish that leaves without being killed: it speeds up the animators, fades the fish out
 * and then asks the group to drop it. Death either gives the killer's gun a special weapon and
 * destroys the fish at once, or plays the death animation, drops coins, fades the fish out and
 * destroys it after 5 s. HitFishEffect spawns blood, and Update limits that to once per 0.5 s.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino2
{
	public class FishBehavior : MonoBehaviour
	{
		[SerializeField]
		private int fishType;

		/// <summary>
		/// Target data assigned by InitFish; its lifePoint is checked there and its targetId is
		/// read by the group when clearing game area types.
		/// </summary>
		public TargetObject.TargetInfo fish;
		private SpriteRenderer[] fishImage;
		private SpriteRenderer[] fishShadow;
		private Animator[] fishAnimator;
		private GroupBehavior gb;
		private PoolView pv;
		/// <summary>
		/// Passed to LeanTween.cancel on death and speed-up; starts at -1.
		/// </summary>
		private int tweenId = -1;
		private Vector3 startPosition;
		private Vector3 endPosition;
		private AnimationCurve hitCurve;
		private bool _isDeath;
		private Fish_GameAreaBehavior gameArea;

		public bool hasBlood;
		public Vector3 bloodSize;

		public AudioClip deathSfx;

		public int FishType
		{
			get {return fishType;}
		}

		public bool isDeath{
			get{ return _isDeath;}
		}

		/// <summary>
		/// delayBlood and countBlood throttle HitFishEffect: a hit sets them and Update clears them
		/// after 0.5 s.
		/// </summary>
		private bool delayBlood;
		private float countBlood;
		void Awake()
		{
			// Looked up once because Death calls RemoveType on it.
			gameArea = FindObjectOfType<Fish_GameAreaBehavior> ();

			SpriteRenderer[] temp = GetComponentsInChildren<SpriteRenderer>();
			fishAnimator = GetComponentsInChildren<Animator>();

			hitCurve = new AnimationCurve ();
			hitCurve.AddKey (new Keyframe (0, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (0.6f, 0.3f, 0, 0));
			hitCurve.AddKey (new Keyframe (1, 1f, 0, 0));

			// Sets LeanTween's tween capacity before any tween in this class is created.
			LeanTween.init (999);

			List<SpriteRenderer> fishList = new List<SpriteRenderer> ();
			List<SpriteRenderer> shadowList = new List<SpriteRenderer> ();

			// Body and shadow renderers are kept apart so a fade can tint bodies white (1,1,1,a)
			// and shadows black (0,0,0,a) while only alpha drops.
			foreach (SpriteRenderer s in temp) {
				if (s.tag == "Shadow") {
					shadowList.Add (s);
				} else {
					fishList.Add (s);
				}
			}

			fishImage = fishList.ToArray ();
			fishShadow = shadowList.ToArray ();
		}

		public void InitFish (TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv)
		{
			this.fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

			// A fish with no life points left is returned to its group straight away; if that
			// empties the group's list, the pool view removes the whole group.
			if (fish.lifePoint <= 0) {
				gb.RemoveFish (this);
			}
		}

		public void SpeedUpAnimation()
		{
			// Set before the early return, so isDeath reads true even if nothing else runs.
			_isDeath = true;

			if (this.gameObject == null) return;

			// An animator speed of 3 plays the exit animation three times as fast.
			for (int i = 0; i < fishAnimator.Length; i++) {
				if (fishAnimator [i] != null) {
					fishAnimator [i].speed = 3;
				}
			}
			LeanTween.cancel (tweenId);

			// Colliders are disabled so the leaving fish can no longer be hit.
			Collider2D [] cc = this.gameObject.GetComponentsInChildren<Collider2D> ();
			for (int i = 0; i < cc.Length; i++) {
				if (this.gameObject != null) {
					cc [i].enabled = false;
				}
			}

			// Alpha goes from 1 to 0 over 0.5 s, and on completion the group drops this fish.
			LeanTween.value (this.gameObject, 1f, 0f, 0.5f)
				.setOnUpdate (delegate(float value) {
					for(int i=0;i<fishImage.Length;i++){
						fishImage[i].color = new Color(1,1,1,value);
					}
					for(int i=0;i<fishShadow.Length;i++){
						fishShadow[i].color = new Color(0,0,0,value);
					}

				})
				.setOnComplete(delegate() {
					gb.RemoveFish(this);
				});

			// Types above 200 stop the super-weapon loop sound when they leave.
			if(fishType>200){
				FishSfxController fsc = FindObjectOfType<FishSfxController>();
				fsc.StopSuperWeaponLoop();
			}
		}

		public void Death(int playerId, TargetObject.TargetInfo deathFish)
		{
			// The game area type is cleared first, so it happens even when the player is unknown.
			gameArea.RemoveType (deathFish.targetId);
			_isDeath = true;
			LeanTween.cancel (tweenId);
			if(fishType>200){
				FishSfxController fsc = FindObjectOfType<FishSfxController>();
				fsc.StopSuperWeaponLoop();
			}
            if (this.gameObject == null) return;

			Collider2D [] cc = this.gameObject.GetComponentsInChildren<Collider2D> ();
			for (int i = 0; i < cc.Length; i++) {
				cc [i].enabled = false;
			}
			// Resets the body tint to opaque white.
			for (int i = 0; i < fishImage.Length; i++) {
				fishImage[i].color = Color.white;
			}

			// For an unknown player the colliders are off, but no reward, animation or destroy
			// happens.
			if (!pv.playerDict.ContainsKey (playerId)) {
				return;
			}
				
			pv.CheckVoDeathPrefab (deathFish.targetType);

			// seatId is 1-based, so seatId 3 selects gunList[2].
			int seat = pv.playerDict [playerId].seatId - 1;
			// Types 201, 202 and 203 give the killing seat's gun a drill, a laser gun or a bomb
			// explosion at this position, and the fish is destroyed immediately with no death
			// animation.
			if (deathFish.targetType == 201) {
				pv.gunList [seat].EquipDrill ();

				if (this.gameObject != null) {
					Destroy (this.gameObject);
				}
			} else if (deathFish.targetType == 202) {
				pv.gunList [seat].EquipLaserGun ();

				if (this.gameObject != null) {
					Destroy (this.gameObject);
				}
			} else if (deathFish.targetType == 203) {
				pv.gunList [seat].TriggerBombExplosion (transform.position);

				if (this.gameObject != null) {
					Destroy (this.gameObject);
				}
			} else {
				// The fish is reparented to fishHolder so it stops following its group, and the
				// saved pose is reapplied so the body stays where it died.
				Vector3 tempPos = transform.position;
				Quaternion tempRot = transform.rotation;

				transform.SetParent (pv.fishHolder.transform, true);
				for(int i=0;i<fishAnimator.Length;i++){
					fishAnimator[i].Play ("death");
				}
				gameObject.transform.position = tempPos;
				gameObject.transform.rotation = tempRot;

				// The coin drop appears at the fish and gets the seat, that seat's bet value and
				// the payout truncated to int.
				GameObject txtObject = Instantiate (pv.coinDropPrefab);
				txtObject.GetComponent<Dino_CoinDroping> ().Init (seat,pv.gunList[seat].BetValue, (int)deathFish.payout, pv);
				txtObject.transform.position = this.gameObject.transform.position;

				// Timeline from the kill: the death animation starts now, the fade runs from 1.5 s
				// to 2.0 s, and the object is destroyed at 5 s.
				if (this.gameObject != null) {
					Destroy (this.gameObject, 5);
				}
				LeanTween.delayedCall (this.gameObject, 1.5f, delegate() {
					LeanTween.value (this.gameObject, 1f, 0f, 0.5f)
						.setOnUpdate (delegate(float value) {for(int i=0;i<fishImage.Length;i++){fishImage[i].color = new Color(1,1,1,value);}
							for(int i=0;i<fishShadow.Length;i++){fishShadow[i].color = new Color(0,0,0,value);}});
				});

			}
		}

		/// <summary>
		/// Counts 0.5 s after a blood effect, then allows HitFishEffect to run again.
		/// </summary>
		void Update()
		{
			if (delayBlood) {
				countBlood += Time.deltaTime;
				if (countBlood >= 0.5f) {
					countBlood = 0;
					delayBlood = false;
				}
			}
		}

		public void HitFishEffect()
		{

			if (delayBlood)
				return;
			
			delayBlood = true;
			countBlood = 0;

			// The blood is placed at the fish but parented to the fish's parent, scaled by
			// bloodSize and removed after 0.5 s.
			GameObject bloodObj = Instantiate (pv.GetBloodPrefab());

			bloodObj.transform.position = this.gameObject.transform.position;
			bloodObj.transform.parent = this.gameObject.transform.parent;
			bloodObj.transform.localScale = bloodSize;

			Destroy (bloodObj, 0.5f);
		}
	}
}
