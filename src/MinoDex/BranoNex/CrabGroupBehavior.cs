/*
 * Tracks one crab target's life window against game time. SpawnCrab links the child CrabBehavior,
 * registers it with PoolView and the game area, and checks the time; SwimGroup re-checks it
 * afterwards. Within [spawnTime, spawnTime + sustainTime] the object is activated and
 * ShowAnimation runs once, guarded by swimCondition. Past the window the crab is unregistered and
 * hidden. exist is set on spawn and cleared by RemoveCrab and DisableCrab.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
	public class CrabGroupBehavior : MonoBehaviour
	{
		public TargetObject crabGroup { get; private set; }
		private PoolView pv;
		private bool swimCondition;
		private bool exist = false;

		public void SpawnCrab (PoolView poolView, TargetObject targetGroup, double curGameTime)
		{
			exist = true;
			crabGroup = targetGroup;
			pv = poolView;

			CrabBehavior cb = GetComponentInChildren<CrabBehavior> ();
			cb.InitCrab (crabGroup.targetInfo [0], this, pv,crabGroup.groupId);
			// InitCrab can already have removed a dead crab and cleared exist, so registration is
			// skipped.
			if (!exist)
				return;
			pv.AddCrab (crabGroup.targetInfo [0].targetId, cb);

			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.SetType (crabGroup.targetInfo [0].targetId, crabGroup.targetInfo [0].targetType, cb);

			UpdateCrabGroupPosition (curGameTime);
		}

		internal void RemoveCrab (CrabBehavior crabBehavior)
		{
			pv.RemoveCrabGroup (this);
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.RemoveType (crabBehavior.fish.targetId);
			exist = false;
		}

		private void UpdateCrabGroupPosition (double currentTime)
		{
			if (exist)
			{
				// With spawnTime 20 and sustainTime 8, times 20 through 28 show the crab; 28.5
				// takes the removal branch.
				if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
				{
					if (!swimCondition)
					{
						EnableGameObject ();
						CrabBehavior c = GetComponentInChildren<CrabBehavior> ();
						c.ShowAnimation ();
						swimCondition = true;
					}				
				}
				else if (currentTime > crabGroup.spawnTime + crabGroup.sustainTime)
				{
					// Passing the window clears exist, so nothing runs again until the next spawn.
					DisableCrab ();
				}
			}
		}

		/// <summary>
		/// Ends the crab's window now, whatever the game time.
		/// </summary>
		public void SpeedUpGroupPosition ()
		{
			DisableCrab ();
			CrabBehavior c = GetComponentInChildren<CrabBehavior> ();
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			gameAreaBehavior.RemoveType (c.fish.targetId);
		}

		private void DisableCrab ()
		{
			pv.RemoveCrabGroup (this);
			Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior> ();
			CrabBehavior c = GetComponentInChildren<CrabBehavior> ();
			gameAreaBehavior.RemoveType (c.fish.targetId);
			// HideAnimation runs only for a crab that was shown.
			if (swimCondition)
			{
				swimCondition = false;
				c.HideAnimation ();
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
			swimCondition = false;
		}

		public void SwimGroup (double curGameTime)
		{
			UpdateCrabGroupPosition (curGameTime);
		}
	}
}
