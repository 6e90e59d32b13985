// Shared part of missing project classes (a base written with them, not in the code): base of the MonkeyKing views that follow the round timer of the game controller.
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// Finds the game controller in Awake and listens to its timer while enabled (-1 is the spin).
    /// </summary>
    public abstract class MonkeyKingTimerListener : MonoBehaviour
    {
        protected MonkeyKingGameController gameController;

        protected virtual void Awake()
        {
            gameController = FindObjectOfType<MonkeyKingGameController>();
        }

        protected virtual void OnEnable()
        {
            gameController.onTimerTick += OnTimerTick;
        }

        protected virtual void OnDisable()
        {
            gameController.onTimerTick -= OnTimerTick;
        }

        protected abstract void OnTimerTick(int time);
    }
}
