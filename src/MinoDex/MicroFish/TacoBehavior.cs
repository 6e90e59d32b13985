/*
 * Controls one taco target's visuals and life: it appears, flashes red on hits, hides on its own
 * and dies when caught. Each of these states switches its colliders and animators. The owning
 * TacoGroupBehavior is told to drop the taco and is deactivated when the hide or death animation
 * ends, and payouts go to the PoolView. The hit flash is tracked by tweenId, so a new hit, a hide
 * or a death can stop the previous flash.
 */
using UnityEngine;

namespace MinoDex.MicroFish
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
        private bool _isDeath = false;

        public GameObject dimBg;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }

        private int tweenId = -1;

        private void Awake()
        {

            // Expects a child named TacoTarget holding the sprite; the hit tint and death fade
            // both act on that sprite.
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = GetComponentsInChildren<Animator>();

            // The curve holds 0.3 until 0.6 and then climbs to 1 at 1.0; HitFishEffect uses it for
            // the green and blue channels.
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
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target with no life left is dropped at once, which clears the group's exist flag,
            // so SpawnTaco stops before registering it.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveTaco(this);
            }
        }

        /// <summary>
        /// Prepares the object for reuse: it cancels tweens left on it, such as a death fade, and
        /// re-enables colliders, including those on inactive children.
        /// </summary>
        public void ShowAnimation()
        {//new Taco 등장.
            if (dimBg != null)
                dimBg.SetActive(false);

            _isDeath = false;
            LeanTween.cancel(gameObject);
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                collider.enabled = true;
            }

            tacoImage.color = new Color(1, 1, 1, 1);
            foreach (Animator animator in this.tacoAnimator)
            {
                animator.speed = 1f;
                animator.Play("appear");
            }
        }

        public void HideAnimation()
        {//Taco가 자동으로 퇴장하는 경우.
            _isDeath = true;

            LeanTween.cancel(tweenId);

            Collider2D[] cols = gameObject.GetComponentsInChildren<Collider2D>();

            foreach (Collider2D col in cols)
            {
                col.enabled = false;
            }

            tacoImage.color = new Color(1, 1, 1, 1);
            foreach (Animator animator in this.tacoAnimator)
            {
                animator.speed = 1f;
                animator.Play("hide");
            }

            // After one second the animators go to the null state, the taco is removed from its
            // group and the group object is deactivated.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
            {
                foreach (Animator animator in this.tacoAnimator)
                {
                    animator.Play("null");

                    gb.RemoveTaco(this);
                }

                gb.DisableGameObject();
            });



        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo) 
        {//유저가 TargetObject를 잡은 경우.
            _isDeath = true;

            LeanTween.cancel(tweenId);

            Collider2D[] cols = gameObject.GetComponentsInChildren<Collider2D>();

            foreach (Collider2D col in cols)
            {
                col.enabled = false;
            }

            tacoImage.color = Color.white;
            foreach (Animator animator in this.tacoAnimator)
            {
                // Animators are frozen while the sprite fades from opaque to clear over one
                // second; the group is deactivated when the fade ends.
                animator.speed = 0f;
            }
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate(
                (t) =>
                {
                    tacoImage.color = new Color(1, 1, 1, t);
                }).setOnComplete(() =>
                {
                    gb.DisableGameObject();
                });

            foreach (Animator animator in this.tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("null");
            }

            // The payout is shown for the catching player, and the taco leaves the group right
            // away rather than after the fade.
            pv.ShowTacoPayout(deathInfo.payout, playerId);
            gb.RemoveTaco(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Example: at t 0.3 green and blue are 0.3, a red tint; from 0.6 they rise back to 1,
            // giving plain white when the 0.7 second tween ends.
            tweenId = LeanTween.value(gameObject, 0f, 1f, .7f).setOnUpdate(
                (t) =>
                {
                    float tintRedBlue = hitCurve.Evaluate(t);
                    tacoImage.color = new Color(1f, tintRedBlue, tintRedBlue, 1f);
                }).id;
        }
    }
}
