/*
 * Drives one boss group on screen, and SpawnFish must run before anything else. SpawnFish sets up
 * the child TriceratopBehavior with the group's first target only, registers it with PoolView and
 * the game area's type list, and places it for the current time. SwimGroup then shows the group
 * while the game time is inside the spawn window and removes it once the time passes the end;
 * exist turns false on removal, and after that, updates do nothing.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using UnityEngine.UI;

    public class TriceratopGroupBehavior : MonoBehaviour {

        public TargetObject fishGroup { get; private set; }
        PoolView pv;
        bool swimCondition = false;
        bool exist;
        public void SpawnFish(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC) {
            exist = true;
            fishGroup = targetGroup;
            pv = poolView;

            // exist is checked again after InitFish because InitFish receives this group; if exist
            // has been cleared by then, as RemoveFish does, the boss is not registered.
            TriceratopBehavior fishBehavior = GetComponentInChildren<TriceratopBehavior>();
            fishBehavior.InitFish(fishGroup.targetInfo[0], this, pv, fishGroup.groupId);
            if (!exist) {
                return;
            }
            pv.AddBoss(fishGroup.targetInfo[0].targetId, fishBehavior);
            pv.CheckVoPrefab(fishGroup.targetInfo[0].targetType);
            // A vertical flip for the rotated table; otherwise the scale is set back to 1.
            if (rotateC) {
                transform.localScale = new Vector3(1, -1, 1);
            } else {
                transform.localScale = new Vector3(1, 1, 1);
            }

            //เพิ่ม ID ของปลาเพื่อเช็ค ปลาที่ยิงว่าตัดรัวได้หรือเปล่า ไม่รัวไม่มีเสียง
            Fish_GameAreaBehavior checkTypeFish = FindObjectOfType<Fish_GameAreaBehavior>();
            checkTypeFish.SetType(fishGroup.targetInfo[0].targetId, fishGroup.targetInfo[0].targetType, fishBehavior);

            UpdatefishGroupPosition(curGameTime);
        }

        void UpdatefishGroupPosition(double currentTime) {
            if(exist) {
                // With spawnTime 10 and sustainTime 30 the window is 10 to 40: a tick at 9 does
                // nothing, the first tick from 10 to 40 activates the object and shows the
                // animation once, and a tick at 40.5 removes the boss.
                if (currentTime >= fishGroup.spawnTime && currentTime <= fishGroup.spawnTime + fishGroup.sustainTime) {
                    if (swimCondition == false) {
                        EnableGameObject();

                        TriceratopBehavior fishBehavior = GetComponentInChildren<TriceratopBehavior>();
                        fishBehavior.ShowAnimation();

                        swimCondition = true;
                    }
                }
                else if (currentTime > fishGroup.spawnTime + fishGroup.sustainTime) {
                    // Any time after the window removes the boss
                    // and sets exist to false, so later ticks do nothing.
                    DisableBoss();
                }
            }
        }
        /// <summary>
        /// Removes the boss at once, whatever the game time.
        /// </summary>
        public void SpeedUpGroupPosition() {
            DisableBoss();
            TriceratopBehavior fishBehavior = GetComponentInChildren<TriceratopBehavior>();
            Fish_GameAreaBehavior checkTypeFish = FindObjectOfType<Fish_GameAreaBehavior>();
            checkTypeFish.RemoveType(fishBehavior.fish.targetId);
        }
        /// <summary>
        /// Full removal: unregisters from PoolView and the type list, lets PoolView handle the
        /// leave voice-over, and hides the animation only if it was shown.
        /// </summary>
        void DisableBoss() {
            pv.RemoveBossGroup(this);
            Fish_GameAreaBehavior checkTypeFish = FindObjectOfType<Fish_GameAreaBehavior>();
            TriceratopBehavior fishBehavior = GetComponentInChildren<TriceratopBehavior>();
            checkTypeFish.RemoveType(fishBehavior.fish.targetId);
            pv.CheckVoLeavePrefab(fishBehavior.fish.targetType);
            if (swimCondition) {
                swimCondition = false;
                fishBehavior.HideAnimation();
            }
            exist = false;
        }

        /// <summary>
        /// Shorter removal: unregisters, but plays no leave voice-over and no hide animation.
        /// </summary>
        internal void RemoveFish(TriceratopBehavior fishBehavior) {
            pv.RemoveBossGroup(this);
            Fish_GameAreaBehavior checkTypeFish = FindObjectOfType<Fish_GameAreaBehavior>();
            checkTypeFish.RemoveType(fishBehavior.fish.targetId);
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Clearing swimCondition means a later tick inside the window reactivates the object and
        /// shows the animation again.
        /// </summary>
        public void DisableGameObject() {
            gameObject.SetActive(false);
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime) {
            UpdatefishGroupPosition(curGameTime);
        }
    }
}
