// Joined from MinoDex.Fish5.TacoBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex.
using UnityEngine;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Controls the visible taco target inside a TacoGroupBehavior: appear and hide animations, a
    /// red hit flash, and a death fade that pays out through PoolView. The group calls InitTaco
    /// first so gb and pv are set, then ShowAnimation when the spawn window opens. HideAnimation
    /// and Death both disable colliders and hand the taco back to the group through RemoveTaco.
    /// Both end with the group object disabled after a one-second tween. tweenId tracks only the
    /// hit flash, so those paths can cancel it.
    /// </summary>
    public class TacoBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        SpriteRenderer tacoImage;
        Animator[] tacoAnimator;

        TacoGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        public GameObject dimBg;

        public bool isDeath
        {
            get { return _isDeath; }
        }

        int tweenId = -1;

        private bool _isDeath;

        void Awake()
        {
            // Expects a child named TacoTarget that holds a SpriteRenderer; GetTarget returns its
            // transform.
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = GetComponentsInChildren<Animator>();

            // Hit flash curve: green and blue stay at 0.3 for the first 60% of the flash, then
            // rise to 1. Over the 0.7 s flash the taco holds a red tint for about 0.42 s and then
            // returns to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0.0f, 0.0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0.0f, 0.0f));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0.0f, 0.0f));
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

            // A target that arrives already dead is removed at once; the group checks its exist
            // flag right after this call.
            if (fish.lifePoint <= 0) gb.RemoveTaco(this);
        }

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }

            _isDeath = false;
            // Cancelling every tween on this object also drops a pending hide or fade whose
            // completion would disable the group.
            LeanTween.cancel(gameObject);
            // Passing true also reaches colliders on inactive child objects.
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = true;
            }
            // Full alpha undoes an earlier death fade.
            tacoImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            foreach (Animator animator in tacoAnimator)
            {
                animator.speed = 1.0f;
                animator.Play("appear");
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (Collider2D collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }
            tacoImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            foreach (Animator animator in tacoAnimator)
            {
                animator.speed = 1.0f;
                animator.Play("hide");
            }

            // After one second the animators go to the null state and the group object is
            // disabled.
            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (Animator animator in tacoAnimator)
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
            foreach (Collider2D collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }
            tacoImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            foreach (Animator animator in tacoAnimator)
            {
                animator.speed = 0.0f;
            }

            // The fade tween is not tracked by tweenId; the object is disabled when it ends.
            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) =>
            {
                tacoImage.color = new Color(1.0f, 1.0f, 1.0f, t);
            }).setOnComplete(() =>
            {
                gb.DisableGameObject();
            });

            foreach (Animator animator in tacoAnimator)
            {
                animator.speed = 1.0f;
                animator.Play("null");
            }

            // The payout display starts immediately, while the fade is still running.
            pv.ShowTacoPayout(deathInfo.payout, playerId);

            gb.RemoveTaco(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) =>
            {
                float r = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1.0f, r, r, 1.0f);
            }).id;
        }
    }
}
