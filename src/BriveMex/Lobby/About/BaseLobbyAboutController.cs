/*
 * Fills the version label of an About popup; the paged and scrolling About controllers both derive
 * from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Lobby.About
{
public class BaseLobbyAboutController : PopupPanelBehaviour
{
	[Header("Default UI element")]
	[SerializeField]
	protected RectTransform[] aboutContent;

	[Space(10.0f)]
	[Header("Version UI elements")]
	[SerializeField]
	private Text txtVersionNumber;

	/// <summary>
	/// This will be trigger when changed locale
	/// </summary>
	public void PostLocaleChanged()
	{
        if(txtVersionNumber != null)
        {
			string environmentName = string.Empty;
			if(Configuration.CurrentEnvironment != Configuration.Environment.PROD)
			{
				environmentName = " (" + Configuration.CurrentEnvironment + ")";
			}
            // The label's current text is the format string. {0} receives "4.0", and {1} receives
            // "1004", then ExtraIdentifier, then the environment in parentheses outside PROD, such
            // as "1004 (X)" for environment X with an empty identifier.
            txtVersionNumber.text = string.Format(txtVersionNumber.text, "4.0", "1004" + Configuration.ExtraIdentifier + environmentName);
		}
	}
}
}
