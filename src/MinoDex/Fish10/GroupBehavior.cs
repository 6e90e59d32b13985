// Joined from MinoDex.Fish5.GroupBehavior (src/MinoDex/GroupBehavior.cs) (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10; SpawnGroup with the game area second and NotifyGroupTimeOut added for this family's PoolView.
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex
{
    namespace Fish10
    {    
        /// <summary>
        /// Moves one group of fish along its path by the round clock. SpawnGroup binds the group's
        /// FishBehavior children to the server's targetInfo entries and registers them with
        /// PoolView. SwimGroup is then called with the game time and returns true once the group's
        /// window has passed. Paths starting with P are driven by animators; the others are
        /// straight lines from RouteCollection, interpolated by time. Fish leave the game area's
        /// maps when the group is hidden, sped away or emptied.
        /// </summary>
        public class GroupBehavior : MonoBehaviour
        {
            #region Public Properties

            public Animator[] specialAnim;

            #endregion

            #region Public Field

            /// <summary>
            /// Copied from the server group. P-paths are split on '_': the second part picks the
            /// flip, and the third part is both the animator's pattern integer and the state name.
            /// </summary>
            public string pathId = string.Empty;
            /// <summary>
            /// Set once a P-path is spawned. A later spawn of the same object with a non-P path
            /// then only re-parents it and returns.
            /// </summary>
            public bool isSpecialG = false;
            /// <summary>
            /// A random value from 0 to 50 picked in Awake, written to local z on every position
            /// update so each group keeps its own z.
            /// </summary>
            public float randomZaxis = 0;
            
            public bool isStun = false;
            /// <summary>
            /// Seconds subtracted from the game time in UpdateGroupPosition. EnableStunEffect sets
            /// it to 10, and nothing in this class lowers it.
            /// </summary>
            public double stunTime = 0;
            public Fish_GameAreaBehavior gameArea;

            #endregion

            #region Private Field

            private Animator groupAnimator;
            private PoolView pv;
            /// <summary>
            /// Fish still alive in this group. RemoveFish shrinks the list, and the last removal
            /// hands the group back to PoolView.
            /// </summary>
            private List<FishBehavior> fishList;            
            /// <summary>
            /// Ends of a straight path from RouteCollection; they stay unset for P-paths.
            /// </summary>
            private Vector3 startPosition, endPosition;
            private bool isSwimming = false;
            #endregion

            #region Public Properties
            public TargetObject group { get; private set; }

            #endregion

            #region Public Methods
            /// <summary>
            /// Must run before SwimGroup and before the stun and removal methods, all of which read
            /// group, pv and fishList.
            /// </summary>
            public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC, Fish_GameAreaBehavior _gameArea)
            {
                gameArea = _gameArea;
                isSwimming = true;
                group = targetGroup;
                pv = poolView;

                fishList = new List<FishBehavior>();
                // Inactive children are included, so hidden fish can be matched again.
                List <FishBehavior> typeList = new List<FishBehavior>(this.GetComponentsInChildren<FishBehavior>(true));
                

                // Each server entry takes the last remaining child whose FishType equals its
                // targetType, or the first remaining child if none match. That child is then
                // removed so it cannot be picked twice. For example, children of types [2,5,5] and
                // entries [5,2] bind entry 5 to the third child, then entry 2 to the first.
                for (int i=0; i < targetGroup.targetInfo.Length; i++)
                {
                    int temp = 0;
                    for (int j=0; j < typeList.Count; j++)
                    {
                        if (typeList[j].FishType == targetGroup.targetInfo[i].targetType)
                        {
                            temp = j;
                        }
                        typeList[j].InitFish(group.targetInfo[i], this, pv, gameArea);
                    }
                    if(!fishList.Contains(typeList[temp]))
                            fishList.Add(typeList[temp]);
                    // PoolView receives each fish under its server targetId.
                    pv.AddFish(group.targetInfo[i].targetId, typeList[temp]);
                    
                    typeList.RemoveAt(temp);
                }

                pathId = targetGroup.pathId;

                // For P-paths, the second part ("1" to "4") sets the mirroring, and rotateC picks
                // the alternate flip. For example, a second part of "2" gives scale (-1,1,1)
                // without rotateC and (-1,-1,1) with it.
                if (pathId.Substring(0, 1) == "P")
                {
                    string[] tmpPath = targetGroup.pathId.Split('_');
                    if (tmpPath[1] == "1")
                    {
                        if (!rotateC)
                            transform.localScale = new Vector3(1f, 1f, 1f);
                        else
                        {
                            transform.localScale = new Vector3(1f, -1f, 1f);
                        }
                    }
                    else if (tmpPath[1] == "2")
                    {
                        
                        if (!rotateC)
                            transform.localScale = new Vector3(-1f, 1f, 1f);
                        else
                        {
                            transform.localScale = new Vector3(-1f, -1f, 1f);
                        }
                    }
                    else if (tmpPath[1] == "3")
                    {
                        if (!rotateC)
                            transform.localScale = new Vector3(-1f, -1f, 1f);
                        else
                        {
                            transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                    else if (tmpPath[1] == "4")
                    {
                        
                        if (!rotateC)
                            transform.localScale = new Vector3(1f, -1f, 1f);
                        else
                        {
                            transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                    
                    // When spawned on its own spawn tick, each animator starts from the beginning.
                    // When joined later, it starts at the elapsed fraction: spawnTime 100,
                    // sustainTime 40 and game time 110 give 0.25. Inactive animators are skipped
                    // in the late case.
                    for (int i = 0; i < specialAnim.Length; i++)
                    {

                        if (curGameTime == group.spawnTime)
                        {
                            specialAnim[i].SetInteger("pattern", System.Int32.Parse(tmpPath[2]));
                            specialAnim[i].Play(tmpPath[2]);
                        }
                        else{                        

                            if(specialAnim[i].gameObject.activeInHierarchy){

                                specialAnim[i].SetInteger("pattern", System.Int32.Parse(tmpPath[2]));
                                specialAnim[i].Play(tmpPath[2],0,(float)((curGameTime - this.group.spawnTime)/this.group.sustainTime));
                            }
                            
                        }                        
                    }

                    isSpecialG = true;
                    // P-groups sit at the holder's origin; their movement comes from the
                    // animations, not from interpolation in UpdateGroupPosition.
                    transform.parent = pv.fishHolder.transform;
                    transform.localPosition = Vector3.zero;

                }
                else
                {

                    if(isSpecialG){
                        transform.parent = pv.fishHolder.transform;
                        transform.localPosition = Vector3.zero;
                        return;
                    }

                    RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
                    startPosition = path.start;
                    endPosition = path.end;
                    transform.parent = pv.fishHolder.transform; 
                    
                    if (!rotateC)
                        transform.localScale = Vector3.one;
                    else
                    {
                        transform.localScale = new Vector3(1f, -1f, 1f);
                    }

                    // Turns the group to face along its path using the angle between up and the
                    // path direction, negated when the path heads right. For example, start (0,0)
                    // and end (1,1) give 45 degrees from up, so z rotation is -45.
                    transform.rotation = Quaternion.Euler(0f, 0f, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle((endPosition - startPosition), Vector2.up));                                        
                    
                    // Places the group for the current time straight away, so a group joined
                    // mid-path appears at the right point.
                    UpdateGroupPosition(curGameTime);

                }
            }

            /// <summary>
            /// Freezes every animator and every fish and sets stunTime to 10.
            /// </summary>
            public void EnableStunEffect()
            {
                this.isStun = true;
                this.stunTime = 10.0;

                for (int i = 0; i < specialAnim.Length; i++)
                {
                    specialAnim[i].speed = 0;
                }
                for (int i=0; i < fishList.Count; i++)
                {
                    fishList[i].EnableStunEffect();
                }
            }
            /// <summary>
            /// Only resumes the animations; stunTime keeps its value.
            /// </summary>
            public void DisableStunEffect()
            {
                this.isStun = false;

                for (int i = 0; i < specialAnim.Length; i++)
                {
                    specialAnim[i].speed = 1;
                }

                for (int i = 0; i < fishList.Count; i++)
                {
                    fishList[i].DisableStunEffect();
                }
            }

            /// <summary>
            /// Returns the third part of a P-path id. A pathId with fewer than three parts throws.
            /// </summary>
            public string GetSpecialPathId() 
            {
                string[] tmpPath = this.pathId.Split('_');

                return tmpPath[2];
            }

            #region Private Methods
            /// <summary>
            /// Returns true only once the adjusted time passes spawnTime + sustainTime. Any stun is
            /// lifted on the first call after EnableStunEffect, while stunTime keeps shifting time
            /// back. For example, spawnTime 100, sustainTime 40, stunTime 10 and game time 125 give
            /// 115, so a straight group is 15/40 of the way along. An adjusted time below 100 hides
            /// the group, and one above 140 returns true.
            /// </summary>
            private bool UpdateGroupPosition(double currentTime)
            {

                if (isStun)
                {
                    DisableStunEffect();
                }


                if (this.stunTime > 0)
                {

                    currentTime -= this.stunTime;
                }
                          
                if (currentTime >= group.spawnTime && currentTime <= (group.spawnTime + group.sustainTime))
                {

                    if (!isSpecialG)
                    {
                        transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
                        
                    }
                    
                    // z is overwritten on every call, for P-groups too.
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);

                    gameObject.SetActive(true);
                }
                else
                {
                    if (currentTime < group.spawnTime)
                    {                        
                        DisableFish();
                    }
                    else
                    {                      
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Runs once per spawn. The group animator plays at 3x speed, each fish speeds up and
            /// leaves the game area at once, and the group tweens to its path end over 3 seconds
            /// before it is hidden.
            /// </summary>
            public void SpeedUpGroupPosition()
            {
                if(!isSwimming)
                    return;

                isSwimming = false;               
                
                if(groupAnimator != null)
                    groupAnimator.speed = 3.0f;
                foreach (FishBehavior _fish in this.fishList)
                {
                    if (_fish != null)
                    {
                        _fish.SpeedUpAnimation();

                        Fish_GameAreaBehavior _gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    
                        _gameArea.RemoveType(_fish.fish.targetId);                        
                    }
                }

                LeanTween.moveLocal(gameObject, endPosition , 3.0f ).setOnComplete(DisableFish);
            }

            /// <summary>
            /// Resets the group to its path start, hides it, and takes its fish out of the game
            /// area. The fish stay in fishList.
            /// </summary>
            private void DisableFish()
            {
                transform.localPosition = startPosition;
                gameObject.SetActive(false);

                foreach (FishBehavior _fish in this.fishList)
                {
                    if (_fish != null)
                    {
                        Fish_GameAreaBehavior _gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    
                        _gameArea.RemoveType(_fish.fish.targetId);                        
                    }
                }
            }
            #endregion


            /// <summary>
            /// Fish10 PoolView passes the game area second.
            /// </summary>
            public void SpawnGroup(PoolView poolView, Fish_GameAreaBehavior _gameArea, TargetObject targetGroup, double curGameTime, bool rotateC)
            {
                SpawnGroup(poolView, targetGroup, curGameTime, rotateC, _gameArea);
            }

            /// <summary>
            /// The group's time is over (Fish10 PoolView removes it next): it is hidden and its fish
            /// leave the game area.
            /// </summary>
            public void NotifyGroupTimeOut()
            {
                DisableFish();
            }

            /// <summary>
            /// A true result means the group's time is over; the caller decides what to do with it.
            /// </summary>
            public bool SwimGroup(double curGameTime)
            {
                return UpdateGroupPosition(curGameTime);
            }

            private void Awake()
            {
                // The first child must exist; if it has no Animator, groupAnimator stays null,
                // which SpeedUpGroupPosition allows for.
                groupAnimator = transform.GetChild(0).GetComponent<Animator>();
                randomZaxis = Random.Range(0f, 50f);
            }

            /// <summary>
            /// The fish leaves the game area and fishList. If it was the last one,
            /// PoolView.RemoveGroup is called with this group.
            /// </summary>
            public void RemoveFish(FishBehavior fb)
            {
                foreach (FishBehavior _fish in this.fishList)
                {
                    if (_fish == fb)
                    {
                        Fish_GameAreaBehavior _gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    
                        _gameArea.RemoveType(_fish.fish.targetId);                        
                    }
                }
                fishList.Remove(fb);
                if(fishList.Count == 0)
                    pv.RemoveGroup(this);
            }

            /// <summary>
            /// Destroys the whole group object, including its fish children.
            /// </summary>
            public void DestroyFish()
            {
                Destroy(gameObject);
            }

            #endregion
        }
    }
}
