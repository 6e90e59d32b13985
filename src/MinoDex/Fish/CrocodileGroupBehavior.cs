/*
 * Runs one crocodile target group: SpawnCrocodile stores the group data and pool view, initialises
 * the child CrocodileBehavior, registers it with the pool view and the game area, and makes the
 * first time check. SwimGroup is then called with the current game time; the crocodile is shown
 * once when that time enters the group's window and is torn down once it passes it. The exist flag
 * is shared by every path. RemoveCrocodile and DisableCrocodile clear it, which stops all later
 * time checks.
 */
using RalmeNo.Common.Connection;
using UnityEngine;

namespace MinoDex.Fish
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        private PoolView pv;

        /// <summary>
        /// Set once the show animation has run, so repeated SwimGroup calls inside the window do
        /// not replay it.
        /// </summary>
        private bool swimCondition;
        /// <summary>
        /// Cleared by RemoveCrocodile or DisableCrocodile. While false,
        /// UpdateCrocodileGroupPosition does nothing.
        /// </summary>
        private bool exist;
        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // Set before InitCrocodile so that a removal made during initialisation can be seen by
            // the check below.
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;

            var cb = GetComponentInChildren<CrocodileBehavior>();
            cb.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // If initialisation led to RemoveCrocodile, the group is never registered or shown.
            if (!exist)
            {
                return;
            }

            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, cb);

            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, cb);
            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            // Unregisters from both the pool view and the game area before clearing exist, so
            // later time checks stop.
            pv.RemoveCrocodileGroup(this);

            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        /// <summary>
        /// The window is inclusive at both ends. For example, spawnTime 10 and sustainTime 30 keep
        /// the crocodile up for times 10 through 40. Any time after it disables
        /// the group.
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
                        var cb = GetComponentInChildren<CrocodileBehavior>();
                        cb.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    DisableCrocodile();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            // DisableCrocodile already removes the target type from the game area. This then
            // removes the same target id again.
            DisableCrocodile();
            var cb = GetComponentInChildren<CrocodileBehavior>();
            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.RemoveType(cb.fish.targetId);
        }
        /// <summary>
        /// Runs whether or not the crocodile was ever shown, so a group whose window passes unseen
        /// is still unregistered. The hide animation plays only if the show animation ran.
        /// </summary>
        void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            var cb = GetComponentInChildren<CrocodileBehavior>();
            gab.RemoveType(cb.fish.targetId);
            if (swimCondition)
            {
                swimCondition = false;


                cb.HideAnimation();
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
            // Resets the flag so that a later show would replay the animation.
            swimCondition = false;
        }
        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);

        }
    }
}
