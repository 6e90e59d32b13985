/*
 * A single clickable cell of the jackpot pick game. It registers with the cell manager, forwards
 * clicks to it, and, when given a tier value, shows the matching sprite under a short dissolve
 * overlay. The cell keeps its face-down sprite so that it can be restored on reset and shown in
 * that overlay. The shown sprite depends on the locale as well as the tier, so it is picked again
 * both on a reveal and whenever the localization manager reports a change. Only English and
 * Chinese sprite sets exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    [RequireComponent(typeof(Button), typeof(Image))]
    public class HoneyGoldJackpotGameCell : MonoBehaviour, ILocaleUpdated
    {

        [SerializeField]
        private Button m_CellButton;
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private GameObject m_DissolvingPrefab;
        public Sprite[] WinningTypeSprites = new Sprite[4];
        public Sprite[] ChineseWinningTypeSprites = new Sprite[4];

        [VisibleOnly, SerializeField]
        private Sprite m_DefaultSprite;

        public Action<HoneyGoldJackpotGameCell> OnClickedButtonEvent;

        /// <summary>
        /// -1 marks a face-down cell, and ChangeSprite does nothing while it holds this value.
        /// </summary>
        private int m_CurrentWiningType = -1;


        private bool blocaleSetuped = false;
    
        [VisibleOnly, SerializeField]
        private LocaleType m_CurrentLanguage;

        private void Awake()
        {
            // Called here and again from Start: if the localization manager is not there yet, the
            // first call falls back to English and leaves the flag unset, so the later call can
            // still register.
            SetupLocaleListener();

            if (m_CellButton == null) {
                m_CellButton = GetComponent<Button>();
            }

            if (m_Image == null)
            {
                m_Image = GetComponent<Image>();
            }

            // Taken before any reveal changes the image, so this is the face-down sprite that
            // ResetCell and the dissolve overlay use.
            m_DefaultSprite = m_Image.sprite;

            m_CellButton.onClick.AddListener(ClickedButton);
        }
    
        // Start is called before the first frame update
        public void Start()
        {
            HoneyGoldJackpotCellManager.Instance.RegisterCells(this);
            SetupLocaleListener();
        }

        private void ClickedButton()
        {
            if(OnClickedButtonEvent != null)
            {
                OnClickedButtonEvent.Invoke(this);
            }
        }

        private void SetupLocaleListener()
        {
            if (blocaleSetuped)
            {
                return;
            }

            //register this object to notify when locale changes
            if (ValbeTiaGameManager.mLocalizationManagerHandler != null)
            {
                ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale);

                blocaleSetuped = true;
            }
            else
            {
                ChangeLanguage(LocaleType.EN);
            }
        }

        public void Present(int WiningType)
        {

            var obj = Instantiate(m_DissolvingPrefab, transform);
            
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // The prefab's first child must hold an Image, and it is given the face-down sprite.
            obj.transform.GetChild(0).GetComponent<Image>().sprite = m_DefaultSprite;
            // The overlay is removed after 1.6 seconds, whatever the manager's presenting time is.
            Destroy(obj, 1.6f);

            // A revealed cell raises no more clicks until ResetCell turns the button back on.
            m_CellButton.interactable = false;

            m_CurrentWiningType = WiningType;
            ChangeSprite();
        }

        public void ResetCell()
        {
            m_CurrentWiningType = -1;

            m_CellButton.interactable = true;

            m_Image.sprite = m_DefaultSprite;
        }

        #region ILocaleUpdated
        public void OnLocaleUpdated(BriveMex.Language.LocaleDataAdapter _localeData)
        {
            ChangeLanguage(_localeData.GetLocaleType());
        }

        private void ChangeLanguage(LocaleType locale)
        {
            // Any locale other than EN or CN uses the English sprites.
            if (locale == LocaleType.EN || locale == LocaleType.CN)
            {
                m_CurrentLanguage = locale;
            }
            else
            {
                m_CurrentLanguage = LocaleType.EN;
            }

            ChangeSprite();
        }
        #endregion

        private void ChangeSprite()
        {
            if (m_CurrentWiningType == -1)
            {
                return;
            }

            // The tier value is used directly as an array index, so it must lie within the sprite
            // arrays, which hold four entries by default (indexes 0 to 3).
            if (m_CurrentLanguage == LocaleType.EN)
            {
                m_Image.sprite = WinningTypeSprites[m_CurrentWiningType];
            }
            else if (m_CurrentLanguage ==LocaleType.CN)
            {
                m_Image.sprite = ChineseWinningTypeSprites[m_CurrentWiningType];
            }
        }
    }
}
