/*
 * Wraps one top-bar button so that its clicks report its type to a shared callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
	public class TopBarButton : MonoBehaviour
	{
		public Button ButtonReference => buttonReference;

		[SerializeField] private Button buttonReference;

		private TopBarButtonType buttonIdentifier;

		public void Setup(TopBarButtonType buttonIdentifier, Action<TopBarButtonType> onClickedCallback)
		{
			this.buttonIdentifier = buttonIdentifier;
			// Each Setup call adds another listener, so calling it twice fires the callback twice
			// per click.
			this.buttonReference.onClick.AddListener(() => onClickedCallback.Invoke(buttonIdentifier));
		}
	}
}
