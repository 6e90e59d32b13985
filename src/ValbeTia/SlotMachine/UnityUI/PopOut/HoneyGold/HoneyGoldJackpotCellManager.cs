/*
 * Runs the reveal sequence of the jackpot pick game. Cells register themselves, the pop-out
 * supplies an ordered array of tier values, and each accepted click hands the next value to the
 * clicked cell. A click is accepted only while the state is idle and values remain, and the state
 * stays presenting for PresentingDuration seconds after each reveal. Listeners hear of each reveal
 * through OnPresenting, of a reset through OnResetManager, and of the last reveal finishing
 * through FinishJackpotGame. SetDisplayTargets must be called before the first click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    public class HoneyGoldJackpotCellManager : MonoBehaviour
    {
        [VisibleOnly, SerializeField]
        private ECellManagerState m_CurrentState;
    
        public static HoneyGoldJackpotCellManager Instance { get; private set; }
        public ECellManagerState CurrentState { get { return m_CurrentState; } private set { m_CurrentState = value; } }
        /// <summary>
        /// Static, so the position is shared by every manager instance and survives one being
        /// destroyed; only ResetManager puts it back to zero.
        /// </summary>
        private static int s_CurrentIndex = 0;
        private HashSet<HoneyGoldJackpotGameCell> RegisteredCells = new HashSet<HoneyGoldJackpotGameCell>();
        private int[] m_DisplayTargets;

        public CellManagerEvents Events;
        public float PresentingDuration = 1.5f;
    
        private void Awake()
        {
            // A newer manager replaces the old one by destroying the old one's GameObject, so
            // Instance points at the latest to wake.
            if(Instance != null)
            {
                Destroy(Instance.gameObject);
            }

            Instance = this;
        }

        public void ResetManager()
        {
            if(RegisteredCells != null)
            {
                foreach(var cell in RegisteredCells)
                {
                    cell.ResetCell();
                }
            }

            s_CurrentIndex = 0;

            m_CurrentState = ECellManagerState.CMS_Idle;

            if(Events.OnResetManager != null)
            {
                Events.OnResetManager.Invoke();
            }
        }

        public void RegisterCells(HoneyGoldJackpotGameCell CellToRegister)
        {
            if(RegisteredCells.Contains(CellToRegister))
            {
                Debug.LogWarning("Registering Objects that is already Existing : " + CellToRegister);
                return;
            }
        
            RegisteredCells.Add(CellToRegister);

            // Plain assignment, so this handler replaces any earlier click callback on the cell.
            CellToRegister.OnClickedButtonEvent = OnClickedEvent;
        }

        public void SetDisplayTargets(int[] DisplayTargets)
        {
            m_DisplayTargets = DisplayTargets;
        }

        public void OnClickedEvent(HoneyGoldJackpotGameCell Cell)
        {
            // Example: with targets {2,0,2}, the third accepted click reads index 2 and moves the
            // index to 3, and any further click returns here.
            if(s_CurrentIndex >= m_DisplayTargets.Length || m_CurrentState != ECellManagerState.CMS_Idle)
            {
                return;
            }

            m_CurrentState = ECellManagerState.CMS_Presenting;
        
            int winningType = m_DisplayTargets[s_CurrentIndex];

            Cell.Present(winningType);

            if(Events.OnPresenting != null)
            {                
                Events.OnPresenting.Invoke(winningType);
            }

            s_CurrentIndex++;

            StartCoroutine(OnFinishPresent(Cell));
        }

        public IEnumerator OnFinishPresent(HoneyGoldJackpotGameCell Cell)
        {
            yield return new WaitForSeconds(PresentingDuration);

            m_CurrentState = ECellManagerState.CMS_Idle;

            // Checked after the wait, so the game finishes only once the final reveal has had its
            // full presenting time.
            if(s_CurrentIndex >= m_DisplayTargets.Length && Events.FinishJackpotGame != null)
            {
                Events.FinishJackpotGame.Invoke();
            }
        }
    }

    [Serializable] public class CellManagerEvents
    {
        [Serializable] public class IntUnityEvent : UnityEngine.Events.UnityEvent<int> { };
        public IntUnityEvent OnPresenting;
        public IntUnityEvent OnFinishPresenting;

        public UnityEngine.Events.UnityEvent OnResetManager;
        public UnityEngine.Events.UnityEvent FinishJackpotGame;
    }
}
