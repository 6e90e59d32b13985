// Project class (was missing): the MonkeyKing roulette: spins when betting closes and stops on the result slot.
using System;
using System.Collections;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// rouletteIcons are the wheel's slots in order; the light (each slot's "Light" child) runs
    /// round while spinning. CalculateFinalPosition makes the light
    /// run at least two more turns and stop on the given slot, then calls the callback.
    /// </summary>
    public class MonkeyKingRouletteController : MonkeyKingTimerListener
    {
        [SerializeField] private GameObject[] rouletteIcons;
        [SerializeField] private MonkeyKingSideBetController sideBetController;
        [SerializeField] private float stepSeconds = 0.05f;
        [SerializeField] private float lastStepSeconds = 0.3f;

        private Coroutine spin;
        private int current;

        public int CurrentPosition { get { return current; } }
        public bool IsSpinning { get { return spin != null; } }

        public void ResetAllIcon()
        {
            for (int i = 0; i < rouletteIcons.Length; i++)
            {
                Light(i, false);
            }
        }

        public void SetSideBetResult(string sideBet)
        {
            sideBetController.StopSideBet(sideBet);
        }

        public void CalculateFinalPosition(int icon, int position, Action onComplete)
        {
            if (spin != null)
            {
                StopCoroutine(spin);
            }
            int slots = Mathf.Max(1, rouletteIcons.Length);
            int target = ((position % slots) + slots) % slots;
            int steps = slots * 2 + ((target - current) % slots + slots) % slots;
            spin = StartCoroutine(RunTo(steps, onComplete));
        }

        protected override void OnTimerTick(int time)
        {
            if (time == -1 && spin == null)
            {
                sideBetController.SpinSideBet();
                spin = StartCoroutine(RunFree());
            }
        }

        private IEnumerator RunFree()
        {
            while (true)
            {
                Step();
                yield return new WaitForSeconds(stepSeconds);
            }
        }

        private IEnumerator RunTo(int steps, Action onComplete)
        {
            for (int i = 0; i < steps; i++)
            {
                Step();
                // The light slows down over the last turn.
                float slow = Mathf.InverseLerp(steps - rouletteIcons.Length, steps, i);
                yield return new WaitForSeconds(Mathf.Lerp(stepSeconds, lastStepSeconds, slow));
            }
            spin = null;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void Step()
        {
            Light(current, false);
            current = (current + 1) % Mathf.Max(1, rouletteIcons.Length);
            Light(current, true);
        }

        private void Light(int index, bool on)
        {
            if (index < 0 || index >= rouletteIcons.Length || rouletteIcons[index] == null)
            {
                return;
            }
            Transform light = rouletteIcons[index].transform.Find("Light");
            if (light != null)
            {
                light.gameObject.SetActive(on);
            }
        }
    }
}
