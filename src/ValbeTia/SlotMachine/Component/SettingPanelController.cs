/*
 * Drives the settings screen. Start finds the tagged panel and parks it below view, and Show and
 * Hide slide it with LeanTween and notify each sub-panel that implements PanelBehaviour. Three
 * Show methods keep exactly one of the game, bet and paytable tabs active. The jackpot panel and
 * the feature pop-up each slide in and out on alternate calls, and the pop-up also responds to
 * ShowEnterFeaturePopUp while this component is enabled.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Component
{
	public class SettingPanelController : MonoBehaviour 
	{
		private GameObject settingPanel;

		public GameObject gameSettingPanel;
		public GameObject betSettingPanel;
		public GameObject paytablePanel;
        public GameObject jackpotPanel;
        public GameObject featurePopUpPanel;

		private GameObject[] panels;

		private bool isJackpotToggle = false;
        private bool isFeaturePopUpTrigger = false;

		public interface PanelBehaviour
		{
			void OnOpen();
			void OnClose();
		}

        private void Awake()
        {
            // Built from the inspector fields. All five must be assigned, because Show and Hide
            // call GetComponent on every entry.
            panels = new GameObject[] { gameSettingPanel, betSettingPanel, paytablePanel, jackpotPanel, featurePopUpPanel };
        }

        private void OnEnable()
        {
            SlotMachineEvent.ShowEnterFeaturePopUp += ShowFeaturePopUpPanel;
        }

        private void OnDisable()
        {
            SlotMachineEvent.ShowEnterFeaturePopUp -= ShowFeaturePopUpPanel;
        }

        // Use this for initialization
        void Start () 
		{
			// Show and Hide tween this object, so they need Start to have run and an object with
			// this tag to exist.
			settingPanel = GameObject.FindGameObjectWithTag ("SettingPanel");
			settingPanel.transform.localPosition = new Vector3 (0, -1000, 1);

			featurePopUpPanel.transform.localPosition = new Vector3(1, 1000, 1);
		}
		
		public void ShowSettingPanel()
		{
            LeanTween.moveLocal(settingPanel, new Vector3(0, 0, 0), 0.2f);

            // Opening always lands on the bet tab.
            ShowBetSettingPanel ();

			foreach (GameObject obj in panels)
			{
				// Only the first component implementing the interface is notified.
				PanelBehaviour panel = obj.GetComponent <PanelBehaviour> ();
				if (panel != null)
				{
					panel.OnOpen ();
				}
			}
		}

		public void HideSettingPanel()
		{
            LeanTween.moveLocal(settingPanel, new Vector3(0, -1000, 0), 0.2f);

            foreach (GameObject obj in panels)
			{
				PanelBehaviour panel = obj.GetComponent <PanelBehaviour> ();
				if (panel != null)
				{
					panel.OnClose ();
				}
			}
		}

		public void ShowGameSettingPanel()
		{
            gameSettingPanel.SetActive (true);
			betSettingPanel.SetActive (false);
			paytablePanel.SetActive (false);
		}

		public void ShowBetSettingPanel()
		{
            gameSettingPanel.SetActive (false);
			betSettingPanel.SetActive (true);
			paytablePanel.SetActive (false);
		}

		public void ShowPaytablePanel()
		{
            gameSettingPanel.SetActive (false);
			betSettingPanel.SetActive (false);
			paytablePanel.SetActive (true);
		}

        public void ToggleJackpotPanel()
        {
            // The flag starts false, so the first call slides the panel in to x=0 and the next
            // slides it out to x=-1500.
            isJackpotToggle = !isJackpotToggle;

            if (isJackpotToggle)
            {
                LeanTween.moveLocal(jackpotPanel, new Vector3(0, 0, 0), 0.2f);
            }
            else
            {
                LeanTween.moveLocal(jackpotPanel, new Vector3(-1500, 0, 0), 0.2f);
            }
        }

        public void ShowFeaturePopUpPanel(int mode)
        {
            // mode is not read. The flag flips on every call, so two events in a row show and then
            // hide the pop-up.
            isFeaturePopUpTrigger = !isFeaturePopUpTrigger;

            if (isFeaturePopUpTrigger)
            {
                LeanTween.moveLocal(featurePopUpPanel, new Vector3(0, 0, 0), 0.2f);
            }
            else
            {
                LeanTween.moveLocal(featurePopUpPanel, new Vector3(0, 1000, 0), 0.2f);
            }
        }
    }
}
