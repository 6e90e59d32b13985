/*
 * Holds the free-spin scene objects and registers with LanguageManager, so the free-spins title
 * text follows the current language. When no title is assigned, the language update skips it.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class FreeSpinManager : MonoBehaviour, ILanguageManager
    {
        public GameObject fadeBackground;
        public GameObject playModeBackground;
        public GameObject freeSpinModeBackground;

        public GameObject extraFreeSpinContent;
        public GameObject textExtraFreeSpin;

        public GameObject titleFreeSpins;

        void Start()
        {
            LanguageManager.Register(this);
        }

        public void ChangeLanguage(LanguageData manager)
        {
            if (titleFreeSpins != null )
            {
                titleFreeSpins.GetComponent <EasyFontTextMesh> ().Text = manager.titleFreeSpins;
            }
        }
    }
}
