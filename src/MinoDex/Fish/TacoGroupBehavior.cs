/*
 * Keeps one taco group in step with game time, a PoolView and the scene's Fish_GameAreaBehavior.
 * SpawnTaco binds the group data, initializes the child TacoBehavior, pools it, starts a
 * one-second timer that records its type in the game area, and checks the time window; SwimGroup
 * repeats that check. The removal paths cancel the timer, drop the group from the pool and remove
 * its type.
 */
using UnityEngine;
using Random = UnityEngine.Random;


namespace MinoDex.Fish
{
    public class TacoGroupBehavior : MonoBehaviour
    {
        public TargetObject tacoGroup { get; private set; }
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        /// <summary>
        /// swimCondition marks that ShowAnimation has run for this spawn; exist stays true from
        /// SpawnTaco until a removal.
        /// </summary>
        private bool swimCondition;
        private bool exist;

        private int tweenId;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // A reused component first removes the previous group's type.
            if (tacoGroup != null){
              
                Fish_GameAreaBehavior m_GameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                m_GameArea.RemoveType(this.tacoGroup.targetInfo[0].targetId);
            }

            this.tacoGroup = targetGroup;
            this.pv = poolView;
            this.exist = true;

            var tacoBehavior = this.GetComponentInChildren<TacoBehavior>();
            tacoBehavior.InitTaco(this.tacoGroup.targetInfo[0], this, this.pv, this.tacoGroup.groupId);
            // InitTaco is handed this group, so exist is read again; if it was cleared, the taco
            // is neither pooled nor typed.
            if (!this.exist)
                return;
            this.pv.AddTaco(this.tacoGroup.targetInfo[0].targetId, tacoBehavior);

            //Set in game area type
            this.tweenId = LeanTween.value(0f, 1f, 1f).setOnComplete(() => {
                Fish_GameAreaBehavior m_GameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                m_GameArea.SetType(this.tacoGroup.targetInfo[0].targetId, this.tacoGroup.targetInfo[0].targetType, tacoBehavior);
            }).id;



            this.UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior)
        {
            this.exist = false;

            LeanTween.cancel(this.tweenId);

            this.pv.RemoveTacoGroup(this);

            // Cleared without HideAnimation, unlike DisableFish.
            this.swimCondition = false;

            //Removing type
            Fish_GameAreaBehavior m_GameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            m_GameArea.RemoveType(this.tacoGroup.targetInfo[0].targetId);
        }

        private void UpdateTacoGroupPosition(double currentTime)
        {
            if (this.exist)
            {
                // The window is inclusive: with spawnTime 10 and sustainTime 5, times 10 to 15
                // show the group and 15.1 disables it. Earlier times also disable it, and because
                // exist is cleared, it will not show later.
                if (currentTime >= this.tacoGroup.spawnTime &&
                        currentTime <= this.tacoGroup.spawnTime + this.tacoGroup.sustainTime)
                {
                    if (!this.swimCondition)
                    {
                        this.EnableGameObject();
                        var tacoBehavior = this.GetComponentInChildren<TacoBehavior>();
                        tacoBehavior.ShowAnimation();
                        this.swimCondition = true;
                    }
                }
                else
                {
                    this.DisableFish();
                }
            }
        }

        /// <summary>
        /// Disables the group at once, whatever the current time.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableFish();

            //Removing type
            Fish_GameAreaBehavior m_GameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            m_GameArea.RemoveType(this.tacoGroup.targetInfo[0].targetId);
        }


        private void DisableFish()
        {
            LeanTween.cancel(this.tweenId);
            this.pv.RemoveTacoGroup(this);

            //Removing type
            Fish_GameAreaBehavior m_GameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            m_GameArea.RemoveType(this.tacoGroup.targetInfo[0].targetId);

            if (this.swimCondition)
            {
                this.swimCondition = false;
                var tacoBehavior = this.GetComponentInChildren<TacoBehavior>();
                tacoBehavior.HideAnimation();
            }
            this.exist = false;
        }

        public void EnableGameObject()
        {
            this.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            this.gameObject.SetActive(false);
            // Reset so the next in-window update plays ShowAnimation again.
            this.swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateTacoGroupPosition(curGameTime);
        }
    }
}
