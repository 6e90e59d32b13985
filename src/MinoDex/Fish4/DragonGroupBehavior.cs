/*
 * Schedules one dragon group by game time. SpawnDragon stores the group and initialises its
 * DragonBehavior, stopping if that removed a dead target; otherwise it registers the dragon with
 * the pool view and game area and runs the first time check. Each SwimGroup call shows the dragon
 * once when the window opens and disables it after the window ends. Once the exist flag is
 * cleared, by either RemoveDragon or DisableDragon, later checks return immediately.
 */
using MinoDex.Fish4;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }

        private PoolView pv;

        private Vector3 startPosition, endPosition;

        /// <summary>
        /// True while the dragon is shown, so ShowAnimation runs once per window.
        /// </summary>
        private bool swimCondition;
        private bool exist;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            exist = true;
            // Passing true also finds the DragonBehavior while this group object is inactive, as
            // DisableGameObject leaves it.
            var dragonBehavior = GetComponentInChildren<DragonBehavior>(true);
            dragonBehavior.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // InitDragon may already have removed a target with no life; stop before registering
            // it.
            if (!exist)
            {
                return;
            }
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragonBehavior);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(dragonGroup.targetInfo[0].targetId, (int)FishType.DRAGON, dragonBehavior);
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup(this);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void UpdateDragonGroupPosition(double currentTime)
        {
            if (!exist)
            {
                return;
            }

            // The window is inclusive. With spawnTime 10 and sustainTime 20, time 5 matches
            // neither branch and leaves the dragon waiting, times 10 through 30 show it, and 31
            // disables it.
            if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
            {
                if (!swimCondition)
                {
                    EnableGameObject();

                    var dragonBehavior = GetComponentInChildren<DragonBehavior>();
                    dragonBehavior.ShowAnimation();

                    swimCondition = true;
                }
            }
            else if (currentTime > dragonGroup.spawnTime + dragonGroup.sustainTime)
            {
                DisableDragon();
            }
        }

        /// <summary>
        /// Ends the dragon at once, whatever the game time.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableDragon();

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void DisableDragon()
        {
            // Hiding happens only if the dragon was shown; HideAnimation itself calls
            // RemoveDragon.
            if (swimCondition)
            {
                swimCondition = false;
                var dragonBehavior = GetComponentInChildren<DragonBehavior>();
                dragonBehavior.HideAnimation();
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
            // Cleared so the next spawn shows the dragon again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
    }
}
