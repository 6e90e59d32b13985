/*
 * Shows and hides a jackpot panel through a transition, with an exit-mask button behind it that
 * closes the panel. Data arrives through SetJackpotData but is drawn only by the subclass's
 * ExecutePopulateJackpotData, once per data set, on the next show. The transiting flag makes show
 * and hide requests be ignored until the current transition's callback clears it. Only AttempHide
 * overrides that.
 */
using UnityEngine;
using UnityEngine.UI;
using OneSDK.Slot;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public abstract class JackpotPanelController : MonoBehaviour
    {
        [SerializeField]
        private Button exitMask;

        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;

        private bool panelShowed;

        private JackpotData jackpotData;

        private bool latestJackpotDataPopulated;

        /// <summary>
        /// Stays false until the first SetJackpotData call, and the panel refuses to open before
        /// then.
        /// </summary>
        private bool dataReceived;

        private bool transiting;

        protected JackpotData latestJackpotData
        {
            get { return jackpotData; }
        }

        protected virtual void Awake()
        {
            exitMask.gameObject.SetActive(false);

            exitMask.onClick.AddListener(OnExitMaskClicked);
        }

        protected abstract void ExecutePopulateJackpotData();

        public void TogglePanel()
        {
            SetPanelActive(!panelShowed);
        }

        public void AttempHide()
        {
            // Clearing transiting first lets this hide go through even while a show transition is
            // still running.
            transiting = false;

            SetPanelActive(false);
        }

        public void SetJackpotData(JackpotData jackpotData)
        {
            dataReceived = true;

            this.jackpotData = jackpotData;
            latestJackpotDataPopulated = false;
        }

        public void OnExitMaskClicked()
        {
            if (panelShowed)
                SetPanelActive(false);
        }

        private void SetPanelActive(bool active)
        {
            // Opening is refused until data has been received, while closing is always allowed.
            if (active && !dataReceived)
                return;

            // A request that matches the current state, or arrives during a transition, does
            // nothing.
            if (transiting == false && panelShowed != active)
            {
                if (active)
                {
                    gameObject.SetActive(true);
                    // Runs at most once per SetJackpotData call, so reopening with unchanged data
                    // reuses what was already drawn.
                    if (!latestJackpotDataPopulated)
                    {
                        ExecutePopulateJackpotData();
                        latestJackpotDataPopulated = true;
                    }
                }

                transiting = true;
                panelShowed = active;

                exitMask.gameObject.SetActive(active);

                if (active)
                {
                    transitionHandler.Show(() =>
                    {
                        transiting = false;
                    });
                }
                else
                {
                    transitionHandler.Hide(() =>
                   {
                       transiting = false;
                       ReportState("Completed");
                       // The object is deactivated only when the hide transition finishes, after
                       // "Completed" has been reported.
                       gameObject.SetActive(false);
                   });
                }

                // Reported right after the transition starts, so "Show" or "Hide" comes before the
                // completion callback unless the handler calls that callback synchronously.
                ReportState(active ? "Show" : "Hide");
            }
        }

        protected void ReportState(string key)
        {
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }
    }
}
