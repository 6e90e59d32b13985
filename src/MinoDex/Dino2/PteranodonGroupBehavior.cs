/*
 * Owns one pteranodon target while it is on the play area. SpawnFish registers the target with
 * PoolView and the game area, and SwimGroup passes the current game time so the target is shown
 * once inside its window and retired after it. exist marks a registered target, and swimCondition
 * marks that the show animation ran, so ShowAnimation fires once and HideAnimation only follows a
 * show.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	public class PteranodonGroupBehavior : MonoBehaviour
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

			var invader = GetComponentInChildren<PteranodonBehavior>();
			invader.InitFish(fishGroup.targetInfo[0], this, pv, fishGroup.groupId);
			// InitFish may already have called RemoveFish, which clears exist, so a target with no
			// life left is not registered.
			if (!exist)
			{
				return;
			}
			pv.AddBoss(fishGroup.targetInfo[0].targetId,invader);

			pv.CheckVoPrefab(fishGroup.targetInfo[0].targetType);
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			fishGameAreaBehavior.SetType(fishGroup.targetInfo[0].targetId, fishGroup.targetInfo[0].targetType, invader);


			UpdatefishGroupPosition(curGameTime);
		}

		internal void RemoveFish(PteranodonBehavior fishBehavior)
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
				// Example: with spawnTime 100 and sustainTime 30, the target shows at any time
				// from 100 to 130 inclusive; before 100 nothing happens, and after 130 it is
				// retired.
				if ((currentTime) >= fishGroup.spawnTime && (currentTime) <= (fishGroup.spawnTime + fishGroup.sustainTime))
				{
					if (!swimCondition)
					{
						EnableGameObject();
						PteranodonBehavior onlyFish = GetComponentInChildren<PteranodonBehavior>();
						onlyFish.ShowAnimation();
						swimCondition = true;
					}
				}
				else if ((currentTime) > (fishGroup.spawnTime + fishGroup.sustainTime))
				{
					DisableBoss();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			// Retires the target at once, whatever the current game time.
			DisableBoss();
			PteranodonBehavior onlyFish = GetComponentInChildren<PteranodonBehavior>();
			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			fishGameAreaBehavior.RemoveType(onlyFish.fish.targetId);
		}

		void DisableBoss()
		{
			pv.RemoveBossGroup(this);
			pv.ResetDimBackground();

			Fish_GameAreaBehavior fishGameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
			PteranodonBehavior onlyFish = GetComponentInChildren<PteranodonBehavior>();
			fishGameAreaBehavior.RemoveType(onlyFish.fish.targetId);
			pv.CheckVoLeavePrefab(onlyFish.fish.targetType);
			// A target that was never shown skips the hide animation, so it is not deactivated
			// through the hide tween.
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
			// Cleared so that a reused group can show its target again.
			swimCondition = false;

		}

		public void SwimGroup(double curGameTime)
		{
			UpdatefishGroupPosition(curGameTime);
		}

	}
}
