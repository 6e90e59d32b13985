/*
 * Applies one serialized state to a single symbol or to each symbol in an array through
 * TriggerState with no extra key. Symbols that have not been set up ignore it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class SymbolObjectStateTriggerHelper : MonoBehaviour
    {
        [SerializeField] private ReelSymbolState targetState;
        
        public void Execute (ReelObjectSymbol symbolObject) {
            symbolObject.TriggerState (targetState);
        }

        public void Execute (ReelObjectSymbol[] symbolObjects) {
            for (int i = 0; i < symbolObjects.Length; i++) {
                symbolObjects [i].TriggerState (targetState);
            }
        }
    }
}
