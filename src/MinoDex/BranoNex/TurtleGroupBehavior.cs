// Joined from MinoDex.Fish4.TurtleGroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex.
using UnityEngine;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Owns the lifetime of one turtle group. SpawnCrocodile binds a TargetObject, registers the
    /// turtle with PoolView and the game area at once, then applies the current game time.
    /// SwimGroup shows the turtle on the first tick inside spawnTime to spawnTime plus sustainTime
    /// and disables it outside that window. exist stops further ticks once the group is disabled or
    /// removed.
    /// </summary>
    public class TurtleGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        private PoolView pv;
        bool swimCondition = false;
        bool exist = false;
        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // exist is set before InitCrocodile so a dead target's RemoveCrocodile can clear it.
            // The registration below still runs, and the first position update then does nothing.
            exist = true;
            this.crocodileGroup = targetGroup;
            this.pv = poolView;

            TurtleBehavior fish = GetComponentInChildren<TurtleBehavior>();
            fish.InitCrocodile(this.crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            pv.AddTurtle(crocodileGroup.targetInfo[0].targetId, fish);

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crocodileGroup.targetInfo[0].targetId, 106, fish);

            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(TurtleBehavior crocodileBehavior)
        {
            pv.RemoveGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                // Inclusive window: spawnTime 10 with sustainTime 30 shows the turtle at 10
                // through 40, while 41, or 5 before spawn, disables it.
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        TurtleBehavior fish = GetComponentInChildren<TurtleBehavior>();
                        fish.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    DisableCrocodile();
                }
            }
        }

        /// <summary>
        /// Forces the group off immediately, whatever the current time.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();

            TurtleBehavior fish = GetComponentInChildren<TurtleBehavior>();
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(fish.fish.targetId);
        }

        void DisableCrocodile()
        {
            pv.RemoveGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            TurtleBehavior fish = GetComponentInChildren<TurtleBehavior>();
            gameArea.RemoveType(fish.fish.targetId);
            // HideAnimation itself calls back into RemoveCrocodile, repeating the PoolView and
            // game-area removals above.
            if (swimCondition)
            {
                swimCondition = false;
                fish.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            this.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            this.gameObject.SetActive(false);
            // Clearing swimCondition lets a later spawn show the turtle again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
