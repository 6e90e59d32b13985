/*
 * Rotates the lobby jackpot display through every jackpot in a dictionary, showing one every
 * JackpotSwapInterval seconds with its name, a diamond sprite named after its id and four
 * formatted amounts. SetAllJackpotData starts the rotation once, and later calls are ignored.
 * ChangeLanguage relabels the four tier titles and switches their font by locale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class LobbyBottomManager : MonoBehaviour, ILanguageManager
    {
        /// <summary>
        /// Seconds each jackpot stays on screen before the next one.
        /// </summary>
        public const float JackpotSwapInterval = 5f;
        public GameObject textGrand;
        public GameObject textMajor;
        public GameObject textMinor;
        public GameObject textMini;

        public GameObject titleGrand;
        public GameObject titleMajor;
        public GameObject titleMinor;
        public GameObject titleMini;

        public EasyFontTextMesh jackpotServerNameText;

        /// <summary>
        /// Static, so it is shared by every instance; Start resets it to 0.
        /// </summary>
        private static int currentIndex = 0;

        private OneSGameServer.GameServer[] jackpotServers;
        private string[] jackpotIdArray;
        public GameObject gameServerJackpotDiamond;
        [SerializeField]
        private Dictionary<string, JackpotData> allJackpotDataDictionary;
        [SerializeField]
        private FontSelection fontSelection;

        [System.Serializable]
        public class FontSelection
        {
            public Font cnFont;
            public Font enFont;
        }

        // Use this for initialization
		void Start()
		{
			LanguageManager.Register(this);
            currentIndex = 0;
		}

        /// <summary>
        /// Only the first call stores the data and starts the coroutine; later calls, even with new
        /// data, return immediately.
        /// </summary>
        private bool hasStartedJackpotSwappingProcess = false; //prevents the coroutine being called multiple times
        public void SetAllJackpotData(Dictionary<string,JackpotData> allJackpotDataDictionary)
        {
            if (hasStartedJackpotSwappingProcess)
            {
                return;
            }
            hasStartedJackpotSwappingProcess = true;
            
            this.allJackpotDataDictionary = allJackpotDataDictionary;            
            // Copies the keys into an array so the coroutine can step through them by index. The
            // dictionary needs at least one key, because the first pass reads index 0.
            jackpotIdArray = new string[allJackpotDataDictionary.Keys.Count];
            this.allJackpotDataDictionary.Keys.CopyTo(jackpotIdArray,0);

            StartCoroutine(SwapServerForJackpotResult());
        }

        private IEnumerator SwapServerForJackpotResult()
        {
            while (hasStartedJackpotSwappingProcess)
            {
                string jackpotId = jackpotIdArray[currentIndex];

                if (this.allJackpotDataDictionary != null && this.allJackpotDataDictionary.ContainsKey(jackpotId))
                {
                    JackpotData jackpotData = this.allJackpotDataDictionary[jackpotId];
                    
                    // The sprite collection must hold a sprite named exactly like the jackpot id.
                    gameServerJackpotDiamond.GetComponent<tk2dSprite>().SetSprite(jackpotId);
                    
                    jackpotServerNameText.Text = jackpotData.Name;
                    // The format groups digits in threes and always shows at least one digit:
                    // 1234567 becomes "1,234,567" and 0 becomes "0", with the separator taken from
                    // the current culture.
                    textGrand.GetComponent<EasyFontTextMesh>().Text = jackpotData.Grand.ToString("###,###,###,##0");
                    textMajor.GetComponent<EasyFontTextMesh>().Text = jackpotData.Major.ToString("###,###,###,##0");
                    textMinor.GetComponent<EasyFontTextMesh>().Text = jackpotData.Minor.ToString("###,###,###,##0");
                    textMini.GetComponent<EasyFontTextMesh>().Text = jackpotData.Mini.ToString("###,###,###,##0");
                }

                // Wraps around: with 3 jackpots the index goes 0, 1, 2, 0. The shown code never
                // clears the flag, so the loop keeps going for as long as the coroutine runs.
                currentIndex = (currentIndex+1)%this.allJackpotDataDictionary.Keys.Count;
                yield return new WaitForSeconds(JackpotSwapInterval);
            }
        }

        public void ChangeLanguage(LanguageData manager)
        {
            if (titleGrand != null)
            {
                SetFontType(LanguageManager.Locale, titleGrand.GetComponent<EasyFontTextMesh>());
                titleGrand.GetComponent<EasyFontTextMesh>().Text = manager.titleGrand;
            }
            if (titleMajor != null)
            {
                SetFontType(LanguageManager.Locale, titleMajor.GetComponent<EasyFontTextMesh>());
                titleMajor.GetComponent<EasyFontTextMesh>().Text = manager.titleMajor;
            }
            if (titleMinor != null)
            {
                SetFontType(LanguageManager.Locale, titleMinor.GetComponent<EasyFontTextMesh>());
                titleMinor.GetComponent<EasyFontTextMesh>().Text = manager.titleMinor;
            }
            if (titleMini != null)
            {
                SetFontType(LanguageManager.Locale, titleMini.GetComponent<EasyFontTextMesh>());
                titleMini.GetComponent<EasyFontTextMesh>().Text = manager.titleMini;
            }
        }


        /// <summary>
        /// The font follows LanguageManager.Locale: EN gets enFont, and every other locale gets
        /// cnFont.
        /// </summary>
        void SetFontType(LocaleCode LanguageType, EasyFontTextMesh easyFont)
        {
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                easyFont.FontType = fontSelection.enFont;
            }
            else
            {
                easyFont.FontType = fontSelection.cnFont;
            }
        }
    }
}
