// Project class (was missing): the feature explanation pop-ups of the P-server rooms (a panel per feature, shown as the feature starts, closed by continue).
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// One panel per explained feature (panels[id]); Show(id, true) opens it as a pop-up that the
    /// continue button closes, and the feature goes on from there.
    /// </summary>
    public class HelpManagerV3 : MonoBehaviour
    {
        public enum PanelIds
        {
            Paytable = 0,
            JackpotGame = 1
        }

        private static HelpManagerV3 instance;

        public GameObject[] panels = new GameObject[0];
        public GameObject continueButton;
        public GameObject background;

        protected int currentPanel = -1;
        protected bool isPopUp;

        public static HelpManagerV3 GetInstance()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HelpManagerV3>();
            }

            return instance;
        }

        protected virtual void Awake()
        {
            instance = this;
            SlotUI.AddClick(continueButton, OnClickContinue);

            HideAll();
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void HideAll()
        {
            foreach (GameObject panel in panels)
            {
                if (panel != null)
                {
                    panel.SetActive(false);
                }
            }

            if (background != null)
            {
                background.SetActive(false);
            }

            if (continueButton != null)
            {
                continueButton.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the panel; as a pop-up it waits for continue.
        /// </summary>
        public void Show(int panelId, bool popUp = false)
        {
            HideAll();
            currentPanel = panelId;
            isPopUp = popUp;
            if (panelId >= 0 && panelId < panels.Length && panels[panelId] != null)
            {
                panels[panelId].SetActive(true);
            }

            if (background != null)
            {
                background.SetActive(true);
            }

            if (continueButton != null)
            {
                continueButton.SetActive(popUp);
            }
        }

        public void Hide()
        {
            HideAll();
            currentPanel = -1;
        }

        protected virtual void OnClickContinue()
        {
            isPopUp = false;
            Hide();
        }
    }
}
