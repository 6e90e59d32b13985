/*
 * Exposes the scene's SpinManager total-bet recalculation as a method, finding the SpinManager
 * once in Start.
 */
namespace ValbeTia.SlotMachine
{
    public class ReelTypeManager : UnityEngine.MonoBehaviour
    {
        private SpinManager spinManager; 
        
        private void Start()
        {
            spinManager = FindObjectOfType<SpinManager>();
        }

        public void CalTotalBet()
        {
            spinManager.CalTotalBet();
        }
    }
}
