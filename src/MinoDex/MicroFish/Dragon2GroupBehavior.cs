// Joined from MinoDex.Fish4.Dragon2GroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.MicroFish.
using MinoDex.MicroFish;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// This holds a single dragon and shows or hides it according to game time. SpawnDragon
    /// registers the dragon with PoolView and the game area, and each SwimGroup call checks it
    /// against the spawn window.
    /// </summary>
    public class Dragon2GroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }

        private PoolView pv;

        /// <summary>
        /// swimCondition is true while the dragon is shown, so ShowAnimation runs once per window.
        /// exist is cleared on removal and makes later position updates return early.
        /// </summary>
        private bool swimCondition;
        private bool exist;

        private Vector3 startPosition, endPosition;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            exist = true;

            // Only the first target info of the group is used, both for the dragon and for the
            // game-area registration.
            var dragonBehavior = GetComponentInChildren<Dragon2Behavior>();
            dragonBehavior.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            pv.AddDragon2(dragonGroup.targetInfo[0].targetId, dragonBehavior);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(dragonGroup.targetInfo[0].targetId, (int)FishType.DRAGON2, dragonBehavior);
            // The window is checked straight away, so a dragon spawned inside it appears without
            // waiting for the next SwimGroup call, and one outside it is unregistered at once.
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(Dragon2Behavior dragonBehavior)
        {
            // Clearing exist makes every later SwimGroup call return before it touches the dragon.
            exist = false;
            pv.RemoveGroup(this);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void UpdateDragonGroupPosition(double currentTime)
        {
            if (!exist)
            {
                return;
            }

            // The window includes both ends. With spawnTime 100 and sustainTime 30, times from 100
            // to 130 show the dragon, while 99 or 131 lead to DisableDragon.
            if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
            {
                if (!swimCondition)
                {
                    EnableGameObject();

                    var dragonBehavior = GetComponentInChildren<Dragon2Behavior>();
                    dragonBehavior.ShowAnimation();

                    swimCondition = true;
                }
            }
            else
            {
                DisableDragon();
            }
        }

        /// <summary>
        /// This ends the dragon at once, whatever the time window says.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableDragon();
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void DisableDragon()
        {
            // Only a dragon that is currently shown plays its hide animation; one that was never
            // shown is just unregistered.
            if (swimCondition)
            {
                swimCondition = false;
                var dragonBehavior = GetComponentInChildren<Dragon2Behavior>();
                dragonBehavior.HideAnimation();
            }

            pv.RemoveGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(dragonGroup.targetInfo[0].targetId);
            // After this, UpdateDragonGroupPosition returns early, so SwimGroup no longer does
            // anything for this group.
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // Clearing swimCondition along with the deactivation keeps the flag in step with the
            // hidden object.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
    }
}
