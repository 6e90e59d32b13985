/*
 * Drives a drill projectile through three phases: full-speed flight for a fixed time, a slowdown,
 * and a stop that leaves a net behind. Init sets the gun, bet, shot id, ownership and direction.
 * Update reports collected target ids to the gun once per frame, moves the bullet, and finally
 * spawns a Fish_DrillNetBehavior and calls SuperWeaponFinish. OnTriggerEnter2D reflects the
 * direction off walls and collects targets it touches while flight time remains.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Dino2
{
	public class Fish_DrillBulletBehavior : MonoBehaviour {
		private GunView gv;
		public GameObject netPrefab;
		public ParticleSystem imbueParticle;
		public ParticleSystem trailParticle;
		public AudioClip explodeSfx;
		public AudioClip[] bounceSfx;

		[SerializeField]
		private float speed = 20f;
		private bool moving;
		private Vector3 direction;
		private float currentSpeed;
		private int _bulletType = 3;
		/// <summary>
		/// Seconds of full-speed flight, counted down in Update; targets register only while it is
		/// above zero.
		/// </summary>
		private float duration = 6.0f;
		private double betAmount;
		/// <summary>
		/// Index into bounceSfx; it wraps to 0 after the last clip, so three clips play 0,1,2,0.
		/// </summary>
		private int bounceSoundIndex;
		private long bulletShotId;
		private bool ownBullet;
		public GameObject particleExplode;

		public int bulletType {
			get { return _bulletType; }
		}

		/// <summary>
		/// Ids hit but not yet sent to the gun; Update empties it after each HitUnit call.
		/// </summary>
		private List<int> fishHitList = new List<int>();
		/// <summary>
		/// Ids hit since the last wall bounce; a target in either list is skipped, so it counts
		/// once per leg.
		/// </summary>
		private List<int> fishAllHitList = new List<int>();

		void Start()
		{
			fishHitList = new List<int>();
			fishAllHitList = new List<int>();
			currentSpeed = speed;
		}

		public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, 
			long bulletId, bool ownBullet, bool rotate)
		{
			
			this.gv = gunView;
			direction = movingDirection;
			moving = true;

			this.transform.localEulerAngles = new Vector3(0f,0f,this.transform.localEulerAngles.z);
			this.betAmount = betAmount;
			this.bulletShotId = bulletId;
			this.ownBullet = ownBullet;

			// Vector2.Angle is unsigned (0 to 180), so the sign comes from x. For example,
			// direction (1,0) gives 90 and becomes -90 without rotate, or +90 with rotate,
			// matching the negated up vector that Fish_DrillEffect passes in that case.
			float angle = Vector2.Angle(movingDirection, Vector2.up);
			if(!rotate){
				this.transform.rotation = Quaternion.Euler(0,0, (this.direction.x < 0 ? 1 : -1) *angle);
			}else{
				this.transform.rotation = Quaternion.Euler(0,0, (this.direction.x < 0 ? -1 : 1) *angle);
			} 
		}

		void Update()
		{
			// Hits are batched into one HitUnit call per frame with gun type 4. Only the owner's
			// bullet reports; other bullets only play effects.
			if (fishHitList.Count > 0 && ownBullet) {
				gv.HitUnit(1.0f, 4, fishHitList.ToArray(), bulletShotId);
				fishHitList.Clear ();
			}

			if(moving)
			{
				if(duration > 0)
				{
					duration -= Time.deltaTime;
					this.transform.position += direction * currentSpeed * Time.deltaTime;
					// This is true on the single frame when duration crosses zero, so the trail
					// stops and the delayed explosion visual and sound are scheduled once.
					if(duration < 0)
					{
						trailParticle.Stop();
						LeanTween.delayedCall(this.gameObject, 2.55f, ()=>{
							imbueParticle.gameObject.SetActive(true);
							imbueParticle.Play();
							FishSfxController fsc = FindObjectOfType<FishSfxController>();
							fsc.PlaySfxAudio(explodeSfx);
						});
					}
				}
				else if(currentSpeed > 0)
				{
					// Loses speed/4 per second, so with speed 20 it reaches zero after 4 seconds.
					currentSpeed -= Time.deltaTime * speed / 4;
					this.transform.position += direction * currentSpeed * Time.deltaTime;
				}
				else {
					// Final phase: the net spawns at scale 3 with the same gun, bet, gun type 4
					// and bullet id. It lives 2 seconds, while this bullet is destroyed at the end
					// of the frame.
					GameObject net = GameObject.Instantiate (netPrefab);
					net.transform.localScale = new Vector3 (3f, 3f, 3f);
					net.transform.position = this.gameObject.transform.position;
					Fish_DrillNetBehavior drillNet = net.GetComponentInChildren<Fish_DrillNetBehavior> ();
					drillNet.gv = gv;
					drillNet.betAmount = betAmount;
					drillNet.thisGunType = 4;
					drillNet.bulletId = bulletShotId;

					Destroy (this.gameObject);
					Destroy (net, 2.0f);

					gv.SuperWeaponFinish();
				}
			}
		}

		void OnTriggerEnter2D (Collider2D other)
		{
			if(other.tag == "Wall")
			{
				// Clearing this lets targets already hit be hit again after the bounce.
				fishAllHitList.Clear();

				// Walls named Left or Right flip x and move the bullet onto their first child's x.
				// Any other wall flips y and uses that child's y.
				if(other.name.Contains("Left") || other.name.Contains("Right"))
				{
					this.direction = new Vector3(-this.direction.x, this.direction.y, this.direction.z);
					this.transform.position += new Vector3(other.transform.GetChild(0).position.x - this.transform.position.x, 0, 0);
				}
				else
				{
					this.direction = new Vector3(this.direction.x, -this.direction.y, this.direction.z);
					this.transform.position += new Vector3(0, other.transform.GetChild(0).position.y - this.transform.position.y, 0);
				}

				float angle = Vector2.Angle(this.direction, Vector2.up);
				// The rotation uses the non-rotate sign rule whatever flag Init received.
				this.transform.rotation = Quaternion.Euler(0,0, (this.direction.x < 0 ? 1 : -1) *angle);

				FishSfxController fsc = FindObjectOfType<FishSfxController>();
				fsc.PlaySfxAudio(bounceSfx[bounceSoundIndex++]);
				if(bounceSoundIndex >= bounceSfx.Length) { bounceSoundIndex = 0; }
			}
			else if(other.tag == "Fish" && this.duration > 0)
			{
				if (other.GetComponentInParent<FishBehavior> () != null) {
					FishBehavior fb = other.GetComponentInParent<FishBehavior> ();
					if (fb != null && fishAllHitList!=null && fishHitList!=null &&
						!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId)) {
						if (ownBullet) {
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}
				}

				if (other.GetComponentInParent<BrachiosaurusBehavior> () != null) {
					BrachiosaurusBehavior fb = other.GetComponentInParent<BrachiosaurusBehavior> ();
					if (fb != null && fishAllHitList!=null && fishHitList!=null &&
						!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId)) {
						if (ownBullet) {
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}
				}

				if (other.GetComponentInParent<PteranodonBehavior> () != null) {
					PteranodonBehavior fb = other.GetComponentInParent<PteranodonBehavior> ();
					if (fb != null && fishAllHitList!=null && fishHitList!=null &&
						!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId)) {
						if (ownBullet) {
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}
				}

				// Triceratops and T-rex lookups start from the transform root rather than from the
				// collider.
				if (other.transform.root.GetComponentInParent<TriceratopBehavior> () != null) {
					TriceratopBehavior fb = other.transform.root.GetComponentInParent<TriceratopBehavior> ();
					if (fb != null && fishAllHitList!=null && fishHitList!=null &&
						!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId)) {
						if (ownBullet) {
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}
				}

				if (other.transform.root.GetComponentInParent<TrexBehavior> () != null) {
					TrexBehavior fb = other.transform.root.GetComponentInParent<TrexBehavior> ();
					if (fb != null && fishAllHitList!=null && fishHitList!=null &&
						!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId)) {
						if (ownBullet) {
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}
				}
			}
		}
	}
}
