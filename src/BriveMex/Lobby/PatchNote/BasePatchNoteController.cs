/*
 * Fills a patch-note popup with the game manager's current-locale text and, while the game
 * manager's flag is set, queues it with the game manager's popups; PostLocaleChanged fills the
 * version label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Lobby.PatchNote
{
    public class BasePatchNoteController : PopupPanelBehaviour
    {
        [Header("Base UI elements")]
        [SerializeField] private Text txtVersionNumber;
        [SerializeField] private Text txtContent;

        protected override void Start()
        {
            base.Start();
            if (txtContent != null)
            {
                txtContent.text = Singleton<ValbeTiaGameManager>.Instance.CurrentLocalePatchNote;
            }

            if (Singleton<ValbeTiaGameManager>.Instance.IsShowPatchNotes &&
                txtContent != null &&
                !string.IsNullOrEmpty(txtContent.text))
            {
                // Clearing the flag before queuing keeps later instances from queuing the notes
                // again. An empty text queues nothing and leaves the flag set.
                Singleton<ValbeTiaGameManager>.Instance.IsShowPatchNotes = false;
                Singleton<ValbeTiaGameManager>.Instance.AddPopup(this);
            }
        }

        public void PostLocaleChanged()
        {
            if (txtVersionNumber != null)
            {
                var _environment = string.Empty;
                if (Configuration.CurrentEnvironment != Configuration.Environment.PROD)
                {
                    _environment = " (" + Configuration.CurrentEnvironment + ")";
                }
                // The label's current text is the format template: {0} gets the version string,
                // and {1} gets the build number, the extra identifier and, outside PROD, the
                // environment name in parentheses.
                txtVersionNumber.text = string.Format(txtVersionNumber.text, Configuration.VERSION_STRING, 
                    Configuration.BUILD_NUMBER + Configuration.ExtraIdentifier + _environment);
            }
        }
    }
}
