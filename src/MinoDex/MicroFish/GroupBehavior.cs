/*
 * Moves a group of child fish along a straight route over a timed window. SpawnGroup binds each
 * target entry to a child FishBehavior, registers it with the pool view and takes start and end
 * points from the route. SwimGroup is then called with the game time and returns true once the
 * window has passed. SpeedUpGroupPosition sends the group to its end in three seconds and then
 * disables it, and RemoveFish drops one fish and removes the group from the pool view when none
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish{

	public class GroupBehavior : MonoBehaviour {
		private Animator 	groupAnimator;
		private PoolView 	pv;
		private List<FishBehavior> fishList;

		private Vector3 	startPosition;
		private Vector3 	endPosition;
		private bool 		isSwimming;
		public bool 		isSpecial;
		public bool 		isDebug;
		public TargetObject group { get; private set; }
		private Fish_GameAreaBehavior gameArea;
		private void Awake() {
			groupAnimator = transform.GetChild(0).GetComponent<Animator>();
		}
		
		public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC) {
			isSwimming  = true;
			group 		= targetGroup;
			pv 			= poolView;
			fishList 	= new List<FishBehavior>();

			List<FishBehavior> tempList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>());
			if(isDebug) {
				Debug.Log("1: "+ targetGroup.targetInfo.Length);
			}
			for(int i = 0; i<targetGroup.targetInfo.Length; i++) {
				int index = 0;
				if(isDebug) {
					Debug.Log("2: "+ tempList.Count);
				}
				// The last remaining child whose FishType matches the entry wins; if none matches,
				// index stays 0 and the first child is taken. Every remaining child is
				// re-initialised in each pass, so a child keeps the entry of the pass that picked
				// it.
				for(int j = 0; j<tempList.Count; j++) {
					if(isDebug) {
						Debug.Log("3: "+tempList[j].FishType +" / " +targetGroup.targetInfo[i].targetType);
						Debug.Log("4: " +group.targetInfo[i].targetId);
					}
					if(tempList[j].FishType == targetGroup.targetInfo[i].targetType) {
						index = j;
					}
					tempList[j].InitFish(group.targetInfo[i], this, pv);
				}
				if(!fishList.Contains(tempList[index]))
					fishList.Add(tempList[index]);
				pv.AddFish(group.targetInfo[i].targetId, tempList[index]);
				// Taking the picked child out stops later entries from reusing it; more entries
				// than children would index an empty list.
				tempList.RemoveAt(index);
			}
			RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);

			startPosition = path.start;
			endPosition = path.end;
			transform.parent = pv.fishHolder.transform;

			if(!rotateC) {
				transform.localScale = Vector3.one;
			}else {
				transform.localScale = new Vector3(1,-1,1);
			}

			// Turns the group from "up" toward the route, negated when heading right: start (0,0)
			// to end (1,1) gives 45°, so -45°.
			transform.rotation = Quaternion.Euler(0f, 0f, (endPosition.x-startPosition.x > 0?-1:1) * Vector2.Angle(endPosition-startPosition , Vector2.up));
			UpdateGroupPosition(curGameTime);
		}

		private bool UpdateGroupPosition(double currentTime) {
			if(isSpecial) {
				transform.position = Vector3.zero;
				return false;
			}
			if(currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime){
				// Linear interpolation. With spawnTime 10, sustainTime 4 and time 12 the fraction
				// is 0.5, the route's midpoint.
				transform.localPosition = startPosition + (endPosition-startPosition) * (float)((currentTime-group.spawnTime)/group.sustainTime);
				gameObject.SetActive(true);
			}else if(currentTime < group.spawnTime) {
				DisableFish();
			}else {
				return true;
			}
			return false;
		}

		public void SpeedUpGroupPosition() {
			if(!isSwimming)
				return;
			// Clearing the flag first makes any later call return early, so the tween starts only
			// once.
			isSwimming = false;
			if(groupAnimator != null) {
				groupAnimator.speed = 3;
			}

			foreach(FishBehavior p in fishList) {
				if(p != null) {
					p.SpeedUpAnimation();
					if(gameArea == null) {
						gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
					}
					gameArea.RemoveType(p.fish.targetId);
				}
			}
			LeanTween.moveLocal(gameObject , endPosition, 3).setOnComplete(DisableFish);
		}

		private void DisableFish() {
			transform.localPosition = startPosition;
			foreach(FishBehavior p in fishList) {
				if(p != null) {
					if(gameArea == null) {
						gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
					}
					gameArea.RemoveType(p.fish.targetId);
				}
			}
			gameObject.SetActive(false);
		}

		public bool SwimGroup(double curGameTime) {
			return UpdateGroupPosition(curGameTime);
		}

		public void RemoveFish(FishBehavior fb) {
			foreach(FishBehavior p in fishList) {
				if(p == fb) {
					if(gameArea == null) {
						gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
					}
					gameArea.RemoveType(p.fish.targetId);
				}	
			}
			fishList.Remove(fb);
			if(fishList.Count == 0) {
				pv.RemoveGroup(this);
			}
		}
	}
}
