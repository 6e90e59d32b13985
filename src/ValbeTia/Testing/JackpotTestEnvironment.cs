/*
 * Activates a jackpot game and initializes it half a second later.
 */
using UnityEngine;
using ValbeTia.Util;
using ValbeTia.SlotMachine.Game;
using LitJson;

namespace ValbeTia.Testing{
    public class JackpotTestEnvironment : MonoBehaviour {
        [SerializeField]
        private PickOneJackpotGame jackpotController;

        private void Awake()
        {
            jackpotController.gameObject.SetActive(true);
            // Invoke finds Setup by name, so the method must keep that name; initialization waits
            // 0.5 s after activation.
            Invoke("Setup", 0.5f);
        }

        private void Setup()
        {
            jackpotController.InitializeJackpot(0, 12L, null);
        }
    }

}
