// Joined from MinoDex.Fish4.CrabGroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish {
    /// <summary>
    /// Drives one crab from its group data: SpawnCrab registers it, then each SwimGroup call with
    /// the game time shows it once inside its time window and tears it down after that window has
    /// passed.
    /// </summary>
    public class CrabGroupBehavior : MonoBehaviour {
        private PoolView pv;
        /// <summary>
        /// True while the crab is shown, so ShowAnimation does not replay; DisableCrab uses it to
        /// decide whether HideAnimation is needed.
        /// </summary>
        private bool swimCondition;
        /// <summary>
        /// Once it is false, UpdateCrabGroupPosition does nothing until SpawnCrab is called again.
        /// </summary>
        private bool exist;

        public TargetObject crabGroup { get; private set; }

        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            exist = true;
            this.crabGroup = targetGroup;
            this.pv = poolView;
            // The true argument also finds an inactive CrabBehavior, because the group object may
            // still be disabled at spawn time.
            CrabBehavior cb = GetComponentInChildren<CrabBehavior>(true);
            cb.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            // InitCrab calls RemoveCrab when lifePoint is 0 or less, which clears exist; in that
            // case registration is skipped.
            if (!exist) {
                return;
            }
            pv.AddCrab(crabGroup.targetInfo[0].targetId, cb);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crabGroup.targetInfo[0].targetId, 101, cb);
            // Checks the window at once, so a crab that is already inside or past its window is
            // handled immediately.
            UpdateCrabGroupPosition(curGameTime);
        }

        internal void RemoveCrab(CrabBehavior crabBehavior) {
            pv.RemoveCrabGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crabBehavior.fish.targetId);
            exist = false;
        }

        /// <summary>
        /// The window includes both ends; passing it disables the crab.
        /// </summary>
        void UpdateCrabGroupPosition(double currentTime) {
            if (exist) {
                // Example: with spawnTime 20 and sustainTime 8, a time of 20 or 28 shows the crab,
                // 19 does nothing, and 28.1 disables it.
                if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime) {
                    if (!swimCondition) {
                        EnableGameObject();
                        CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
                        crab.ShowAnimation();
                        swimCondition = true;
                    }
                } else if (currentTime > crabGroup.spawnTime + crabGroup.sustainTime) {
                    DisableCrab();
                }
            }
        }

        public void SpeedUpGroupPosition() {
            // Ends the crab's turn immediately, whatever the current time.
            DisableCrab();
            CrabBehavior bulbFish = GetComponentInChildren<CrabBehavior>();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);
        }

        void DisableCrab() {
            pv.RemoveCrabGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
            gameArea.RemoveType(crab.fish.targetId);
            // A crab that was never shown is only deregistered and gets no fade-out.
            if (swimCondition) {
                swimCondition = false;
                crab.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        public void DisableGameObject() {
            gameObject.SetActive(false);
            // Clears swimCondition so the crab can be shown again when it next enters the window.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime) {
            UpdateCrabGroupPosition(curGameTime);
        }
    }
}
