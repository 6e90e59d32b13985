/*
 * Handles a net that collects the target ids of everything it overlaps and, after 0.1 seconds,
 * reports them in one HitUnit call on its GunView, then destroys itself. OnTriggerEnter2D handles
 * colliders tagged "Fish", checking for FishBehavior and four dinosaur behaviours. It plays each
 * hit effect and records ids only when the gun is the player's own. Update then sends the id list
 * with bulletId and thisGunType.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Dino2
{
	public class NetBehavior : MonoBehaviour {
		private List<int> hitFishList = new List<int>();
		public long bulletId = -1;
		public double betAmount;
		public int thisGunType;

		public GunView gv;		

		float timer = 0.1f;

		void Awake(){
			hitFishList = new List<int>();
		}

		// Update is called once per frame
		void Update () {
			timer -= Time.deltaTime;
			// If no id was ever recorded, as with another player's gun, this method neither
			// reports nor destroys the net.
			if(timer <= 0 && hitFishList.Count > 0 ){
				gv.HitUnit(1, thisGunType , hitFishList.ToArray(), bulletId);
				Destroy(gameObject);
			}
		}

		void OnTriggerEnter2D(Collider2D other) {

			if (other.tag == "Fish") {
				FishBehavior b = other.GetComponent<FishBehavior> ();
				// Ids are recorded only for the player's own gun, so for other guns the Contains
				// check never blocks, and re-entering a target replays its effect.
				if (b != null && !hitFishList.Contains (b.fish.targetId)) {
					//hit
					if(gv.myOwnGun){
						hitFishList.Add(b.fish.targetId);
					}
					b.HitFishEffect();
				}

				// GetComponentInParent also searches parent objects, so a collider on a child part
				// of a large dinosaur still finds its behaviour.
				BrachiosaurusBehavior bra = other.GetComponentInParent<BrachiosaurusBehavior> ();
				if (bra != null && !hitFishList.Contains (bra.fish.targetId)) {
					//hit
					if(gv.myOwnGun){
						hitFishList.Add(bra.fish.targetId);
					}
					bra.HitFishEffect();
				}
				PteranodonBehavior pteranodon = other.GetComponentInParent<PteranodonBehavior> ();
				if (pteranodon != null && !hitFishList.Contains (pteranodon.fish.targetId)) {
					//hit
					if(gv.myOwnGun){
						hitFishList.Add(pteranodon.fish.targetId);
					}
					pteranodon.HitFishEffect();
				}
				TriceratopBehavior triceratopBehavior = other.GetComponentInParent<TriceratopBehavior> ();
				if (triceratopBehavior != null && !hitFishList.Contains (triceratopBehavior.fish.targetId)) {
					//hit
					if(gv.myOwnGun){
						hitFishList.Add(triceratopBehavior.fish.targetId);
					}
					triceratopBehavior.HitFishEffect();
				}
				TrexBehavior trex = other.GetComponentInParent<TrexBehavior> ();
				if (trex != null && !hitFishList.Contains (trex.fish.targetId)) {
					//hit
					if(gv.myOwnGun){
						hitFishList.Add(trex.fish.targetId);
					}
					trex.HitFishEffect();
				}
			}
		}
	}
}
