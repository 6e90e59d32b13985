/*
 * Controls when a single crocodile target is live. SpawnCrocodile stores the group data and pool
 * view, has the child CrocodileBehavior initialise itself, and registers it with the pool view and
 * the game area unless initialisation already removed it. SwimGroup then checks the stun-shifted
 * game time against spawnTime to spawnTime + sustainTime. It shows the crocodile on the first
 * update inside that range, and unregisters and hides it on the first update past the range. After
 * that, exist stays false and updates do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition = false;
        private bool exist = false;

        public bool isStun = false;
        public double stunTime = 0;
        public Animator[] specialAnim;

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;
            stunTime = 0;

            CrocodileBehavior cb = GetComponentInChildren<CrocodileBehavior>();
            // InitCrocodile calls RemoveCrocodile when lifePoint is 0 or less. That clears exist,
            // so the check below stops a dead target from being registered.
            cb.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            if (exist == false)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, cb);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, cb);

            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);

            exist = false;
        }

        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist == true)
            {
                // The stun only pauses specialAnim until the next update. The stunTime offset
                // keeps applying after that.
                if (isStun)
                {
                    DisableStunEffect();
                }

                // The offset delays both ends of the window. With spawnTime 20, sustainTime 30 and
                // stunTime 10, real time 55 is treated as 45, so the crocodile stays until past
                // 60. It resets to 0 only on the next spawn.
                if (stunTime > 0)
                {
                    currentTime -= stunTime;
                }

                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    // Checking swimCondition means ShowAnimation and its sound start once per
                    // spawn, not on every update.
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
                    // Reached only after the window closes.
                    DisableCrocodile();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            // DisableCrocodile has already removed this id from the game area, so the call below
            // removes it again.
            DisableCrocodile();
            var cb = GetComponentInChildren<CrocodileBehavior>();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(cb.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var cb = GetComponentInChildren<CrocodileBehavior>();
            gameArea.RemoveType(cb.fish.targetId);

            // HideAnimation runs only for a crocodile that was actually shown.
            if (swimCondition == true)
            {
                swimCondition = false;
                cb.HideAnimation();
            }

            // Once exist is false, SwimGroup has no effect until SpawnCrocodile runs again.
            exist = false;
        }

        public void EnableGameObject()
        {
            this.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            this.gameObject.SetActive(false);
            // Clearing swimCondition here lets the next show go ahead after the deactivation
            // tweens finish.
            swimCondition = false;
        }


        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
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
