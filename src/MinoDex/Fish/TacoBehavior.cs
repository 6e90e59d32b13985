/*
 * Drives one taco target owned by a TacoGroupBehavior. InitTaco stores the target info, group and
 * pool view; ShowAnimation reopens it by enabling colliders, resetting the tint and playing
 * "appear". HideAnimation and Death close it by marking it dead, disabling colliders and
 * cancelling the hit tint, then hand it back to the group; Death also shows its payout.
 * HitFishEffect flashes the sprite red, and its tween id is what the closing methods cancel.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class TacoBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private SpriteRenderer tacoImage;
        private Animator[] tacoAnimator;
        private TacoGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;

        private int tweenId = -1;
        private bool _isDeath = false;

        public bool isDeath { get { return _isDeath; } }

        public GameObject dimBg;

        private void Awake()
        {
            // Needs a child named "TacoTarget" with a SpriteRenderer below it, and Awake must run
            // before any other method uses tacoImage.
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = GetComponentsInChildren<Animator>();

            // The curve holds 0.3 until t = 0.6 and then rises to 1, so over the 0.7-second hit
            // tween the sprite stays at (1, 0.3, 0.3) for 0.42 seconds and then eases back to
            // white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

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
            
            // The references are stored first, so even a taco removed here already knows its
            // group.
            if(fish.lifePoint <= 0)
            {
                gb.RemoveTaco(this);
            }
        }

        public void ShowAnimation()
        {
            if(dimBg != null)
                dimBg.SetActive(false);
            _isDeath = false;
            // Passing true also re-enables colliders on inactive children, which the closing
            // methods, using the default lookup, do not touch.
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = true;
            }
            // Stops any pending hide or death tween from a previous appearance.
            LeanTween.cancel(this.gameObject);
            tacoImage.color = new Color(1f, 1f, 1f, 1f);

            foreach (var item in tacoAnimator)
            {
                item.speed = 1f;
                item.Play("appear"); 
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            // Cancelling the hit tween first stops it from overwriting the white tint set below.
            LeanTween.cancel(tweenId);

            var colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in colliders)
            {
                item.enabled = false;
            }

          

            tacoImage.color = new Color(1f, 1f, 1f, 1f);

            foreach (var item in tacoAnimator)
            {
                item.speed = 1f;
                item.Play("hide"); 
            }

            // The value tween only works as a one-second timer; RemoveTaco sits inside the
            // animator loop, so it runs once per Animator.
            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(() => {

                foreach (var item in tacoAnimator)
                {
                    item.Play("null");
                    gb.RemoveTaco(this);
                }
                gb.DisableGameObject();
            });
        }

        /// <summary>
        /// Unlike HideAnimation, the taco is removed from the group and its payout shown at once,
        /// while the one-second alpha fade from 1 to 0 finishes before the group is disabled.
        /// </summary>
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            var colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in colliders)
            {
                item.enabled = false;
            }

            tacoImage.color = Color.white;

            foreach (var item in tacoAnimator)
            {
                item.speed = 0f;
            }

            LeanTween.value(this.gameObject, 1f, 0f, 1f).setOnUpdate((t) => {
                tacoImage.color = new Color(1f, 1f, 1f, t);
            }).setOnComplete(() => {
                gb.DisableGameObject();
            });

            foreach (var item in tacoAnimator)
            {
                item.speed = 1f;
                item.Play("null");
            }

            pv.ShowTacoPayout(deathInfo.payout, playerId);

            gb.RemoveTaco(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Saving the id lets a new hit restart the flash and lets HideAnimation and Death stop
            // it.
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f).setOnUpdate((t) => {
                float s = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1f, s, s, 1f);
            }).id;
        }
    }
}
