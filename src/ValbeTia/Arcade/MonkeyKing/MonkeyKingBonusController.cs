// Project class (was missing): the MonkeyKing bonus reel: turns while the roulette spins and stops on the round's bonus icon.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// bonusSprites[0] is "no bonus", then one sprite per bonus (1 to 4).
    /// </summary>
    public class MonkeyKingBonusController : MonkeyKingTimerListener
    {
        [SerializeField] private Image bonusImage;
        [SerializeField] private Sprite[] bonusSprites;
        [SerializeField] private float stepSeconds = 0.1f;

        /// <summary>
        /// Non-null exactly while the reel turns; IsSpinning reads it and StartBonusSpin uses it to
        /// ignore repeat calls.
        /// </summary>
        private Coroutine spin;
        private int current;

        public int CurrentIcon { get { return current; } }
        public bool IsSpinning { get { return spin != null; } }

        public void StartBonusSpin()
        {
            if (spin == null)
            {
                // Needs a CanvasGroup on the same object, made visible as the reel starts.
                GetComponent<CanvasGroup>().alpha = 1;
                spin = StartCoroutine(Spin());
            }
        }

        public void StopBonusSpin(int icon)
        {
            if (spin != null)
            {
                StopCoroutine(spin);
                spin = null;
            }
            // Works without a running spin too; an out-of-range icon becomes CurrentIcon but
            // leaves the sprite unchanged.
            Show(icon);
        }

        protected override void OnTimerTick(int time)
        {
            // The tick of -1, when betting closes, starts the reel.
            if (time == -1)
            {
                StartBonusSpin();
            }
        }

        private IEnumerator Spin()
        {
            while (true)
            {
                // Steps through the sprites in order and wraps: with 5 sprites, 4 goes to 0;
                // Mathf.Max(1, ...) avoids a modulo by zero when there are none.
                Show((current + 1) % Mathf.Max(1, bonusSprites.Length));
                yield return new WaitForSeconds(stepSeconds);
            }
        }

        private void Show(int icon)
        {
            current = icon;
            if (icon >= 0 && icon < bonusSprites.Length)
            {
                bonusImage.sprite = bonusSprites[icon];
            }
        }
    }
}
