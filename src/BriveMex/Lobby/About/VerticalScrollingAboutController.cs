/*
 * Scrolling variant of the About popup; each time it is shown, it calls ScrollToTop and re-enables
 * the content layout group before the base popup display runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Lobby.About
{
public class VerticalScrollingAboutController : BaseLobbyAboutController
{
	[Space(10.0f)]
	[Header("Child UI element")]
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private VerticalLayoutGroup contentParentLayout;

	public override void ShowPopup()
	{
		scrollRect.ScrollToTop();

		// Force to rebuilt layout
		contentParentLayout.enabled = false;
		contentParentLayout.enabled = true;

		base.ShowPopup();
	}
}
}
