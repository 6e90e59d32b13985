/*
 * Runs one crocodile group's life on the client. SpawnCrocodile binds the group's first target to
 * the child CrocodileBehavior, registers it with the PoolView and the game area, and then checks
 * the time window at once. Each later SwimGroup call re-checks that window against the given game
 * time. It shows the crocodile once on entry and tears the group down after the window has passed.
 * The exist flag is cleared by every teardown path, and after that further SwimGroup calls do
 * nothing.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        PoolView pv;

        bool swimCondition;
        bool exist;

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crocodileGroup = targetGroup;

            pv = poolView;

            var crocodile = GetComponentInChildren<CrocodileBehavior>();
            crocodile.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // Checked again because InitCrocodile is handed this group; if exist was cleared
            // during that call, registration with the pool view and area is skipped.
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodile);

            var area = FindObjectOfType<Fish_GameAreaBehavior>();

            area.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, crocodile);

            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);

            var area = FindObjectOfType<Fish_GameAreaBehavior>();

            area.RemoveType(crocodileBehavior.fish.targetId);

            exist = false;
        }

        /// <summary>
        /// The window includes both ends. With spawnTime 10 and sustainTime 5, a call at 10 or 15
        /// shows the crocodile (only once, because of swimCondition), a call at 15.1 disables it,
        /// and a call at 9 leaves it untouched.
        /// </summary>
        void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        var crocodile = GetComponentInChildren<CrocodileBehavior>();

                        crocodile.ShowAnimation();

                        swimCondition = true;
                    }
                }
                else if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    // Runs only after the window ends, so a group spawned
                    // early is held until its start.
                    DisableCrocodile();
                }
            }

        }
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();

            var crocodile = GetComponentInChildren<CrocodileBehavior>();

            var area = FindObjectOfType<Fish_GameAreaBehavior>();
            area.RemoveType(crocodile.fish.targetId);
        }

        /// <summary>
        /// Hides the animation only if it was shown, then clears exist so the group stops reacting
        /// to game time.
        /// </summary>
        void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            var area = FindObjectOfType<Fish_GameAreaBehavior>();
            var crocodile = GetComponentInChildren<CrocodileBehavior>();
            area.RemoveType(crocodile.fish.targetId);
            if (swimCondition)
            {
                swimCondition = false;

                crocodile.HideAnimation();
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
            // Reset so that a later pass through the window can show the crocodile again.
            swimCondition = false;
        }
        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
