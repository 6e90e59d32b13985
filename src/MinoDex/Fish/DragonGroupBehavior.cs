/*
 * Runs one dragon target group: SpawnDragon stores the group and pool view, initialises the child
 * DragonBehavior, registers it with the pool view and the game area, and makes the first time
 * check. Each SwimGroup call then compares the game time with the window from spawnTime to
 * spawnTime + sustainTime, both ends included. The dragon is shown once inside that window and
 * disabled once past it. The exist flag is cleared by any removal path and ends all later time
 * checks.
 */
using RalmeNo.Common.Connection;
using UnityEngine;

namespace MinoDex.Fish
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        /// <summary>
        /// True once ShowAnimation has run inside the window. This keeps it from replaying and
        /// tells DisableDragon whether a hide animation is needed.
        /// </summary>
        private bool swimCondition;

        private bool exist;
        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {

            dragonGroup = targetGroup;
            pv = poolView;
            // Must be true before InitDragon. A dragon with no life points calls RemoveDragon
            // during initialisation, which clears it again.
            exist = true;
           
            // Passing true also finds the DragonBehavior while the group object is still inactive.
            var db = GetComponentInChildren<DragonBehavior>(true);
            db.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            if (!exist)
            {
                return;
            }

            pv.AddDragon(dragonGroup.targetInfo[0].targetId, db);

            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, db);
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup(this);

            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        // The object is activated first because the parameterless
                        // GetComponentInChildren skips inactive objects.
                        EnableGameObject();
                        var db = GetComponentInChildren<DragonBehavior>();
                        db.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    DisableDragon();
                }
            }

        }
        public void SpeedUpGroupPosition()
        {

            DisableDragon();

            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
        }
        /// <summary>
        /// Unregistering runs whether or not the dragon was shown, so a group whose window passes
        /// unseen is still removed. When it was shown, HideAnimation also calls RemoveDragon.
        /// </summary>
        void DisableDragon()
        {
            if (swimCondition)
            {
                swimCondition = false;
                var db = GetComponentInChildren<DragonBehavior>();
                db.HideAnimation();

            }
            pv.RemoveDragonGroup(this);
            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            swimCondition = false;
        }
        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
    }
}
