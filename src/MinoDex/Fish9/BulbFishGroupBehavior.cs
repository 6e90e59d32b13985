// Joined from MinoDex.BranoNex.BulbFishGroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish9; stunTime / EnableStunEffect added (as in Fish5).
using UnityEngine;

namespace MinoDex.Fish9
{
	/// <summary>
	/// Drives one bulb fish through its life: SpawnBulbFish registers it, each SwimGroup call
	/// compares the game time to the group's spawn window, and leaving the window or
	/// SpeedUpGroupPosition unregisters it.
	/// </summary>
	public class BulbFishGroupBehavior : MonoBehaviour
	{
		public TargetObject bulbFishGroup { get; private set; }
		private PoolView pv;
		private bool swimCondition;
		/// <summary>
		/// Set by SpawnBulbFish and cleared by RemoveBulbFish and DisableBulbFish; while false,
		/// position updates do nothing.
		/// </summary>
		private bool exist = false;
		public bool isStun;
		/// <summary>
		/// Seconds subtracted from the game time on every update once a stun sets it; it holds
		/// until the next spawn sets it back to 0.
		/// </summary>
		public double stunTime;

		public void SpawnBulbFish (PoolView poolView, TargetObject targetGroup, double curGameTime)
		{
			exist = true;
			bulbFishGroup = targetGroup;
			pv = poolView;
			stunTime = 0;

			BulbFishBehavior bfb = GetComponentInChildren<BulbFishBehavior> ();
			bfb.InitBulbFish (bulbFishGroup.targetInfo [0], this, pv,bulbFishGroup.groupId);
			// If exist was cleared while the child was being initialised, the fish is not
			// registered with the pool or the game area.
			if (!exist)
				return;
			pv.AddBulbFish (bulbFishGroup.targetInfo [0].targetId, bfb);

			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.SetType (bulbFishGroup.targetInfo [0].targetId, bulbFishGroup.targetInfo [0].targetType, bfb);

			UpdateBulbFishGroupPosition (curGameTime);
		}

		internal void RemoveBulbFish (BulbFishBehavior bulbFishBehavior)
		{
			pv.RemoveBulbFishGroup (this);
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.RemoveType (bulbFishBehavior.fish.targetId);
			exist = false;
		}

		private void UpdateBulbFishGroupPosition (double currentTime)
		{
			if (exist)
			{
				if (isStun)
				{
					isStun = false;
				}
				// Subtracting the stun time delays the window end: with spawnTime 100, sustainTime
				// 30 and a stun of 10, game time 135 counts as 125 and the fish stays.
				if (stunTime > 0)
				{
					currentTime = currentTime - stunTime;
				}
				// The window is inclusive at both ends; before spawnTime neither branch runs and
				// the fish waits unshown.
				if (currentTime >= bulbFishGroup.spawnTime && currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
				{
					// swimCondition makes ShowAnimation play once per visible period instead of on
					// every update.
					if (!swimCondition)
					{
						EnableGameObject ();
						BulbFishBehavior b = GetComponentInChildren<BulbFishBehavior> ();
						b.ShowAnimation ();
						swimCondition = true;
					}				
				}
				else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
				{
					// After the window the target is removed; exist becomes false, so later
					// calls do nothing until it is spawned again.
					DisableBulbFish ();
				}
			}
		}

		public void SpeedUpGroupPosition ()
		{
			DisableBulbFish ();
			BulbFishBehavior b = GetComponentInChildren<BulbFishBehavior> ();
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.RemoveType (b.fish.targetId);
		}

		private void DisableBulbFish ()
		{
			pv.RemoveBulbFishGroup (this);
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			BulbFishBehavior b = GetComponentInChildren<BulbFishBehavior> ();
			gameAreaBehavior.RemoveType (b.fish.targetId);
			if (swimCondition)
			{
				swimCondition = false;
				b.HideAnimation ();
			}
			exist = false;
		}

		public void EnableGameObject ()
		{
			gameObject.SetActive (true);
		}

		public void DisableGameObject ()
		{
			gameObject.SetActive (false);
			// Clearing swimCondition lets a later window play ShowAnimation again.
			swimCondition = false;
		}

		/// <summary>
		/// Stun (weapon 12): the group's clock is held back 10 s, as for the other boss groups.
		/// </summary>
		public void EnableStunEffect ()
		{
			isStun = true;
			stunTime = 10;
		}

		public void SwimGroup (double curGameTime)
		{
			UpdateBulbFishGroupPosition (curGameTime);
		}
	}
}
