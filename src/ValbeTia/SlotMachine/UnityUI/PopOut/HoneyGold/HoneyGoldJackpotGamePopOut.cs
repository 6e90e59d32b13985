/*
 * Sets up the jackpot pick game when the pop-out opens. It reads the won tier from the JackpotData
 * parameter, rolls how many reveals the game takes, and builds the ordered tier values that the
 * cell manager hands out click by click. Exactly three entries carry the won tier. Every other
 * entry is a decoy of a different tier, with at most two decoys of any one tier. Resetting clears
 * the previous list and resets the shared cell manager before a new list is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.UnityUI.SlotDataController;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    public class HoneyGoldJackpotGamePopOut : PopOutPanel
    {
        [SerializeField, Range(3,10)]
        private int m_MinAmountOfReveals;
        [SerializeField, Range(3,10)]
        private int m_MaxAmountOfReveals;

        [VisibleOnly, SerializeField]
        private int[] m_DisplayTargets;
        private Dictionary<int, int> m_FakeTargets;

        [VisibleOnly, SerializeField]
        private int m_WinningType = -1;
        [VisibleOnly, SerializeField]
        private int m_AmountOfReveals = -1;

        protected override void ExecuteSetup(object[] parameters) { }
        
        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            // Reset first, so that the manager's index and cells from a previous game do not carry
            // into this one.
            ResetPopOut();

            // parameters[0] must be a JackpotData; the cast throws on any other type.
            JackpotData data = (JackpotData)parameters[0];
            
            m_WinningType = data.type;
            
            // The maximum is made inclusive; for example min 3, max 5 gives 3, 4 or 5 reveals.
            // At most nine: three of the won tier plus two decoys of each of the other three tiers.
            m_AmountOfReveals = Mathf.Min(UnityEngine.Random.Range(m_MinAmountOfReveals, m_MaxAmountOfReveals + 1), 9);
            
            SetDisplayTarget();
        }
        
        protected override void DoHide() {}

        public void ResetPopOut()
        {
            m_DisplayTargets = null;
            m_FakeTargets = null;
            
            if(HoneyGoldJackpotCellManager.Instance != null)
            {
                HoneyGoldJackpotCellManager.Instance.ResetManager();
            }
        }

        private void SetDisplayTarget()
        {
            m_DisplayTargets = new int[m_AmountOfReveals];

            // Every reveal beyond three is a decoy. With exactly three reveals no dictionary is
            // made, and the field stays null from ResetPopOut, which the loop below checks for.
            int AmountOfFakeTargets = m_AmountOfReveals - 3;

            if(AmountOfFakeTargets > 0)
            {
                m_FakeTargets = new Dictionary<int, int>();

                RecursiveChooseFakeTargets(AmountOfFakeTargets);
            }           


            // Example: winning type 1, five reveals and decoys {1:0, 3:2} give the targets [1, 0,
            // 1, 2, 1].
            for (int i = 0; i < m_AmountOfReveals; i++)
            {
                if(m_FakeTargets != null && m_FakeTargets.ContainsKey(i))
                {
                    m_DisplayTargets[i] = m_FakeTargets[i];
                }
                else
                {
                    m_DisplayTargets[i] = m_WinningType;
                }
            }

            HoneyGoldJackpotCellManager.Instance.SetDisplayTargets(m_DisplayTargets);
        }

        /// <summary>
        /// Draws a random position and tier and keeps them only when the position is free, the tier
        /// differs from the won one, and that tier has fewer than two decoys. Each attempt, kept or
        /// not, makes one more recursive call, until enough decoys exist.
        /// </summary>
        private void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
        {
            if(m_FakeTargets.Count >= AmountOfFakeTargets)
            {
                return;
            }

            // The integer Range excludes its maximum, so positions run from 0 to m_AmountOfReveals
            // - 2 and the last reveal is never a decoy.
            int randomIndex = UnityEngine.Random.Range(0, m_AmountOfReveals-1);

            int randomType = UnityEngine.Random.Range(0, 4);

            int amountOfRandomTargetFake = 0;

            foreach(var kvp in m_FakeTargets)
            {
                if(kvp.Value == randomType)
                {
                    amountOfRandomTargetFake++;
                }
            }

            if (m_FakeTargets.ContainsKey(randomIndex) || randomType == m_WinningType || amountOfRandomTargetFake >= 2)
            {
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
                return;
            }

            m_FakeTargets.Add(randomIndex, randomType);

            RecursiveChooseFakeTargets(AmountOfFakeTargets);
        }
    }
}
