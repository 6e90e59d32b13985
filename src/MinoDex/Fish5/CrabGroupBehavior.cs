/*
 * Keeps one crab target alive for the time window in its group record. SpawnCrab stores the group
 * and pool view, initialises the child CrabBehavior, registers it with the pool view and the game
 * area, then runs the first time check. SwimGroup repeats that check on each call: the crab is
 * shown once when game time enters the window and torn down once game time passes its end. The
 * exist and swimCondition flags keep the show and teardown steps from running more than once.
 */
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish5
{
    public class CrabGroupBehavior : MonoBehaviour
    {
        public TargetObject crabGroup { get; private set; }
        PoolView pv;

        /// <summary>
        /// True from the moment the crab is shown until it is hidden; stops ShowAnimation from
        /// running again on every later check.
        /// </summary>
        private bool swimCondition;
        /// <summary>
        /// Cleared by RemoveCrab and DisableCrab; after that every time check does nothing.
        /// </summary>
        private bool exist;
        public bool isStun;
        /// <summary>
        /// Seconds taken off the game time in each check. EnableStunEffect sets it to 10 and only
        /// SpawnCrab sets it back to 0, so the shift outlasts the stun itself.
        /// </summary>
        public double stunTime;
        public Animator[] specialAnim;

        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // Set before InitCrab so that a RemoveCrab call made during initialisation, which
            // clears it, is caught by the check below and the crab is never registered.
            exist = true;
            crabGroup = targetGroup;
            pv = poolView;
            stunTime = 0;
            CrabBehavior crabBehavior = gameObject.GetComponentInChildren<CrabBehavior>();
            crabBehavior.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddCrab(crabGroup.targetInfo[0].targetId, crabBehavior);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, crabBehavior);
            UpdateCrabGroupPosition(curGameTime);
        }

        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
            pv.RemoveCrabGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(crabBehavior.fish.targetId);
            exist = false;
        }

        void UpdateCrabGroupPosition(double currentTime)
        {
            if (exist)
            {
                // A stun is lifted on the first check after it starts, but stunTime keeps its
                // value.
                if (isStun)
                {
                    DisableStunEffect();

                }

                // Example: spawnTime 100, sustainTime 30 and a stun. Game time 135 is checked as
                // 125, so the crab stays until game time 140 instead of 130.
                if (stunTime > 0)
                {
                    currentTime = currentTime - stunTime;
                }

                // Both window ends are inclusive; any time after
                // expiry disables the crab.
                if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    // The crab is shown only on the first check that falls inside the window.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        CrabBehavior crabBehavior = gameObject.GetComponentInChildren<CrabBehavior>();
                        crabBehavior.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    DisableCrab();
                }
            }
        }

        /// <summary>
        /// Removes the crab at once, whatever the time window says.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrab();
            CrabBehavior crabBehavior = gameObject.GetComponentInChildren<CrabBehavior>();
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            gab.RemoveType(crabBehavior.fish.targetId);
        }

        /// <summary>
        /// Unregisters the crab from the pool view and the game area. HideAnimation runs only if
        /// the crab was shown, so a crab removed before its window opened is never animated out.
        /// </summary>
        void DisableCrab()
        {
            pv.RemoveCrabGroup(this);
            Fish5.Fish_GameAreaBehavior gab = GameObject.FindObjectOfType<Fish5.Fish_GameAreaBehavior>();
            CrabBehavior crabBehavior = gameObject.GetComponentInChildren<CrabBehavior>();
            gab.RemoveType(crabBehavior.fish.targetId);
            if (swimCondition)
            {
                swimCondition = false;
                crabBehavior.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Clearing swimCondition lets a later check inside the window show the crab again.
        /// </summary>
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrabGroupPosition(curGameTime);
        }

        /// <summary>
        /// Freezes the listed animators and sets the time shift used by the next checks.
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
