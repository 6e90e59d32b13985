// Joined from MinoDex.Fish4.TacoGroupBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex.
using UnityEngine;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Owns the lifetime of one taco target group. SpawnTaco binds a TargetObject and registers the
    /// taco with PoolView, and after a one-second tween with Fish_GameAreaBehavior. SwimGroup is
    /// then called with the current game time; it shows the taco once inside its window or disables
    /// it outside. RemoveTaco, DisableFish and SpeedUpGroupPosition unregister from both PoolView
    /// and the game area, and exist keeps later ticks from acting after that.
    /// </summary>
    public class TacoGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;

        private bool swimCondition;

        private bool exist;

        private int tweenId;

        public TargetObject tacoGroup { get; private set; }

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // A reused group first clears the game-area entry of the target it held before.
            if(tacoGroup != null)
			{
                Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
            }
            // These fields must be set before InitTaco, because a dead target calls RemoveTaco,
            // which reads pv and tacoGroup and clears exist.
            tacoGroup = targetGroup;
            pv = poolView;
            exist = true;
            TacoBehavior targetBehavior = GetComponentInChildren<TacoBehavior>();
            targetBehavior.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            if (!exist)
                return;
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, targetBehavior);

            // Delayed registration; RemoveTaco and DisableFish cancel it through tweenId, so a
            // removed taco is not registered again.
            tweenId = LeanTween.value(0, 1, 1f).setOnComplete(() => {
                Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                gameArea.SetType(tacoGroup.targetInfo[0].targetId, 103, targetBehavior);
            }).id;
            UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior)
        {
            exist = false;
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            swimCondition = false;

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);

        }

        void UpdateTacoGroupPosition(double currentTime)
        {
            if (exist)
            {
                // Inclusive window: with spawnTime 10 and sustainTime 30, times 10 to 40 keep the
                // taco, while 41, or 5 before spawn, disable it. swimCondition limits
                // ShowAnimation to the first tick inside.
                if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
                {
                    if (swimCondition == false)
                    {
                        EnableGameObject();
                        TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
                        tacoArray.ShowAnimation();

                        swimCondition = true;
                    }
                }
                else
                {
                    DisableFish();
                    
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableFish();

            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);

        }

        void DisableFish()
        {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);

            // HideAnimation runs only if the taco was shown; setting exist to false then ends
            // further updates.
            if (swimCondition)
            {
                swimCondition = false;
                TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
                tacoArray.HideAnimation();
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
            // Clearing swimCondition lets a later spawn show the taco again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateTacoGroupPosition(curGameTime);
        }
    }
}
