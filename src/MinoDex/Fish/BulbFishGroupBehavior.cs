// Joined from MinoDex.Fish4.BulbFishGroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish {
    /// <summary>
    /// Drives one bulb fish from its group data: SpawnBulbFish registers it, then each SwimGroup
    /// call with the game time shows it once inside its time window and tears it down after that
    /// window has passed.
    /// </summary>
    public class BulbFishGroupBehavior : MonoBehaviour {
        private PoolView pv;
        /// <summary>
        /// True while the fish is shown, so ShowAnimation is not replayed on every SwimGroup call;
        /// DisableBulbFish also uses it to decide whether a hide animation is needed.
        /// </summary>
        private bool swimCondition;
        /// <summary>
        /// Cleared by RemoveBulbFish and DisableBulbFish; once it is false,
        /// UpdateBulbFishGroupPosition does nothing.
        /// </summary>
        private bool exist;

        public TargetObject bulbFishGroup { get; private set; }

        public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            exist = true;
            this.bulbFishGroup = targetGroup;
            this.pv = poolView;
            BulbFishBehavior bb = GetComponentInChildren<BulbFishBehavior>();
            bb.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
            // InitBulbFish is given this group and may call RemoveBulbFish, which clears exist; in
            // that case the fish is never added to the pool or the game area.
            if (!exist) {
                return;
            }
            pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bb);
            // A Fish_GameAreaBehavior must be in the scene, or FindObjectOfType returns null and
            // the next call throws.
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(bulbFishGroup.targetInfo[0].targetId, 104, bb);
            // Runs the window check right away, so a fish that spawns late or has already expired
            // is handled without waiting for the next SwimGroup.
            UpdateBulbFishGroupPosition(curGameTime);
        }

        internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior) {
            pv.RemoveBulbFishGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFishBehavior.fish.targetId);
            exist = false;
        }

        /// <summary>
        /// Shows once on entering the window from spawnTime to spawnTime plus sustainTime, bounds
        /// included; after it disables.
        /// </summary>
        void UpdateBulbFishGroupPosition(double currentTime) {
            if (exist) {
                // Example: with spawnTime 10 and sustainTime 5, any time from 10 to 15 shows the
                // fish; at 9 nothing happens, and at 15.2 the group is disabled.
                if (currentTime >= bulbFishGroup.spawnTime && currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime) {
                    if (!swimCondition) {
                        EnableGameObject();
                        BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
                        bulbFish.ShowAnimation();
                        swimCondition = true;
                    }
                } else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime) {
                    DisableBulbFish();
                }
            }
        }

        public void SpeedUpGroupPosition() {
            // Tears the group down at once, whatever the current time.
            DisableBulbFish();
            BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);
        }

        void DisableBulbFish() {
            pv.RemoveBulbFishGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);
            // The hide animation plays only if the fish was shown; a fish that expires before
            // showing is just deregistered.
            if (swimCondition) {
                swimCondition = false;
                bulbFish.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        public void DisableGameObject() {
            gameObject.SetActive(false);
            // Resetting swimCondition lets a later pass through the window show the fish again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime) {
            UpdateBulbFishGroupPosition(curGameTime);
        }
    }
}
