/*
 * Keeps one crocodile target alive for the time window in its group record. SpawnCrocodile stores
 * the group and pool view and calls InitCrocodile on the child. If the target survived
 * initialisation, it registers the target with the pool view and game area and runs the first time
 * check. SwimGroup repeats that check on each call: the crocodile is shown once when game time
 * enters the window and removed once game time passes the end. Removal can also come from the
 * child itself through RemoveCrocodile when it dies or is hidden.
 */
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish5
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        PoolView pv;

        /// <summary>
        /// True from the moment the crocodile is shown until it is hidden or the group object is
        /// deactivated.
        /// </summary>
        bool swimCondition;
        /// <summary>
        /// Cleared by RemoveCrocodile and DisableCrocodile; after that every time check does
        /// nothing.
        /// </summary>
        private bool exist;
        public bool isStun;
        /// <summary>
        /// Seconds taken off the game time in each check. It is set to 10 by EnableStunEffect and
        /// reset to 0 only by SpawnCrocodile, so the shift outlasts the stun.
        /// </summary>
        public double stunTime;
        public Animator[] specialAnim;

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // Set before InitCrocodile, because a target with no life points calls RemoveCrocodile
            // there, which clears it. The check below then stops registration.
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;
            stunTime = 0;
            CrocodileBehavior crocodileBehavior = gameObject.GetComponentInChildren<CrocodileBehavior>();
            crocodileBehavior.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodileBehavior);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, crocodileBehavior);
            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                // A stun is lifted on the first check after it starts, while stunTime keeps
                // shifting the window.
                if (isStun)
                {
                    DisableStunEffect();

                }

                // Example: spawnTime 50, sustainTime 60, stunned. Game time 115 is checked as 105,
                // so the crocodile is still shown until game time 120.
                if (stunTime > 0)
                {
                    currentTime = currentTime - stunTime;
                }

                // Both ends are inclusive. A time before spawnTime matches neither branch, so the
                // crocodile simply waits.
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        CrocodileBehavior crocodileBehavior = gameObject.GetComponentInChildren<CrocodileBehavior>();
                        crocodileBehavior.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    DisableCrocodile();
                }
            }
        }

        /// <summary>
        /// Removes the crocodile at once, whatever the time window says.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();
            CrocodileBehavior crocodileBehavior = gameObject.GetComponentInChildren<CrocodileBehavior>();
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(crocodileBehavior.fish.targetId);
        }

        /// <summary>
        /// Unregisters from the pool view and the game area first. HideAnimation runs only if the
        /// crocodile was shown, and it calls RemoveCrocodile again on its way out.
        /// </summary>
        void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            CrocodileBehavior crocodileBehavior = gameObject.GetComponentInChildren<CrocodileBehavior>();
            gab.RemoveType(crocodileBehavior.fish.targetId);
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

        /// <summary>
        /// Called by CrocodileBehavior once its hide or death tween finishes; clearing
        /// swimCondition lets a later check show the crocodile again.
        /// </summary>
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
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
            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1;
            }
        }
    }
}
