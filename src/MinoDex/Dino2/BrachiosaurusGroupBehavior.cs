/*
 * Manages one boss group on a server-driven timeline. SpawnFish binds the TargetObject,
 * initialises the child boss and registers it with PoolView and the game area. SwimGroup is then
 * ticked with the game time. Inside the window from spawnTime to spawnTime + sustainTime the group
 * activates and plays "appear" once. After the window, DisableBoss unregisters and hides it. The
 * exist flag stops all ticking once the boss is removed, and swimCondition records whether
 * "appear" has played.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino2
{
    public class BrachiosaurusGroupBehavior : MonoBehaviour
    {
        public TargetObject fishGroup { get; private set; }
        private PoolView pv;
        
        private bool swimCondition;
        private bool exist;

        public void SpawnFish(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC)
        {
            exist = true;
            fishGroup = targetGroup;
            this.pv = poolView;
            
            var fishBehavior = GetComponentInChildren<BrachiosaurusBehavior>();
            fishBehavior.InitFish(fishGroup.targetInfo[0], this, pv, fishGroup.groupId);
            // InitFish may already have called RemoveFish for a target without life points, which
            // clears exist, so that boss is never registered.
            if (!exist)
            {
                return;
            }
            pv.AddBoss(fishGroup.targetInfo[0].targetId,fishBehavior);
            pv.CheckVoPrefab(fishGroup.targetInfo[0].targetType);
            // rotateC mirrors the group vertically by setting the Y scale to -1.
            if (rotateC)
            {
                transform.localScale = new Vector3(1, -1, 1);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
            }

            var ga = FindObjectOfType<Fish_GameAreaBehavior>();
            ga.SetType(fishGroup.targetInfo[0].targetId, fishGroup.targetInfo[0].targetType, fishBehavior);

            UpdatefishGroupPosition(curGameTime);
        }

        /// <summary>
        /// Called by the boss on Death, on HideAnimation and on a dead target in InitFish. Clearing
        /// exist stops further position ticks.
        /// </summary>
        internal void RemoveFish(BrachiosaurusBehavior fishBehavior)
        {
            pv.RemoveBossGroup(this);

            var ga = FindObjectOfType<Fish_GameAreaBehavior>();
            ga.RemoveType(fishBehavior.fish.targetId);

            exist = false;
        }

        private void UpdatefishGroupPosition(double currentTime)
        {
            if (exist)
            {
                // For example, with spawnTime 10 and sustainTime 30: nothing happens at time 5,
                // "appear" plays once anywhere from 10 to 40, and at 40.1 the boss is disabled.
                if (currentTime >= fishGroup.spawnTime && (currentTime <= fishGroup.spawnTime + fishGroup.sustainTime))
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var fishBehavior = GetComponentInChildren<BrachiosaurusBehavior>();
                        fishBehavior.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > fishGroup.spawnTime + fishGroup.sustainTime)
                {
                    // Once past the window, exist turns false, so later ticks do nothing until
                    // SpawnFish is called again.
                    DisableBoss();
                }
            }
        }

        /// <summary>
        /// Forces the boss out immediately, whatever the time window says.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableBoss();

            var fishBehavior = GetComponentInChildren<BrachiosaurusBehavior>();
            var ga = FindObjectOfType<Fish_GameAreaBehavior>();
            ga.RemoveType(fishBehavior.fish.targetId);
        }

        /// <summary>
        /// HideAnimation runs only if the boss has appeared. HideAnimation itself calls RemoveFish,
        /// which repeats the pool and game-area removal for the same target.
        /// </summary>
        private void DisableBoss()
        {
            pv.RemoveBossGroup(this);
            var ga = FindObjectOfType<Fish_GameAreaBehavior>();
            var fishBehavior = GetComponentInChildren<BrachiosaurusBehavior>();
            ga.RemoveType(fishBehavior.fish.targetId);

            pv.CheckVoLeavePrefab(fishBehavior.fish.targetType);
            if (swimCondition)
            {
                swimCondition = false;
                fishBehavior.HideAnimation();
            }

            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resetting swimCondition lets a later spawn play "appear" again.
        /// </summary>
        public void DisableGameObject()
        {
            gameObject.SetActive(false);

            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdatefishGroupPosition(curGameTime);
        }
    }
}
