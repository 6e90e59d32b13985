/*
 * Follows the crocodile group's flow for a dragon. SpawnDragon binds the group's first target to
 * the child DragonBehavior and registers it with the PoolView and the game area. Each SwimGroup
 * call compares game time with the spawn window, then either shows the dragon once or tears the
 * group down. Once RemoveDragon or DisableDragon clears the exist flag, later time checks do
 * nothing.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }

        PoolView pv;
        Vector3 startPosition, endPosition;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;

            pv = poolView;

            exist = true;

            // Passing true finds the dragon even while this group object or the dragon itself is
            // inactive.
            var dragon = GetComponentInChildren<DragonBehavior>(true);
            dragon.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // InitDragon calls RemoveDragon for a target with no life points, which clears exist,
            // so such a dragon is never registered.
            if (!exist)
            {
                return;
            }
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragon);

            var area = FindObjectOfType<Fish_GameAreaBehavior>();

            area.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragon);

            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup(this);
            var area = FindObjectOfType<Fish_GameAreaBehavior>();
            area.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        bool swimCondition;

        bool exist;
        void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window includes both ends. With spawnTime 20 and sustainTime 8, times from
                // 20 to 28 show the dragon once, and 28.5 disables the group.
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        var dragon = GetComponentInChildren<DragonBehavior>();

                        dragon.ShowAnimation();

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

            var area = FindObjectOfType<Fish_GameAreaBehavior>();
            area.RemoveType(dragonGroup.targetInfo[0].targetId);
        }
        void DisableDragon()
        {
            // HideAnimation also deactivates this object and calls RemoveDragon, so exist is
            // already false by the time the lines below run.
            if (swimCondition)
            {
                swimCondition = false;

                var dragon = GetComponentInChildren<DragonBehavior>();

                dragon.HideAnimation();
            }

            pv.RemoveDragonGroup(this);
            var area = FindObjectOfType<Fish_GameAreaBehavior>();
            area.RemoveType(dragonGroup.targetInfo[0].targetId);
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
