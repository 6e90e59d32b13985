/*
 * Manages one taco group. SpawnTaco binds a TargetObject to the child TacoBehavior and registers
 * it with the PoolView, then with Fish_GameAreaBehavior after a 1-second delay. SwimGroup then
 * shows the taco or removes it, depending on the group's time window. exist records whether the
 * group is still live, and swimCondition whether the taco has been shown, so the show step runs at
 * most once per spawn.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class TacoGroupBehavior : MonoBehaviour
    {
        PoolView pv;
        public TargetObject tacoGroup { get; private set; }
        Vector3 startPosition;
        Vector3 endPosition;
        bool swimCondition = false;
        bool exist = false;
        int tweenId;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // The entry of the group being replaced is cleared from the game area before the new
            // group is bound.
            if(tacoGroup != null)
            {
                Fish_GameAreaBehavior fab = FindObjectOfType<Fish_GameAreaBehavior>();
                fab.RemoveType(tacoGroup.targetInfo[0].targetId);
            }

            tacoGroup = targetGroup;
            pv = poolView;
            exist = true;
            var tacoArray = GetComponentInChildren<TacoBehavior>();
            tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            // InitTaco calls RemoveTaco when lifePoint <= 0, which clears exist, so such a group
            // is never registered.
            if (exist == false)
            {
                return;
            }
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);

            // RemoveTaco and DisableFish cancel this through tweenId, so a group removed within
            // its first second never registers its type.
            tweenId = LeanTween.value(0.0f, 1.0f, 1.0f)
               .setOnComplete(() =>
               {
                   Fish_GameAreaBehavior fab = FindObjectOfType<Fish_GameAreaBehavior>();
                   fab.SetType(tacoGroup.targetInfo[0].targetId, tacoGroup.targetInfo[0].targetType, tacoArray);
               }).id;

            UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior)
        {
            exist = false;
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            swimCondition = false;
            Fish_GameAreaBehavior fab = FindObjectOfType<Fish_GameAreaBehavior>();
            fab.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        void UpdateTacoGroupPosition(double currentTime)
        {
            if (exist == true)
            {
                // The window is inclusive. With spawnTime 10 and sustainTime 30, times from 10 to
                // 40 show the taco once. Any other time, including one before 10, goes to
                // DisableFish, which clears exist, so later calls do nothing.
                if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
                {
                    if (swimCondition == false)
                    {
                        EnableGameObject();
                        TacoBehavior fb = GetComponentInChildren<TacoBehavior>();
                        fb.ShowAnimation();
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
            Fish_GameAreaBehavior fab = FindObjectOfType<Fish_GameAreaBehavior>();
            fab.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        /// <summary>
        /// The hide animation plays only if the taco was shown, and its callback later disables the
        /// object.
        /// </summary>
        void DisableFish()
        {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            Fish_GameAreaBehavior fab = FindObjectOfType<Fish_GameAreaBehavior>();
            fab.RemoveType(tacoGroup.targetInfo[0].targetId);
            if (swimCondition == true)
            {
                swimCondition = false;
                TacoBehavior fb = GetComponentInChildren<TacoBehavior>();
                fb.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resetting swimCondition lets a later spawn show the taco again.
        /// </summary>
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
