/*
 * Shows and retires one crocodile target group by game time. SpawnCrocodile stores the pool and
 * the group. It sets up the child CrocodileBehavior from the group's first target, registers it
 * with PoolView and the game area, and runs a first time check. SwimGroup repeats that check for
 * each game time it is given. Inside the group's time window the object is activated and the
 * appear animation plays once; after the window the group is unregistered and hidden. The exist
 * flag stops further checks once the group has been removed, has expired or has been sped up.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        public TargetObject crocodileGroup { get; private set; }
        /// <summary>
        /// True while the crocodile is shown, so in-window updates do not replay ShowAnimation each
        /// time.
        /// </summary>
        private bool swimCondition;
        /// <summary>
        /// Set by SpawnCrocodile and cleared by RemoveCrocodile and DisableCrocodile; while it is
        /// false, time checks do nothing.
        /// </summary>
        private bool exist;


        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;

            CrocodileBehavior croco = GetComponentInChildren<CrocodileBehavior>();
            croco.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // If setting up the child led to RemoveCrocodile, exist is now false and the target is
            // not registered.
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, croco);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, croco);



            UpdateCrocodileGroupPosition(curGameTime);
        }


        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window includes both ends. With spawnTime 10 and sustainTime 5, times 10
                // through 15 show the crocodile, 15.1 retires it, and any time before 10 does
                // nothing.
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        //check croco status
                        CrocodileBehavior croco = GetComponentInChildren<CrocodileBehavior>();
                        croco.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    // Reached only after the window closes; the group is retired,
                    // and exist then stops further updates.
                    DisableCrocodile();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();
            var croco = GetComponentInChildren<CrocodileBehavior>();
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(croco.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var croco = GetComponentInChildren<CrocodileBehavior>();
            gameArea.RemoveType(croco.fish.targetId);

            // HideAnimation runs only if the appear animation had played, so a group that expired
            // before it was ever shown skips it.
            if (swimCondition)
            {
                swimCondition = false;
                croco.HideAnimation();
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
            // Clearing this means the next in-window update would play the appear animation again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
