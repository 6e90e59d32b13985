/*
 * Shows a currency notice once per fresh login. The page moves into view and fills its texts from
 * the locale, adding the currency name and rate. On OK it destroys itself and clears isFreshLogin.
 * When the login is not fresh it removes itself at once, before the button handler or the language
 * hookup is registered.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class AgreementPage : MonoBehaviour, ILanguageManager
    {
        public GameObject okButton;
        public EasyFontTextMesh title;
        public EasyFontTextMesh message1;
        public EasyFontTextMesh message2;

        [SerializeField]
        private Vector3 appearPosition;

        void Start()
        {
            ShowPage();
            if (!DataManager.Instance.isFreshLogin)
            {
                Debug.Log("this is not a fresh login, so we're not going to display this agreement thing.");
                HideAndGoToNext();
                return;
            }

            okButton.GetComponent<tk2dUIItem>().OnClick += ButtonPressed;
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        private void ShowPage()
        {
            transform.localPosition = appearPosition;
        }

        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            // Rounds to cents, then groups thousands using the current culture and keeps at least
            // one integer digit: 1234.567 becomes 1,234.57 and 0.5 becomes 0.50.
            string rateValue = (Mathf.Round(DataManager.Instance.currencyRate * 100f) / 100f).ToString("###,###,###,##0.00");
            title.Text = data.titleCurrencyNotice;
            message1.Text = data.titleCurrencyContent01;
            message2.Text = data.titleCurrencyContent02 + " " + DataManager.Instance.currencyName + " " + rateValue;
            okButton.GetComponentInChildren<EasyFontTextMesh>().Text = data.titleOkay;
        }

        private void ButtonPressed()
        {
            HideAndGoToNext();
        }

        private void HideAndGoToNext()
        {
            // Destroy takes effect at the end of the frame, so the flag reset and announcement
            // check below still run.
            Destroy(this.gameObject);
            DataManager.Instance.isFreshLogin = false;
            CheckToShowAnnouncement();
        }

        private void CheckToShowAnnouncement()
        {
        }

        private void ShowAnnouncement()
        {

        }
    }
}
