/*
 * Owns one T-rex target while it is on the play area. SpawnFish registers the target with PoolView
 * and the game area, optionally flips the group upside down, and checks its time window; SwimGroup
 * repeats that check with each new game time. exist marks the target as registered, and
 * swimCondition marks that its show animation ran, so ShowAnimation fires once per spawn and
 * HideAnimation only follows a show.
 */
using UnityEngine;


namespace MinoDex.Dino2
{
	public class TrexGroupBehavior : MonoBehaviour
	{
		public TargetObject fishGroup { get; private set; }
		PoolView pv;

		bool swimCondition = false;
		bool exist = false;

		public void SpawnFish(PoolView poolView, TargetObject targetGroup, double curGameTime,bool rotateC)
		{

			exist = true;
			this.fishGroup = targetGroup;
			this.pv = poolView;

			var invader = GetComponentInChildren<TrexBehavior>();
			invader.InitFish(fishGroup.targetInfo[0], this, pv, fishGroup.groupId);
			// Stops here if InitFish found no life left and its RemoveFish call cleared exist.
			if (!exist)
			{
				return;
			}
			pv.AddBoss(fishGroup.targetInfo[0].targetId,invader);
			pv.CheckVoPrefab(fishGroup.targetInfo[0].targetType);
			
			// When rotateC is set, the group is mirrored vertically with a y scale of -1. Otherwise
			// the scale is set back to 1, so a reused object does not keep the flip.
			if (rotateC)
			{
				transform.localScale = new Vector3(1, -1, 1);
			}
			else
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			fishGameAreaBehavior.SetType(fishGroup.targetInfo[0].targetId, fishGroup.targetInfo[0].targetType, invader);
		
			UpdatefishGroupPosition(curGameTime);
		}

		internal void RemoveFish(TrexBehavior fishBehavior)
		{
			pv.RemoveBossGroup(this);
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			fishGameAreaBehavior.RemoveType(fishBehavior.fish.targetId);

			exist = false;
		}

		void UpdatefishGroupPosition(double currentTime)
		{
			if (exist)
			{
				// With spawnTime 50 and sustainTime 20, the target shows once at any time from 50
				// to 70; the guard below keeps later calls in that range from replaying the show.
				if ((currentTime) >= fishGroup.spawnTime && (currentTime) <= (fishGroup.spawnTime + fishGroup.sustainTime))
				{
					if (!swimCondition)
					{
						EnableGameObject();
						TrexBehavior onlyFish = GetComponentInChildren<TrexBehavior>();
						onlyFish.ShowAnimation();
						swimCondition = true;
					}
				}
				else if (currentTime > fishGroup.spawnTime + fishGroup.sustainTime)
				{
					// Reached only after the window, so a call made too
					// early leaves the boss waiting.
					DisableBoss();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			// Ends the target immediately without looking at the game time.
			DisableBoss();
			TrexBehavior onlyFish = GetComponentInChildren<TrexBehavior>();
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			fishGameAreaBehavior.RemoveType(onlyFish.fish.targetId);
		}

		void DisableBoss()
		{
			pv.RemoveBossGroup(this);
            
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			TrexBehavior onlyFish = GetComponentInChildren<TrexBehavior>();
			fishGameAreaBehavior.RemoveType(onlyFish.fish.targetId);
			pv.CheckVoLeavePrefab(onlyFish.fish.targetType);
			// Only a shown target plays the hide animation, which in turn deactivates the group
			// after its tween.
			if (swimCondition)
			{
				swimCondition = false;
				onlyFish.HideAnimation();

			}
			exist = false;
		}

		public void EnableGameObject()
		{
			gameObject.SetActive(true);
		}


		public void DisableGameObject()
		{
			gameObject.SetActive(false);
			// Cleared so that the next spawn of this reused object can show again.
			swimCondition = false;

		}

		public void SwimGroup(double curGameTime)
		{
			UpdatefishGroupPosition(curGameTime);
		}

	}
}
