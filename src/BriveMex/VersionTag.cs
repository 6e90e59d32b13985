using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using BriveMex.Language;

namespace BriveMex
{
    /// <summary>
    /// Version tag on the corner of lobby
    /// </summary>
    public class VersionTag : MonoBehaviour
    {
        [SerializeField] private GameObject environment;
        [SerializeField] private UnityEngine.UI.Text textVersion;
        public Sprite devLabel;
        public Sprite uatLabel;

        private LobbyLocaleDependentBehaviour lobbyLocale;

        // Easter for version text on lobby.
        [SerializeField] private GameObject easterObject;
        int countEaster = 0;
        
        private void Awake()
        {
            if (easterObject != null)
            {
                easterObject.SetActive(false);
            }
            
            ShowEnvironment();
        }

        public void PostLocaleChanged()
        {
            // The existing text is used as the format pattern, so {0} becomes "4.0" and {1}
            // becomes 1004 plus the extra identifier. After one call the placeholders are gone and
            // later calls leave the text as it is.
            textVersion.text = string.Format(textVersion.text, "4.0", 1004 + Configuration.ExtraIdentifier);
        }
        
        /// <summary>
        /// Show current environment
        /// </summary>
        private void ShowEnvironment()
        {
            // Only PROD hides the badge. DEV and UAT swap the sprite, and any other value leaves
            // the badge exactly as it was authored.
            switch(Configuration.CurrentEnvironment)
            {
                case Configuration.Environment.DEV:
                    environment.GetComponent<Image>().sprite = devLabel;
                    break;
                case Configuration.Environment.UAT:
                    environment.GetComponent<Image>().sprite = uatLabel;
                    break;
                case Configuration.Environment.PROD:
                    environment.SetActive(false);
                    break;
            }
        }
        
        /// <summary>
        /// Enable easter object (Add +1 to count every time this function called)
        /// </summary>
        public void CounterEnableEaster()
        {
            // The easter object appears from the eleventh call on and stays visible, because the
            // counter never resets.
            countEaster++;
            easterObject.SetActive(countEaster > 10);
        }
        
        /// <summary>
        /// Extra methods for Fabric.
        /// This is not a part of the lobby
        /// </summary>
        public void FabricCrashIt()
        {
        }
        
        public void FabricNonFatal()
        {
        }
    }
}
