/*
 * Keeps a set of pay-table symbols in step with the bet. On Start it finds the SpinManager and
 * recalculates every symbol with slotdata.totalBet, and each OnTotalBetChange event repeats that.
 * A winning-line event turns off every symbol's win indicator; room subclasses extend this to
 * switch one indicator back on, or add steps to Recalculate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPayManager : MonoBehaviour
    {
        public DynamicPaySymbol[] paySymbolArray;
        /// <summary>
        /// Found in Start; subclasses read slotdata from it.
        /// </summary>
        protected SpinManager spinManager;

        Dictionary<int, DynamicPaySymbol> symbolDictionary = new Dictionary<int, DynamicPaySymbol>();

        void Start()
        {
            spinManager = FindObjectOfType<SpinManager>();
            Recalculate(spinManager.slotdata.totalBet);
        }

        void OnEnable()
        {
            SlotMachineEvent.OnTotalBetChange += Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += DisplayWinLineInfo;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnTotalBetChange -= Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= DisplayWinLineInfo;
        }

        /// <summary>
        /// Indexes symbols by the spriteId of their first child tk2dSprite, using -1 when none is
        /// found; for a repeated id the first symbol is kept.
        /// </summary>
        void ProcessPaytableDataForReading()
        {
            foreach (DynamicPaySymbol paySymbol in paySymbolArray)
            {
                int id = -1;
                tk2dSprite sprite = paySymbol.GetComponentInChildren<tk2dSprite>();
                if (sprite != null)
                {
                    id = sprite.spriteId;
                }

                if (!symbolDictionary.ContainsKey(id))
                {
                    symbolDictionary[id] = paySymbol;
                }
            }

            Debug.Log("Complete register total pay symbols:" + symbolDictionary.Keys.Count);
        }

        /// <summary>
        /// A null array skips the work. Otherwise each symbol gets its amounts for the bet and has
        /// its count column refilled.
        /// </summary>
        public virtual void Recalculate(double totalBet)
        {
            if (paySymbolArray != null)
            {
                foreach (DynamicPaySymbol paySymbol in paySymbolArray)
                {
                    paySymbol.Calculate(totalBet);
                    paySymbol.PopulateCount();
                }
            }

        }

        /// <summary>
        /// Only clears the indicators here; subclasses choose which one to show.
        /// </summary>
        public virtual void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            for (int i = 0; i < paySymbolArray.Length; i++)
            {
                paySymbolArray[i].DeactiveWinIndicator();
            }
        }
    }
}
