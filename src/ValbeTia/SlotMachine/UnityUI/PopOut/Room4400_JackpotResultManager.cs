/*
 * Turns each reveal from the jackpot pop-out into a result animation. It records where the
 * defeated enemy stood and calls Won on every handler whose type matches the revealed type.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_JackpotResultManager : MonoBehaviour
    {
        public Room4400_JackpotResultHandler[] AllHandler;

        public GameObject Woman;
        public GameObject Man;

        public GameObject[] ResultParticles = new GameObject[4];

        private Vector3 m_StartLocation;

        void Awake()
        {
            if (AllHandler == null)
            {
                AllHandler = transform.GetComponentsInChildren<Room4400_JackpotResultHandler>();
            }

            Room4400_JackpotPopOut.OnEnemyDiedCallback += OnEnemyDied;
        }

        private void OnDestroy()
        {
            Room4400_JackpotPopOut.OnEnemyDiedCallback -= OnEnemyDied;
        }

        public void OnEnemyDied(int WinningType, int EnemyType)
        {
            // Enemy 0 starts from Woman and enemy 1 from Man; any other value keeps the previous
            // start position.
            if (EnemyType == 0)
            {
                m_StartLocation = Woman.transform.position;
            }
            else if (EnemyType == 1)
            {
                m_StartLocation = Man.transform.position;
            }

            // Handlers are matched by the type number given in Awake order, not by their position
            // in this array.
            foreach (var Handler in AllHandler)
            {
                if (Handler.m_MyWinningType == WinningType)
                {
                    Handler.Won(ref m_StartLocation);
                }
            }
        }
    }
}
