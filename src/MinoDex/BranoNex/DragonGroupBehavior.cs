/*
 * Shows and retires one dragon target group by game time, in the same way as the crocodile group.
 * SpawnDragon links the child DragonBehavior to the group's first target and registers it with
 * PoolView and the game area, unless setup has already removed it. It then runs a first time
 * check. SwimGroup repeats the check: inside the spawn window the group is activated and the
 * appear animation plays once, and after the window DisableDragon hides and unregisters it. The
 * exist flag blocks further checks after removal.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        public TargetObject dragonGroup { get; private set; }
        private bool swimCondition;
        private bool exist;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            exist = true;

            // The search includes inactive objects, because at spawn time the group may still be
            // deactivated by DisableGameObject from an earlier run.
            DragonBehavior dragon = GetComponentInChildren<DragonBehavior>(true);
            dragon.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // InitDragon calls RemoveDragon for a target with no life points, which clears exist,
            // so registration is skipped.
            if (!exist)
            {
                return;
            }
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragon);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragon);



            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            // Cleared first, so later time checks cannot show a removed dragon again.
            exist = false;
            pv.RemoveDragonGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        // The group is activated before the child lookup and the appear animation.
                        EnableGameObject();
                        //check dragon status
                        DragonBehavior dragon = GetComponentInChildren<DragonBehavior>();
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
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void DisableDragon()
        {
            // When the dragon is showing, HideAnimation calls back into RemoveDragon, so exist is
            // already false before the steps below run.
            if (swimCondition)
            {
                swimCondition = false;
                DragonBehavior dragon = GetComponentInChildren<DragonBehavior>();
                dragon.HideAnimation();
            }
            pv.RemoveDragonGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);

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
