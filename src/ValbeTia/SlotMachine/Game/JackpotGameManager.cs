// Project class (was missing): base of the rooms' jackpot mini-games (opened when a spin wins a jackpot; pays it and hands back).
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// InitializeJackpot opens the game for the won jackpot (type 0 grand ... 3 mini, amount from
    /// the server); the game (PrepareJackpotGame, written per kind: pick one, flip three, wheel)
    /// reveals it and calls FinishJackpot, which closes it and runs the spin flow's callback.
    /// </summary>
    public class JackpotGameManager : MonoBehaviour
    {
        public GameObject jackpotBackground;
        public GameObject jackpotGame;
        public AudioClip jackpotBgm;

        protected int jackpotType = -1;
        protected long jackpotWinAmount;
        protected Action onCompleteAction;

        public virtual void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }

                return;
            }

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType);
            SetShown(true);
            PlayJackpotBGM();
        }

        /// <summary>
        /// Lays out the game for the jackpot: size pieces, clickNeeded picks.
        /// </summary>
        protected virtual void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
        }

        protected void PlayJackpotBGM()
        {
            if (jackpotBgm != null)
            {
                SoundManager.Play(jackpotBgm, true);
            }
        }

        /// <summary>
        /// The jackpot has been shown: the game closes and the spin flow goes on.
        /// </summary>
        protected virtual void FinishJackpot()
        {
            SetShown(false);
            Action callback = onCompleteAction;
            onCompleteAction = null;
            jackpotType = -1;
            if (callback != null)
            {
                callback();
            }
        }

        private void SetShown(bool shown)
        {
            if (jackpotBackground != null)
            {
                jackpotBackground.SetActive(shown);
            }

            if (jackpotGame != null)
            {
                jackpotGame.SetActive(shown);
            }
        }
    }
}
