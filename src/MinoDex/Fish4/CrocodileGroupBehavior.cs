/*
 * Schedules one crocodile group by game time. SpawnCrocodile stores the group data, initialises
 * its CrocodileBehavior and registers it with the pool view and game area. Each later SwimGroup
 * call then checks whether the current time lies inside the spawn window: entering the window
 * activates the object and shows the crocodile once, and passing its end unregisters and hides it.
 * CrocodileBehavior can clear the shared exist flag through RemoveCrocodile, and once it is
 * cleared, later time checks do nothing.
 */
using MinoDex.Fish4;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        private PoolView pv;

        /// <summary>
        /// True while the crocodile is shown for the current window; it makes ShowAnimation run
        /// only once, and DisableGameObject clears it.
        /// </summary>
        private bool swimCondition;
        private bool exist;

        /// <summary>
        /// The order matters: the crocodile gets its group and pool view before registering, and
        /// the first position check runs last. A spawn after the window removes it immediately.
        /// </summary>
        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // Set before InitCrocodile, because InitCrocodile may clear it through
            // RemoveCrocodile.
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;

            var crocodileBehavior = GetComponentInChildren<CrocodileBehavior>();
            // Only targetInfo[0] is read; any other entries are ignored here.
            crocodileBehavior.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodileBehavior);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crocodileGroup.targetInfo[0].targetId, (int)FishType.CROC, crocodileBehavior);
            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);
            // Cleared so that later SwimGroup calls return without touching the crocodile.
            exist = false;
        }

        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (!exist)
            {
                return;
            }

            // The window is inclusive at both ends. With spawnTime 10 and sustainTime 20, times 10
            // through 30 show the crocodile and 30.5 removes it. A time before 10 matches neither
            // branch and leaves it waiting.
            if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
            {
                if (!swimCondition)
                {
                    EnableGameObject();

                    var crocodileBehavior = GetComponentInChildren<CrocodileBehavior>();
                    crocodileBehavior.ShowAnimation();

                    swimCondition = true;
                }
            }
            else if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
            {
                DisableCrocodile();
            }
        }

        /// <summary>
        /// Ends the crocodile at once, whatever the game time.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();
            var crocodileBehavior = GetComponentInChildren<CrocodileBehavior>();
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var crocodileBehavior = GetComponentInChildren<CrocodileBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);

            // HideAnimation runs only if the crocodile was shown; a crocodile never shown is
            // unregistered, but its object is left as it is.
            if (swimCondition)
            {
                swimCondition = false;
                crocodileBehavior.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // Clearing swimCondition lets the next spawn on this object show the crocodile again.
            swimCondition = false;
        }

        /// <summary>
        /// Per-tick entry point; the caller supplies the current game time.
        /// </summary>
        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
