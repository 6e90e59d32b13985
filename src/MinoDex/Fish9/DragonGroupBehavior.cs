/*
 * Schedules a single dragon target. SpawnDragon stores the group data and pool view, finds the
 * child DragonBehavior even while inactive, and initialises it. Unless initialisation removed the
 * dragon, it registers it with the pool view and the game area and runs a first check. Each
 * SwimGroup call shifts the game time back by any stun offset. The dragon is shown on the first
 * update inside spawnTime to spawnTime + sustainTime and removed on the first update after it.
 * Removal always uses targetInfo[0]'s id, not the behavior passed in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }

        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool swimCondition = false;
        private bool exist = false;

        public bool isStun = false;
        public double stunTime = 0;
        public Animator[] specialAnim;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            stunTime = 0;

            exist = true;

            // includeInactive is needed because DisableGameObject may have left this object
            // inactive. The lookup in the update runs after EnableGameObject.
            DragonBehavior db = GetComponentInChildren<DragonBehavior>(true);
            db.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, db);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, db);

            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            // exist is cleared before unregistering, so a removal during InitDragon is seen by the
            // check in SpawnDragon.
            exist = false;

            pv.RemoveDragonGroup(this);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist == true)
            {
                // Stun freezes specialAnim only until this next update.
                if (isStun)
                {
                    DisableStunEffect();
                }

                // With stunTime 10, spawnTime 0 and sustainTime 40, time 45 counts as 35, and the
                // dragon stays until just past 50.
                if (stunTime > 0)
                {
                    currentTime -= stunTime;
                }

                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    // ShowAnimation plays only on the first update inside the window.
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        var db = GetComponentInChildren<DragonBehavior>();
                        db.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    // Runs once the window has closed.
                    DisableDragon();
                }
            }

        }

        public void SpeedUpGroupPosition()
        {
            // DisableDragon already removes this id, so RemoveType runs a second time here.
            DisableDragon();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void DisableDragon()
        {
            // HideAnimation calls RemoveDragon itself, so for a shown dragon the pool view and
            // game area removals below repeat that work.
            if (swimCondition == true)
            {
                swimCondition = false;

                var db = GetComponentInChildren<DragonBehavior>();
                db.HideAnimation();
            }

            pv.RemoveDragonGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);

            exist = false;
        }

        public void EnableGameObject()
        {
            this.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            this.gameObject.SetActive(false);
            // This runs from the dragon's tween callbacks, and it lets the next spawn show the
            // dragon again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
        public void EnableStunEffect()
        {
            isStun = true;
            stunTime = 10;

            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 0;
            }
        }

        public void DisableStunEffect()
        {
            isStun = false;

            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1;
            }
        }
    }
}
