/*
 * Each result handler stands for one symbol type and shows a result slot each time that type is
 * revealed. A static counter gives handlers consecutive type numbers in Awake order. On each Won
 * call the handler fills its next slot and flies a particle to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{

    public class Room4400_JackpotResultHandler : MonoBehaviour
    {
        private static int s_WinningType = -1;

        private int m_CurrentIndex; 

        public GameObject ResultParticles;

        /// <summary>
        /// Slots are filled in order, one per Won call, so there must be at least as many entries
        /// as reveals of this handler's type.
        /// </summary>
        public GameObject[] ResultGO = new GameObject[3];

        [VisibleOnly]
        public int m_MyWinningType = -1;

        private void Awake()
        {
            // Each instance takes the next type number in Awake order, so scene order decides
            // which handler is type 0, 1 and so on; the counter starts again once they are destroyed.
            m_MyWinningType = s_WinningType = ++s_WinningType;

            Room4400_JackpotPopOut.OnReset += Reset;
        }

        private void OnDestroy()
        {
            // Puts the counter back to -1 so handlers created later are numbered from 0 again.
            s_WinningType = -1;
            Room4400_JackpotPopOut.OnReset -= Reset;
        }

        public void Won(ref Vector3 StartLocation)
        {
            GameObject TargetGO = ResultGO[m_CurrentIndex];

            TargetGO.SetActive(true);

            // The particle starts at the position the result manager took from the defeated enemy.
            StartCoroutine(LerpParticleToLocation( StartLocation, TargetGO.transform.position));

            ++m_CurrentIndex;
        }

        public void Reset()
        {
            m_CurrentIndex = 0;
            foreach (var GameObj in ResultGO)
            {
                GameObj.SetActive(false);
            }
        }

        private IEnumerator LerpParticleToLocation( Vector3 StartLocation, Vector3 EndLocation)
        {
            float Alpha = 0.0f;

            GameObject NewParticle = Instantiate<GameObject>(ResultParticles);
            // The clone stays inactive while it is moved, so it first appears at StartLocation.
            NewParticle.SetActive(false);
            NewParticle.transform.position = StartLocation;
            NewParticle.SetActive(true);

            while (Alpha < 1.0f)
            {
                NewParticle.transform.position = Vector3.Lerp( StartLocation, EndLocation, Alpha);

                yield return new WaitForFixedUpdate();

                // Alpha grows by one fixed step per physics tick, so the flight takes about one
                // second; with a fixedDeltaTime of 0.02 that is 50 ticks.
                Alpha = Mathf.Min(Time.fixedDeltaTime + Alpha, 1.0f);
            }

            Destroy(NewParticle);
        }
    }
}
