/*
 * Runs one crab group through its time on screen. SpawnCrab binds the group data and the pool
 * view, sets up the single child CrabBehavior, registers it with the pool view and the game area,
 * and then runs a first time check. Each later SwimGroup call compares the game time, minus any
 * stun offset, with the spawn window. The crab is shown once when the window opens and is
 * unregistered and hidden once the window has passed. The exist flag gates every update, and
 * swimCondition pairs each show with a hide.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
    public class CrabGroupBehavior : MonoBehaviour
    {
        public TargetObject crabGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition = false;
        private bool exist = false;

        public bool isStun = false;
        public double stunTime = 0;
        public Animator[] specialAnim;

        /// <summary>
        /// exist is set before InitCrab so that RemoveCrab, which clears it, can cancel the spawn
        /// during initialisation. When that happens the check below skips registration. Only
        /// targetInfo[0] is used.
        /// </summary>
        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crabGroup = targetGroup;
            pv = poolView;
            stunTime = 0;

            CrabBehavior cb = GetComponentInChildren<CrabBehavior>();
            cb.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddCrab(crabGroup.targetInfo[0].targetId, cb);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, cb);

            UpdateCrabGroupPosition(curGameTime);
        }

        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
            pv.RemoveCrabGroup(this);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crabBehavior.fish.targetId);

            exist = false;
        }

        private void UpdateCrabGroupPosition(double currentTime)
        {
            if (exist == true)
            {
                // A stun freezes the animators only until the next update restores their speed.
                // The time offset below stays in effect.
                if (isStun)
                {
                    DisableStunEffect();
                }

                // stunTime moves the whole window later. Take spawnTime 100, sustainTime 60 and a
                // stunTime of 10: time 165 counts as 155, so the crab stays, and it is hidden from
                // just past 170. Only SpawnCrab resets the offset.
                if (stunTime > 0)
                {
                    currentTime -= stunTime;
                }

                if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    // swimCondition stops ShowAnimation from replaying on every update inside the
                    // window.
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        var cb = GetComponentInChildren<CrabBehavior>();
                        cb.ShowAnimation();

                        swimCondition = true;
                    }
                }
                else if (currentTime > crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    // Runs only once the window has closed; an early update leaves the crab
                    // registered until its window opens.
                    DisableCrab();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            // DisableCrab already removes this target id from the game area, so the RemoveType
            // below repeats that removal.
            DisableCrab();
            var cb = GetComponentInChildren<CrabBehavior>();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(cb.fish.targetId);
        }

        private void DisableCrab()
        {
            pv.RemoveCrabGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var cb = GetComponentInChildren<CrabBehavior>();
            gameArea.RemoveType(cb.fish.targetId);

            // A group removed before its window opened was never shown, so it skips HideAnimation.
            if (swimCondition == true)
            {
                swimCondition = false;
                cb.HideAnimation();
            }

            // With exist cleared, every later SwimGroup call does nothing until the next
            // SpawnCrab.
            exist = false;
        }

        public void EnableGameObject()
        {
            this.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            this.gameObject.SetActive(false);
            // Resetting swimCondition lets the next spawn show the crab again.
            swimCondition = false;
        }


        public void SwimGroup(double curGameTime)
        {
            UpdateCrabGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            stunTime = 10;

            for (int  i = 0; i < specialAnim.Length; i++)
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
