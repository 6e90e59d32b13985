/*
 * Shared base for battle fighters. The public actions play named Animator states, and the
 * protected callbacks report this character back to battleManager, which decides the next move.
 * Subclasses add sounds through the audio manager found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public abstract class BattleCharacter : MonoBehaviour
    {
        [Header("Properties")]
        public Image image;
        public MonkeyKingBattleViewManager battleManager;
        protected MonkeyKingAudioManager audioManager;

        [SerializeField] private Animator animator = null;

        void Awake()
        {
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
        }

        public virtual void Attack()
        {
            animator.Play("Skill");
        }

        public virtual void Hurt()
        {
            // Layer -1 with normalized time 0 restarts Hurt from its first frame even when it is
            // already playing, so every hit shows.
            animator.Play("Hurt", -1, 0);
        }

        public virtual void Defeated()
        {
            animator.Play("Lose");
        }

        public virtual void WinningCry()
        {
            Debug.Log(name + " Hahahaha");
            animator.Play("Win");
        }

        /// <summary>
        /// Set on the hero when a battle is set up. OnAttackOver reads it to choose between
        /// attacking back and being defeated.
        /// </summary>
        public bool isGoingToWin { get; set; }

        protected void OnAttackOver()
        {
            battleManager.OnAttackOver(this);
        }

        protected void OnAttackHit()
        {
            battleManager.OnAttackHit(this);
        }

        protected void OnDefeated()
        {
            battleManager.OnBattleOver(this);
        }
    }
}
