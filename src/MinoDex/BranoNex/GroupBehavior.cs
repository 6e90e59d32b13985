// Joined from MinoDex.Fish4.GroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex.
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex {
    public class GroupBehavior: MonoBehaviour {
        /// <summary>
        /// When it starts with "P", it is split on "_": the second part picks the mirroring scale
        /// and the third names the animation state and its "pattern" integer. Any other value is
        /// looked up as a route in pv.rc.
        /// </summary>
        public string pathId = string.Empty;

        public TargetObject group { get; private set; }
        private Animator groupAnimator;
        private PoolView pv;

        private List<FishBehavior> fishList;
        private Vector3 startPosition, endPosition;
        private bool isSwimming = false;
        public Animator[] specialAnim;
        public bool isSpecialG = false;
        /// <summary>
        /// Random depth from 0 to 50 picked in Awake; every position update writes it as the local
        /// z.
        /// </summary>
        public float randomZaxis=0;
        private void Awake() {
            // Animator of the first child; SpeedUpGroupPosition sets its speed to 3.
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            randomZaxis = Random.Range(0f, 50f);
          
        }
        /// <summary>
        /// Pairs each targetInfo with one child FishBehavior of the same type, registers that child
        /// with the pool under the target id, then places the group either on a "P" pattern or on a
        /// straight route.
        /// </summary>
        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC) {
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            // Passing true includes inactive children, so fish disabled in the prefab can still be
            // matched.
            List<FishBehavior> allFish = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));
            for(int i = 0; i < targetGroup.targetInfo.Length; i++) {
                int index = 0;
                // The last remaining fish whose FishType equals the target type wins; if none
                // matches, index stays 0 and the first remaining fish is used.
                for(int j = 0; j < allFish.Count; j++) {
                    if(allFish[j].FishType == targetGroup.targetInfo[i].targetType) {
                        index = j;
                    }
                    allFish[j].InitFish(group.targetInfo[i], this, pv);
                }
                if(!fishList.Contains(allFish[index])) {
                    fishList.Add(allFish[index]);
                }
                pv.AddFish(group.targetInfo[i].targetId, allFish[index]);
                // Removing the chosen fish keeps each child to at most one targetInfo, so two
                // targets of the same type take two different children.
                allFish.RemoveAt(index);
            }
            pathId = targetGroup.pathId;
            if (pathId.Substring(0, 1) == "P"){

                string[] splitArray = targetGroup.pathId.Split(char.Parse("_"));

                // Scale by second part: "1" gives (1,1), "2" gives (-1,1), "3" gives (-1,-1), "4"
                // gives (1,-1); with rotateC these become (1,-1), (-1,-1), (1,1) and (1,1).
                // int.Parse on the third part throws if it is not a number.
                if (splitArray[1] == "1")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                    }else { transform.localScale = new Vector3(1, -1, 1); }
                    
                }
                else if (splitArray[1] == "2")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, -1, 1);
                    }

                }
                else if (splitArray[1] == "3")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, -1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else if (splitArray[1] == "4")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(1, -1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                    }
                }

                for(int i = 0; i < specialAnim.Length; i++)
                {
                    // Spawned exactly on time, the animation starts from its beginning; otherwise
                    // it jumps ahead by elapsed over sustainTime, e.g. spawn 10, sustain 20, now
                    // 15 gives normalized time 0.25.
                    if(curGameTime == group.spawnTime)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(splitArray[2]));
                        specialAnim[i].Play(splitArray[2]);
                    }
                    else
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(splitArray[2]));
                        specialAnim[i].Play(splitArray[2],0,(float)((curGameTime  - group.spawnTime) / group.sustainTime));
                    }
               
                }
                isSpecialG = true;
                transform.parent = pv.fishHolder.transform;
                // Pattern groups sit at the origin of fishHolder; their animators, not
                // UpdateGroupPosition, move them.
                transform.localPosition = Vector3.zero;
            }
            else
            {
                // If isSpecialG is already set, a non-"P" path only reparents and returns, so no
                // route is read and startPosition and endPosition are left unchanged.
                if (isSpecialG)
                {
                    transform.parent = pv.fishHolder.transform;
                    transform.localPosition = Vector3.zero;
                    return;
                }

            RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
            startPosition = path.start;
            endPosition = path.end;
            transform.parent = pv.fishHolder.transform;
            if (!rotateC)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = new Vector3(1,-1,1);
            }
            // Turns the group to face its travel direction: the angle between the route and up,
            // negated when moving right. Start (0,0) to end (3,0) gives 90 degrees, negated to
            // -90.
            transform.rotation = Quaternion.Euler(0, 0, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));
            UpdateGroupPosition(curGameTime);
            }


        }

        public string GetSpecialPathId()
        {
            string[] splitArray = pathId.Split(char.Parse("_"));
            return splitArray[2];
        }

        /// <summary>
        /// Returns true only once currentTime is past spawnTime plus sustainTime; before spawnTime
        /// it hides the group and returns false. Example: spawn 10, sustain 20, now 15 puts a route
        /// group a quarter of the way from start to end.
        /// </summary>
        private bool UpdateGroupPosition(double currentTime) {
            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime) {
                if (!isSpecialG)
                {
                    transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
                }
                // Both route and pattern groups get randomZaxis as local z.
                transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,randomZaxis);
                gameObject.SetActive(true);
            } else if(currentTime < group.spawnTime) {
                DisableFish();
            } else {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs once per spawn: isSwimming is cleared here, so a second end-of-game call does
        /// nothing.
        /// </summary>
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
                    Fish_GameAreaBehavior fgb = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                    // Each fish still in the list is removed from the game area's type tracking
                    // before the group leaves.
                    fgb.RemoveType(fb.fish.targetId);
                }
            }
            // Over 3 seconds the group slides to its route end, then DisableFish hides it and
            // resets it to startPosition.
            LeanTween.moveLocal(gameObject, endPosition, 3f).setOnComplete(() => DisableFish());
        }

        private void DisableFish() {
            transform.localPosition = startPosition;
            gameObject.SetActive(false);
            foreach(FishBehavior fb in fishList) {
                if(fb != null) {
                    Fish_GameAreaBehavior fgb = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                    fgb.RemoveType(fb.fish.targetId);
                }
            }
        }

        /// <summary>
        /// A true result tells PoolView.UpdateAllGroup to remove and destroy this group.
        /// </summary>
        public bool SwimGroup(double curGameTime) {
            return UpdateGroupPosition(curGameTime);
        }

        /// <summary>
        /// When the last listed fish goes, the pool removes the group, and PoolView.RemoveGroup
        /// destroys it.
        /// </summary>
        public void RemoveFish(FishBehavior fb) {
            foreach(FishBehavior fish in fishList) {
                if(fish == fb) {
                    Fish_GameAreaBehavior fgb = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                    fgb.RemoveType(fish.fish.targetId);
                }
            }
            fishList.Remove(fb);
            if(fishList.Count == 0) {
                pv.RemoveGroup(this);
            }
        }
    }
}
