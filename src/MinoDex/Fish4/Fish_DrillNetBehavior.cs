/*
 * Collects the ids of targets that touch this drill net and, after a short delay, reports them to
 * the gun view in a single hit call. Trigger entries add each target's id to a list at most once
 * and play that target's hit effect. Update counts a timer down and, once it has run out, sends
 * the list if the list is non-empty and the gun is the player's own. Ids are only recorded for the
 * own gun, so for any other gun nothing is sent and only the effects play.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
	public class Fish_DrillNetBehavior : MonoBehaviour 
	{
		//ref
		public GunView gv;
		// var
		public double betAmount;
		public int thisGunType;
		public long bulletId = -1;
		/// <summary>
		/// Seconds counted down in Update before the collected ids may be reported; targets hit
		/// within this time go out together in one call.
		/// </summary>
		private float timer = 0.1f;

		
		#region System function & Event function
		
		private void Start()
		{
			hitFishList = new System.Collections.Generic.List<int>();
		}
		
		/// <summary>
		/// Once the timer reaches zero the id list is sent once and this component stops updating.
		/// </summary>
		private void Update()
		{
			timer -= Time.deltaTime;
			if(timer <= 0)
			{
                // While the list is empty or the gun isn't the player's own, the component stays
                // enabled and checks again every frame, so the first hit that arrives after the
                // timer has run out is sent at once.
                if(hitFishList.Count > 0 && gv.myOwnGun)
                {
				    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
				    enabled = false;
                }
			}
		}
		
		/// <summary>
		/// Distinct target ids hit by this net, passed to HitUnit as an array.
		/// </summary>
		private System.Collections.Generic.List<int> hitFishList;
		private void OnTriggerEnter2D(Collider2D other)
		{
			if(other.tag == "Fish")
			{
				var f = other.GetComponentInParent<FishBehavior>();
                // Each of the eight behavior kinds is checked in turn on the same collider, and a
                // target is skipped when its id is already in the list. For a gun that isn't the
                // player's own no id is stored, so this check never blocks and the effect plays on
                // every entry.
                if(f != null && !hitFishList.Contains(f.fish.targetId))
                {
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(f.fish.targetId);
                    }
					f.HitFishEffect();
				}
				
				var t = other.GetComponentInParent<TacoBehavior>();
				if(t != null && !hitFishList.Contains(t.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(t.fish.targetId);
                    }
					t.HitFishEffect();
				}
				
				var d = other.GetComponentInParent<DragonBehavior>();
				if(d != null && !hitFishList.Contains(d.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(d.fish.targetId);
                    }
					d.HitFishEffect();
				}
				
				var c = other.GetComponentInParent<CrabBehavior>();
				if(c != null && !hitFishList.Contains(c.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(c.fish.targetId);
                    }
					c.HitFishEffect();
				}
				
				var b = other.GetComponentInParent<BulbFishBehavior>();
				if(b != null && !hitFishList.Contains(b.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(b.fish.targetId);
                    }
					b.HitFishEffect();
				}
				
				var crd = other.GetComponentInParent<CrocodileBehavior>();
				if(crd != null && !hitFishList.Contains(crd.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
                        hitFishList.Add(crd.fish.targetId);
					}
					crd.HitFishEffect();
				}
				
				var d2 = other.GetComponentInParent<Dragon2Behavior>();
				if(d2 != null && !hitFishList.Contains(d2.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(d2.fish.targetId);
                    }
					d2.HitFishEffect();
				}

				var tt = other.GetComponentInParent<TurtleBehavior>();
				if(tt != null && !hitFishList.Contains(tt.fish.targetId))
				{
                    if(gv.myOwnGun)
                    {
					    hitFishList.Add(tt.fish.targetId);
                    }
					tt.HitFishEffect();
				}
			}
		}
		#endregion System function & Event function
	}
}
