/*
 * Keeps one taco target group in step with game time. SpawnTaco binds a new TargetObject,
 * registers its child taco with the PoolView, and after one second registers it with the game
 * area. SwimGroup is then called with the current time to show the taco inside its time window and
 * take it down outside it. The exist flag records whether the group is live, and swimCondition
 * records whether the taco is shown. Removal paths unregister the target id from the game area.
 */
using UnityEngine;


namespace MinoDex.MicroFish
{
    public class TacoGroupBehavior : MonoBehaviour
    {

        public TargetObject tacoGroup { get; private set; }

        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool swimCondition;
        private bool exist;
        private int tweenId;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            //remove prev
            if (tacoGroup != null)
            {
                var temp = FindObjectOfType<Fish_GameAreaBehavior>();

                temp.RemoveType(tacoGroup.targetInfo[0].targetId);
            }

            tacoGroup = targetGroup;

            pv = poolView;
            exist = true;

            TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();

            tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            // InitTaco may call RemoveTaco, which clears exist, so a target with no life is never
            // registered.
            if (!exist)
            {
                return;
            }
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);

            // The tween id is kept so that RemoveTaco or DisableFish can cancel the delayed
            // registration if the taco goes away first.
            tweenId = LeanTween.value(0f, 1f, 1f).setOnComplete(() =>
            {

                var temp = FindObjectOfType<Fish_GameAreaBehavior>();

                temp.SetType(tacoGroup.targetInfo[0].targetId, tacoGroup.targetInfo[0].targetType, tacoArray);

            }).id;


            UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior)
        {
            exist = false;
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            swimCondition = false;

            var temp = FindObjectOfType<Fish_GameAreaBehavior>();

            temp.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void UpdateTacoGroupPosition(double currentTime)
        {
            if (exist)
            {//날고 있는 경우.
             

                // The window is inclusive: with spawnTime 10 and sustainTime 30, times 10 to 40
                // show the taco and 40.5 takes it down. A time before spawnTime also takes it down
                // and clears exist, so later calls do nothing.
                if (currentTime >= tacoGroup.spawnTime && currentTime <= (tacoGroup.spawnTime + tacoGroup.sustainTime))
                {

                    // swimCondition keeps the show animation to one run per appearance.
                    if (!swimCondition)
                    {
                        EnableGameObject();

                        TacoBehavior tacoBehavior = GetComponentInChildren<TacoBehavior>();
                        tacoBehavior.ShowAnimation();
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

            var temp = FindObjectOfType<Fish_GameAreaBehavior>();

            temp.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void DisableFish()
        {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);

            var temp = FindObjectOfType<Fish_GameAreaBehavior>();

            temp.RemoveType(tacoGroup.targetInfo[0].targetId);

            // The hide animation runs only if the taco was shown, and its end deactivates the
            // group through DisableGameObject.
            if (swimCondition)
            {
                swimCondition = false;
                TacoBehavior tacoBehavior = GetComponentInChildren<TacoBehavior>();
                tacoBehavior.HideAnimation();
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
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateTacoGroupPosition(curGameTime);
        }
    }
}
