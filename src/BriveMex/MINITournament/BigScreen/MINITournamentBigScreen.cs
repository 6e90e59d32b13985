/*
 * Plays the big-screen countdown effects when a countdown trigger arrives. Start hides every
 * particle object in objParticles. OnTriggerCountDown then adds one to countStart and sets
 * countEnd to zero. Only when the tournament manager reports no active session does it also turn
 * on the first two particle objects and play the landing animator's start state.
 */
using UnityEngine;

namespace BriveMex.MINITournament.BigScreen {

    public class MINITournamentBigScreen : MonoBehaviour {

        [SerializeField]
        private Animator animatorLanding;

        [Header("Effect Reference")]
        [SerializeField]
        private GameObject[] objParticles;
        [SerializeField]
        private GameObject imgStar;
        [SerializeField]
        private GameObject ptcStar;

        private bool isStart;
        private int countStart;
        private int countEnd;

        private void Start() {
            InitializeScene();
        }

        public void OnTriggerCountDown() {
            Debug.LogWarning("STARTTTTTTTTTTTTTTTTTTTTTTTTTTTT");
            countStart++;
            countEnd = 0;

            // Needs objParticles to hold at least two entries; with fewer, the indexing below
            // throws.
            if (!Singleton<MINITournamentManager>.Instance.HasActiveSession) {

                objParticles[0].SetActive(true);
                objParticles[1].SetActive(true);
                animatorLanding.Play("bs_cd_parent_start");
            }
        }
        
        public void OnTriggerCoundDownEnd() {
            Debug.LogWarning("ENDDDDDDDDDDDDDDDDDDDDDDDDDDDDD");
        }

        private void ActiveCountDownEffect(bool isActive = true) {
            ptcStar.SetActive(isActive);
            for (int i = 0; i < objParticles.Length; i++) {
                objParticles[i].SetActive(isActive);
            }
        }
        
        private void InitializeScene() {
            for (int i=0;i<objParticles.Length;i++) {
                objParticles[i].SetActive(false);
            }
        }
    }

}
