/*
 * Places a group of fish on screen and moves it over time, given a spawn time and duration from a
 * TargetObject. SpawnGroup must run first: it pairs child FishBehaviours with target entries,
 * registers them with the PoolView and picks one of two modes from the path id. Ids starting with
 * "P" play a pattern animation on the specialAnim animators, with mirroring; other ids move
 * straight from the path's start to its end. SwimGroup is then called each tick with the game
 * time, and the group reports when its time span is over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9 {
	
	public class GroupBehavior :MonoBehaviour {

		Animator		groupAnimator;
		PoolView		pv;
		/// <summary>
		/// Fish assigned to this group; emptying it through RemoveFish removes the group from the
		/// pool.
		/// </summary>
		List<FishBehavior> fishList;
		Vector3 startPosition;
		Vector3 endPosition;
		public string pathId = string.Empty;
		public TargetObject group { get; private set; }
		/// <summary>
		/// Set by SpawnGroup and cleared by SpeedUpGroupPosition, so the speed-up runs only once
		/// per spawn.
		/// </summary>
		bool isSwimming;
		public Animator[] specialAnim;
		/// <summary>
		/// Stays true once set, so a later non-"P" spawn reuses the fixed placement and never reads
		/// a route.
		/// </summary>
		public bool isSpecialG;
		public float randomZaxis;
        public bool isStun;
        public double stunTime;
        public Fish_GameAreaBehavior gameArea;

		// Use this for initialization
		void Awake(){
			groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            // Random depth between 0 and 50, applied as local z each update to stagger overlapping
            // groups.
            randomZaxis = Random.Range(0.0f, 50.0f);
        }

		public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC, Fish_GameAreaBehavior _gameArea ) {
            gameArea = _gameArea;
			isSwimming = true;
			group = targetGroup;
			pv = poolView;
			fishList = new List<FishBehavior>();
			List<FishBehavior> groupDic = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));
			
			for(int i=0; i<targetGroup.targetInfo.Length; i++){
				// Takes the last remaining child whose FishType matches; if none match, the first
				// remaining child is used.
				int index = 0;
				for(int j=0; j<groupDic.Count; j++){
					if(groupDic[j].FishType == targetGroup.targetInfo[i].targetType){
						index = j;
					}
                    groupDic[j].InitFish(group.targetInfo[i], this, pv, gameArea);
                }
                if (!fishList.Contains(groupDic[index]))
                {
                    fishList.Add(groupDic[index]);
                }
				pv.AddFish(group.targetInfo[i].targetId, groupDic[index]);
                // Removing the chosen child stops a later entry from claiming the same fish.
                groupDic.RemoveAt(index);
			}
			
			pathId = targetGroup.pathId;
			if(pathId.Substring(0, 1) == "P") {

				// The second segment selects the mirroring and the third the animation pattern:
				// for "P_2_5" the scale is (-1,1,1), or (-1,-1,1) when rotateC, and state "5"
				// plays with pattern 5.
				string[] temp = targetGroup.pathId.Split('_');
				if(temp[1] == "1") {
					if(!rotateC) {
						transform.localScale = new Vector3(1, 1, 1);
					}else {
						transform.localScale = new Vector3(1, -1, 1);
					}
                }else if(temp[1] == "2") {
					if(!rotateC) {
						transform.localScale = new Vector3(-1, 1, 1);
					}else {
						transform.localScale = new Vector3(-1, -1, 1);
					}
                }else if(temp[1] == "3") {
					if(!rotateC) {
						transform.localScale = new Vector3(-1, -1, 1);
					}else {
						transform.localScale = new Vector3(1, 1, 1);
					}
                }else if(temp[1] == "4") {
					if(!rotateC) {
						transform.localScale = new Vector3(1, -1, 1);
					}else {
						transform.localScale = new Vector3(1, 1, 1);
					}
                }

				for(int i = 0; i < specialAnim.Length; i++) {
					if(curGameTime == group.spawnTime) {
						specialAnim[i].SetInteger("pattern", int.Parse(temp[2]));
						specialAnim[i].Play(temp[2]);
					}else {
						if(specialAnim[i].gameObject.activeInHierarchy) {
							specialAnim[i].SetInteger("pattern", int.Parse(temp[2]));
							// Starts part way through when joining late: spawn 10, sustain 20, now
							// 15 gives normalized time 0.25.
							specialAnim[i].Play(temp[2], 0, (float)((curGameTime - group.spawnTime) / group.sustainTime));
						}
                    }

				}
				isSpecialG = true;
				transform.parent = pv.fishHolder.transform;
				transform.localPosition = Vector3.zero;
			}else {
				if(isSpecialG) {
					transform.parent = pv.fishHolder.transform;
					transform.localPosition = Vector3.zero;
				}else {
					RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
					startPosition = path.start;
					endPosition = path.end;
					transform.parent = pv.fishHolder.transform;
					if(!rotateC) {
						transform.localScale = Vector3.one;
					}else {
						transform.localScale = new Vector3(1, -1, 1);
					}
                    // Turns local up along the path: from (0,0) to (1,1) the angle is 45, and
                    // since x grows the rotation is -45.
                    transform.rotation = Quaternion.Euler(0.0f, 0.0f, ((endPosition.x - startPosition.x) > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));
                    UpdateGroupPosition(curGameTime);
				}

			}

		}

        public void EnableStunEffect()
        {
            isStun = true;
            // UpdateGroupPosition clears the stun on its next call but keeps subtracting this
            // value from the time.
            stunTime = 10;
            for (int i = 0; i < specialAnim.Length; ++i)
            {
                specialAnim[i].speed = 0.0f;
            }
            for (int i = 0; i < fishList.Count; ++i)
            {
                fishList[i].EnableStunEffect();
             }
               
        }

        public void DisableStunEffect()
        {
            isStun = false;
            for (int i = 0; i < specialAnim.Length; ++i)
            {
                specialAnim[i].speed = 1f;
            }


            for (int i = 0; i < fishList.Count; ++i)
            {
                fishList[i].DisableStunEffect();
            }
        }

		/// <summary>
		/// Needs a path id with at least three '_' segments, as "P" ids have.
		/// </summary>
		public string GetSpecialPathId() {
			string[] temp = pathId.Split('_');
			return temp[2];
        }

        /// <summary>
        /// Returns true only once the time is past spawnTime + sustainTime; before spawnTime the
        /// group is hidden.
        /// </summary>
        bool UpdateGroupPosition(double currentTime)
        {
            if (isStun)
            {
                DisableStunEffect();

            }
            if (stunTime > 0)
            {
                currentTime = currentTime - stunTime;
            }
               
			if(currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime) {
				if(!isSpecialG) {
					// Linear move: start (0,0), end (10,0), spawn 0, sustain 10, time 5 gives
					// (5,0).
					transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
                }
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);
				gameObject.SetActive(true);
			}else if(currentTime < group.spawnTime) {
				DisableFish();
			}else {
				return true;
			}
			return false;
		}

		public void SpeedUpGroupPosition() {
			if(!isSwimming) {
				return;
			}
			isSwimming = false;
			if(groupAnimator != null) {
				groupAnimator.speed = 3;
			}
			foreach(FishBehavior fb in fishList) {
				if(fb != null) {
					fb.SpeedUpAnimation();
					Fish_GameAreaBehavior gm = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
					gm.RemoveType(fb.fish.targetId);
				}
			}
			// After the three-second tween, DisableFish hides the group and resets it to its
			// start.
			LeanTween.moveLocal(gameObject, endPosition, 3.0f).setOnComplete(DisableFish);
		}

		private void DisableFish() {
			transform.localPosition = startPosition;
			gameObject.SetActive(false);
			foreach(FishBehavior fb in fishList) {
				if(fb != null) {
					Fish_GameAreaBehavior gm = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
					gm.RemoveType(fb.fish.targetId);
				}
			}
		}

		public bool SwimGroup(double curGameTime){
			return UpdateGroupPosition(curGameTime);
		}

		public void RemoveFish(FishBehavior fb){
			foreach(FishBehavior fb2 in fishList){
				if(fb2 == fb){
					Fish_GameAreaBehavior gm = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
					gm.RemoveType(fb2.fish.targetId);
                }
			}
			// When the list empties, the pool is told to drop this group.
			fishList.Remove(fb);
			if(fishList.Count == 0){
				pv.RemoveGroup(this);
			}
		}
		
		public void DestroyFish(){
			Destroy(gameObject);
		}
	}
}
