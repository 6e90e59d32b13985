/*
 * Shows this object whenever MovingStickyWildPresenter raises its spinning event, subscribing in
 * Awake and unsubscribing in OnDestroy so a destroyed overlay is not called.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class VileVixenWildBlackOverlay : MonoBehaviour
    {
        private void Awake()
        {
            MovingStickyWildPresenter.s_SpinningEvent += this.OnReachedSignal;
        }

        private void OnDestroy()
        {
            MovingStickyWildPresenter.s_SpinningEvent -= this.OnReachedSignal;
        }

        void OnReachedSignal (int SymbolID, int ReelNumber, int Position)
        {
            this.gameObject.SetActive(true);
        }
    }
}
