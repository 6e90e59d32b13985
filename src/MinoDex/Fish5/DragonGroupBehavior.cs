/*
 * Keeps one dragon target alive for the time window in its group record. SpawnDragon stores the
 * group and pool view and initialises the child DragonBehavior, including an inactive one. If the
 * target survived initialisation, it registers the target with the pool view and game area and
 * runs the first time check. SwimGroup repeats that check on each call: the dragon is shown once
 * inside the window and removed on any check outside it.
 */
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish5
{
    public class DragonGroupBehavior : MonoBehaviour
    {
        public TargetObject dragonGroup { get; private set; }
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        /// <summary>
        /// True from the moment the dragon is shown until it is hidden or the group object is
        /// deactivated.
        /// </summary>
        private bool swimCondition;
        private bool exist;
        public bool isStun;
        /// <summary>
        /// Seconds taken off the game time in each check. It is set to 10 by EnableStunEffect and
        /// reset to 0 only by SpawnDragon.
        /// </summary>
        public double stunTime;
        public Animator[] specialAnim;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            stunTime = 0;
            // Set before InitDragon, because a target with no life points calls RemoveDragon
            // there, which clears it. The check below then stops registration.
            exist = true;
            // Passing true finds the child even while this object is inactive, which it can be
            // before the first show.
            DragonBehavior dragonBehavior = gameObject.GetComponentInChildren<DragonBehavior>(true);
            dragonBehavior.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragonBehavior);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragonBehavior);

            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                // A stun is lifted on the first check after it starts, while stunTime keeps
                // shifting the window.
                if (isStun)
                {
                    DisableStunEffect();
                }

                if (stunTime > 0)
                {
                    currentTime = currentTime - stunTime;
                }

                // Example: spawnTime 20 and sustainTime 40, with no stun, give a window from 20 to
                // 60 inclusive.
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        // Activated before the child lookup, so the lookup without the inactive
                        // flag can find the DragonBehavior.
                        EnableGameObject();
                        DragonBehavior dragonBehavior = gameObject.GetComponentInChildren<DragonBehavior>();
                        dragonBehavior.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    DisableDragon();
                }
            }
        }

        /// <summary>
        /// Removes the dragon at once, whatever the time window says.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableDragon();
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void DisableDragon()
        {
            // Hides only a dragon that was shown; HideAnimation also calls RemoveDragon before the
            // unregistering below.
            if (swimCondition)
            {
                swimCondition = false;
                DragonBehavior dragonBehavior = gameObject.GetComponentInChildren<DragonBehavior>();
                dragonBehavior.HideAnimation();
            }
            pv.RemoveDragonGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(dragonGroup.targetInfo[0].targetId);
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by DragonBehavior once its hide or death tween finishes; clearing swimCondition
        /// lets a later check show the dragon again.
        /// </summary>
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }

        /// <summary>
        /// Freezes the listed animators and starts the 10-second shift used by the checks.
        /// </summary>
        public void EnableStunEffect()
        {
            isStun = true;
            stunTime = 10;

            for(int i=0; i< specialAnim.Length; i++)
            {
                specialAnim[i].speed = 0;
            }
        }
        public void DisableStunEffect()
        {
            isStun = false;
            for(int i=0; i< specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1;
            }

        }
    }
}
