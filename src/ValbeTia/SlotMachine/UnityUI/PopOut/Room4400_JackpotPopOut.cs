/*
 * Runs a jackpot reveal in which each defeated enemy reveals one symbol type, and the winning type
 * must come up at least three times. Before the panel shows, ExecutePreActiveSetup resets the
 * shared state and reads the winning type. It then picks a reveal count and builds the sequence of
 * shown types, with some positions replaced by fake types. The selection manager's static
 * OnEnemyDie delegate calls OnEnemyDied once per kill. Each call passes the next shown type and
 * the enemy index to OnEnemyDiedCallback, and the panel hides itself after the last reveal.
 * OnReset tells the selection and result objects to clear themselves whenever the pop-out is
 * reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using static ValbeTia.SlotMachine.UnityUI.SlotDataController;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_JackpotPopOut : PopOutPanel
    {
        /// <summary>
        /// Type shown at each reveal, indexed in reveal order; null until SetDisplayTarget runs.
        /// </summary>
        [VisibleOnly]
        [SerializeField]
        private int[] m_DisplayTargets;

        /// <summary>
        /// Static events shared with the result and selection objects; they subscribe in Awake and
        /// unsubscribe when destroyed.
        /// </summary>
        public static System.Action OnReset;
        public static System.Action<int, int> OnEnemyDiedCallback;

        /// <summary>
        /// Maps a reveal index to the fake type shown there; null when a round has no fakes.
        /// </summary>
        private Dictionary<int, int> m_FakeTargets;

        [VisibleOnly]
        [SerializeField]
        private int m_WinningType = -1;
        [VisibleOnly]
        [SerializeField]
        private int m_AmountOfReveals = -1;

        // Serialized Var
        [Range(3, 10)]
        [SerializeField]
        private int m_MinAmountOfReveals = 3;
        [Range(3, 10)]
        [SerializeField]
        private int m_MaxAmountOfReveals = 4;

        /// <summary>
        /// Seconds between the final reveal and Hide.
        /// </summary>
        public float DelayHideOnCompleted = 5.0f;

        protected override void ExecuteSetup(object[] parameters)
        {

        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            ResetPopOut();
            JackpotData Data = (JackpotData)parameters[0];
            m_WinningType = Data.type;
            // The integer Random.Range excludes its upper bound, so the +1 makes the maximum
            // reachable; with 3 and 4 the count is 3 or 4.
            m_AmountOfReveals = Random.Range( m_MinAmountOfReveals, m_MaxAmountOfReveals + 1 );

            SetDisplayTarget();
        }

        protected override void DoHide()
        {
        }

        public void ResetPopOut()
        {
            m_DisplayTargets = null;
            m_FakeTargets = null;
            // Only this sets the static counter to 0; until the first reset it is -1.
            s_CurrentIndex = 0;

            if (OnReset != null)
            {
                OnReset();
            }
        }

        /// <summary>
        /// Delegates are immutable, so += on the ref parameter replaces the caller's own variable;
        /// without ref the subscription would be lost.
        /// </summary>
        public void RegisterOnEnemyDiedCallback( ref System.Action<int> Callback )
        {
            Callback += OnEnemyDied;
        }

        public bool CanInteract()
        {
            // Before the first setup m_AmountOfReveals is -1, so no click is accepted.
            return s_CurrentIndex < m_AmountOfReveals;

        }

        private void SetDisplayTarget()
        {
            m_DisplayTargets = new int[m_AmountOfReveals];

            // At least three reveals always show the winning type; extra reveals become fakes, up to
            // the number of fakes the fake IDs allow.
            int AmountOfFakeTargets = m_AmountOfReveals - 3;
            // A fake may not use the winning type, so when the winning type is one of the four
            // fake IDs only three remain.
            int AvailableFakeIDs = (m_WinningType >= 0 && m_WinningType < 4) ? 3 : 4;
            // Each fake ID may appear at most twice. With 10 reveals and winning type 2, the seven
            // extra reveals are capped at 3 * 2 = 6 fakes.
            AmountOfFakeTargets = Mathf.Min(AmountOfFakeTargets, AvailableFakeIDs * 2);
            if (AmountOfFakeTargets > 0)
            {
                m_FakeTargets = new Dictionary<int, int>();
                RecursiveChooseFakeTargets( AmountOfFakeTargets);
            }

            for (int i = 0; i < m_AmountOfReveals; i++)
            {
                if (m_FakeTargets != null && m_FakeTargets.ContainsKey(i))
                {
                    m_DisplayTargets[i] = m_FakeTargets[i];
                }
                else
                {
                    m_DisplayTargets[i] = m_WinningType;
                }
            }
        }

        private void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
        {
            if (m_FakeTargets.Count >= AmountOfFakeTargets)
            {
                return;
            }

            // The upper bound is exclusive, so the final reveal is never a fake, and fake IDs run
            // from 0 to 3.
            int RandomIndex = Random.Range(0, m_AmountOfReveals - 1);
            int RandomFakeID = Random.Range(0, 4);

            int CurrentFakeCount = 0;
            foreach (var Field in m_FakeTargets)
            {
                if (Field.Value == RandomFakeID)
                {
                    ++CurrentFakeCount;
                }
            }
            // If the random index is already assigned, retry
            // or the fake ID is the same as winning ID
            // or all symbols are same
            if (m_FakeTargets.ContainsKey(RandomIndex) 
                || RandomFakeID == m_WinningType
                || CurrentFakeCount >= 2)
            {
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
                return;
            }
            // Each recursion either adds one entry or retries, and it stops once the requested
            // count is reached.
            m_FakeTargets.Add(RandomIndex, RandomFakeID);
            RecursiveChooseFakeTargets(AmountOfFakeTargets);
        }

        private void OnEnemyDied(int EnemyType)
        {
            if (s_CurrentIndex >= m_AmountOfReveals)
            {
                // When you attack too fast, 
                // Things doesn't match in sequence order
                return;
            }

            // Sends the shown type for this reveal and the enemy index (0 or 1) to the result
            // manager.
            OnEnemyDiedCallback(m_DisplayTargets[s_CurrentIndex], EnemyType);

            ++s_CurrentIndex;

            if (s_CurrentIndex == m_AmountOfReveals)
            {
                // The coroutine is started by name, so renaming OnWon would stop the panel from
                // hiding.
                StartCoroutine("OnWon");
            }
        }

        private IEnumerator OnWon()
        {
            yield return new WaitForSeconds(DelayHideOnCompleted);

            Hide();
        }

        /// <summary>
        /// Static, so every instance shares one reveal position.
        /// </summary>
        private static int s_CurrentIndex = -1;
    }
}
