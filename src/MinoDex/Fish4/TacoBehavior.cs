/*
 * Drives one taco target's visuals and lifecycle: appearing, hiding, a red hit flash, and dying
 * with a fade followed by either a payout display or a bomb explosion. Each of these paths hands
 * removal to the owning TacoGroupBehavior, which unregisters the taco and deactivates the group
 * object. _isDeath marks the target as dead from Death or HideAnimation until the next
 * ShowAnimation.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class TacoBehavior : MonoBehaviour
    {
        /// <summary>
        /// Holds the id of the hit-flash tween only. Death and HideAnimation cancel it without
        /// touching other tweens on this object.
        /// </summary>
        private int tweenId = -1;

        public TargetObject.TargetInfo fish;
        private SpriteRenderer tacoImage;
        private Animator[] tacoAnimator;
        private TacoGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private AnimationCurve hitCurve;

        public bool isDeath {
            get {
                return _isDeath;
            }
        }
        private bool _isDeath;

        public GameObject dimBg;

        private void Awake()
        {
            // Requires a child named TacoTarget with a SpriteRenderer somewhere below it. That
            // sprite's colour is what every effect changes.
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            
            tacoAnimator = GetComponentsInChildren<Animator>();


            // The curve holds 0.3 from t=0 to t=0.6, then rises to 1 at t=1. The hit flash
            // therefore stays strongly red for most of its time and then eases back to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));
        }


        public Transform GetTarget()
        {
            return tacoImage.transform;
        }

        public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives with no life left is removed at once. The group detects this
            // through its exist flag.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveTaco(this);
            }
        }

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            _isDeath = false;
            // Cancels every tween on this object, including pending hide or fade callbacks that
            // would otherwise deactivate the group after it reappears.
            LeanTween.cancel(gameObject);
            // Passing true also re-enables colliders on inactive children.
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = true;
            }
            tacoImage.color = new Color(1f, 1f, 1f, 1);
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("appear");
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
			{
                collider.enabled= false;
			}
            tacoImage.color = new Color(1f, 1f, 1f, 1);
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("hide");
            }

            // After one second, RemoveTaco runs once per animator, and then the group object is
            // deactivated.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(()=>
            {
                foreach (var animator in tacoAnimator)
                {
                    animator.Play("null");
                    gb.RemoveTaco(this);
                }
                gb.DisableGameObject();
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }
            tacoImage.color = Color.white;
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 0;
            }

            // Fades alpha from 1 to 0 over one second, then deactivates the group.
            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t)=>
            {
                tacoImage.color = new Color(1, 1, 1, t);
            }).setOnComplete(() =>
            {
                gb.DisableGameObject();
            });
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("null");
            }

            // Seat ids are treated as 1-based, so seat 1 maps to gunList[0].
            int seatId = pv.playerDict[playerId].seatId-1;

            // Target types above 300 trigger the gun's bomb explosion at this position, using the
            // third special parameter. All other types show the plain payout for that player.
            if(deathInfo.targetType>300)
			{
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, 103);
            }
            else
			{
                pv.ShowTacoPayout(deathInfo.payout, playerId);
            }                
            gb.RemoveTaco(this);            
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Example: at t=0.3 the curve gives 0.3, so the sprite is tinted (1, 0.3, 0.3); at t=1
            // it is white again. Starting a new flash cancels any flash already running.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t)=>
            {
                float colorValue = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1, colorValue, colorValue, 1);
            }).id;
        }
    }

}
