/*
 * Adds nothing to the base symbol: its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class SpriteObjectSymbol : ReelObjectSymbol
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
