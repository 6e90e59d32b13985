/*
 * Short-lived hit area left by a stopped drill bullet. It collects ids of targets entering its
 * trigger, then sends them to the gun in one HitUnit call and disables its Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Dino2
{

	public class Fish_DrillNetBehavior : MonoBehaviour {
		public double betAmount;
		public int thisGunType;	
		public GunView gv;
		public long bulletId = -1;
		private List<int> hitFishList;
		/// <summary>
		/// Seconds to collect hits before the first report is allowed.
		/// </summary>
		private float timer = 0.1f;
		private bool myOwnGun;
		
		// Use this for initialization
		void Start () 
		{
			hitFishList = new List<int> ();
		}

		void Update () {
			timer -= Time.deltaTime;
			// Once the timer expires, the whole list is sent once and updates stop.
			if (timer <= 0 && hitFishList.Count>0 && gv.myOwnGun) {
				gv.HitUnit (1.0f, thisGunType, hitFishList.ToArray(), bulletId);
				enabled = false;
			}
		}

		void OnTriggerEnter2D (Collider2D other)
		{
			// Five behaviour kinds are checked independently. Ids are stored only for the owning
			// gun, while every gun plays the hit effect, so for other guns repeats are not
			// filtered.
			if (other.tag == "Fish") {
				FishBehavior fb = other.GetComponentInParent<FishBehavior> ();
				if (fb != null && !hitFishList.Contains(fb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fb.fish.targetId);
					}
					fb.HitFishEffect ();
				}

				PteranodonBehavior fPt = other.GetComponentInParent<PteranodonBehavior> ();
				if (fPt != null && !hitFishList.Contains(fPt.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fPt.fish.targetId);
					}
					fPt.HitFishEffect ();
				}

				BrachiosaurusBehavior fBs = other.GetComponentInParent<BrachiosaurusBehavior> ();
				if (fBs != null && !hitFishList.Contains(fBs.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fBs.fish.targetId);
					}
					fBs.HitFishEffect ();
				}

				TrexBehavior fTr = other.GetComponentInParent<TrexBehavior> ();
				if (fTr != null && !hitFishList.Contains(fTr.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fTr.fish.targetId);
					}
					fTr.HitFishEffect ();
				}

				TriceratopBehavior fTc = other.GetComponentInParent<TriceratopBehavior> ();
				if (fTc != null && !hitFishList.Contains(fTc.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fTc.fish.targetId);
					}
					fTc.HitFishEffect ();
				}

			}
		}
	}
}
