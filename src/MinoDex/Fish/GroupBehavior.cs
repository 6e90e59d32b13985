/*
 * Moves one group of fish in a straight line from a path's start to its end over sustainTime,
 * placed by server game time. SpawnGroup assigns child FishBehaviors to the server targets,
 * registers them with PoolView and places the group. SwimGroup then repositions it each frame.
 * Fish leave through RemoveFish, and an empty group removes itself from PoolView.
 * SpeedUpGroupPosition hurries the remaining fish to the end point and hides the group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish {
    public class GroupBehavior : MonoBehaviour {

        Animator groupAnimator;

        PoolView pv;
        public TargetObject group { get; private set; }
        List<FishBehavior> fishList;

        Vector3 startPosition;
        Vector3 endPosition;

        bool isSwimming;

        private void Awake() {
            // The animator is read from the first child and may be missing; SpeedUpGroupPosition
            // checks for that.
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
        }

        /// <summary>
        /// Spawn fish and set position based on group information.
        /// </summary>
        /// <param name="poolView">PoolView</param>
        /// <param name="targetGroup">Group information received from server.</param>
        /// <param name="curGameTime">Game time received from server.</param>
        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC) {
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            List<FishBehavior> tempList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>());
            // For each target, the last remaining child whose FishType matches is picked, falling
            // back to index 0. For example, types [1,2,1] with target type 1 pick index 2. The
            // picked child is removed so each child serves one target.
            for (int i = 0; i < targetGroup.targetInfo.Length; i++) {
                int seletedNum = 0;
                for (int j = 0; j < tempList.Count; j++) {
                    if (tempList[j].FishType == targetGroup.targetInfo[i].targetType) {
                        seletedNum = j;
                    }
                    // Every remaining child is initialised with the current target on each pass,
                    // so children not yet picked hold the latest target until their own turn.
                    tempList[j].InitFish(group.targetInfo[i], this, pv);
                }
                if (!fishList.Contains(tempList[seletedNum])) {
                    fishList.Add(tempList[seletedNum]);
                }
                // PoolView indexes fish by targetId.
                pv.AddFish(group.targetInfo[i].targetId, tempList[seletedNum]);
                tempList.RemoveAt(seletedNum);
            }

            RouteCollection.Path p = pv.rc.GetPath(targetGroup.pathId);
            startPosition = p.start;
            endPosition = p.end;
            transform.parent = pv.fishHolder.transform;
            // With rotateC set, the group is mirrored on the y axis.
            if (!rotateC) {
                transform.localScale = Vector3.one;
            }
            else {
                transform.localScale = new Vector3(1, -1, 1);
            }
            // Turns the group from up toward its travel direction, using a negative angle when it
            // moves right. A path from (0,0) to (1,0) gives -90 degrees.
            transform.rotation = Quaternion.Euler(0, 0,  ((endPosition.x - startPosition.x) > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));
            UpdateGroupPosition(curGameTime);
        }

        bool UpdateGroupPosition(double currentTime) {
            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime) {
                // Linear position over the swim window: a spawn time of 10, sustain of 20 and time
                // of 15 put the group 25% of the way along.
                transform.localPosition = startPosition + (endPosition - startPosition) * (float) ((currentTime - group.spawnTime) / group.sustainTime);
                gameObject.SetActive(true);
            }
            else if (currentTime < group.spawnTime) {
                // Before its spawn time, the group waits hidden at the start point.
                DisableFish();
            }
            else {
                // Past the end of its window, the group is left where it is and reports true
                // through SwimGroup.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only once per group, because isSwimming is cleared on the first call. Each fish
        /// fades out, and the group glides to its end point over 3 s before hiding.
        /// </summary>
        public void SpeedUpGroupPosition() {
            if (isSwimming == false) {
                return;
            }

            isSwimming = false;

            if (groupAnimator != null) {
                groupAnimator.speed = 3.0f;
            }

            foreach (FishBehavior fb in fishList) {
                if (fb != null) {
                    fb.SpeedUpAnimation();
                    Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    gameArea.RemoveType(fb.fish.targetId);
                }
            }

            LeanTween.moveLocal(gameObject, endPosition, 3).setOnComplete(DisableFish);
        }
    
        /// <summary>
        /// Puts the group back at the start point, hides it, and clears all its remaining fish from
        /// the game area types.
        /// </summary>
        void DisableFish() {
            transform.localPosition = startPosition;
            gameObject.SetActive(false);
            foreach (FishBehavior fb in fishList) {
                if (fb != null) {
                    Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    gameArea.RemoveType(fb.fish.targetId);
                }
            }
        }

        /// <summary>
        /// Swim when server update.
        /// </summary>
        /// <param name="curGameTime">Game time received from server</param>
        /// <returns>Return if this group has passed its swim time.</returns>
        public bool SwimGroup(double curGameTime) {
            return UpdateGroupPosition(curGameTime);
        }

        /// <summary>
        /// Remove the fish and remove the group once it is empty.
        /// </summary>
        /// <param name="fb">FishBehavior</param>
        public void RemoveFish(FishBehavior fb) {
            // Clears the game area type only when the fish belongs to this group. The group is
            // handed back to PoolView once its last fish leaves.
            foreach (FishBehavior f in fishList) {
                if (f == fb) {
                    Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    gameArea.RemoveType(f.fish.targetId);
                }
            }
            fishList.Remove(fb);
            if (fishList.Count == 0) {
                pv.RemoveGroup(this);
            }
        }

    }
}
