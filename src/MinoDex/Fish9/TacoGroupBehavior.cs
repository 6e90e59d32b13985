/*
 * Shows a taco group only while the game time is inside its window, and keeps its registrations
 * with the PoolView and Fish_GameAreaBehavior in step. SpawnTaco registers the child TacoBehavior
 * with the pool and, after a 1 second tween, with the game area. RemoveTaco and DisableFish cancel
 * that tween and unregister the group from both.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
	public class TacoGroupBehavior : MonoBehaviour
	{
		public TargetObject tacoGroup { get; private set; }

		private PoolView pv;

		private Vector3 startPosition;
		private Vector3 endPosition;

		private bool swimCondition = false;

		private bool exist = false;

		private int tweenId;


		public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
		{
			// A reused component first removes the previous group's type from the game area.
			if(tacoGroup != null)
			{
				Fish_GameAreaBehavior gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
				gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
			}

			tacoGroup = targetGroup;
			pv = poolView;

			exist = true;
			TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
			tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
			// RemoveTaco and DisableFish set exist to false. If InitTaco leads to either of them,
			// registration is skipped.
			if (!exist)
				return;
			pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);
			// A 1 second value tween used as a delay. Its id lets removal cancel it before SetType
			// runs.
			tweenId = LeanTween.value(0, 1, 1).setOnComplete(() => {
				Fish_GameAreaBehavior gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
				gameArea.SetType(tacoGroup.targetInfo[0].targetId, tacoGroup.targetInfo[0].targetType, tacoArray);
			}).id;
			UpdateTacoGroupPosition(curGameTime);
		}

		internal void RemoveTaco(TacoBehavior tacoBehavior)
		{
			exist = false;
			LeanTween.cancel(tweenId);
			pv.RemoveTacoGroup(this);

			swimCondition = false;
			Fish_GameAreaBehavior gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
			gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
		}

		private void UpdateTacoGroupPosition(double currentTime)
		{
			//If the group exist
			if (exist)
			{
				//If the current time is between spawn time and sustain time
				if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
				{
					// The window is inclusive: with spawnTime 10 and sustainTime 5, times from 10
					// to 15 show the group. swimCondition makes ShowAnimation run once per
					// appearance.
					if(swimCondition == false)
					{
						EnableGameObject();

						TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
						tacoArray.ShowAnimation();
						swimCondition = true;
					}
				}
				else
				{
					// Also reached before spawnTime, so an early call removes the group.
					DisableFish();
				}
			}
		}

		public void SpeedUpGroupPosition() {
			DisableFish();

			Fish_GameAreaBehavior gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
			gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
		}
		private void DisableFish() {
			LeanTween.cancel(tweenId);
			pv.RemoveTacoGroup(this);

			Fish_GameAreaBehavior gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
			gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
			// HideAnimation runs only if the group was shown.
			if (swimCondition)
			{
				swimCondition = false;
				TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
				tacoArray.HideAnimation();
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

			// Cleared so the next update inside the window replays ShowAnimation.
			swimCondition = false;
		}


		public void SwimGroup(double curGameTime)
		{
			UpdateTacoGroupPosition(curGameTime);
		}
	}
}
