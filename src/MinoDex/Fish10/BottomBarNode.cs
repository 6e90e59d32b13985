/*
 * A toggle button on the bottom bar that keeps its own on or off state and shows it through an
 * optional highlight object. The owner calls Setup to give the node its type and click callback.
 * Each click reports that type back, and the owner decides the new state and applies it with
 * SetActivation.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
	public class BottomBarNode : MonoBehaviour
	{
		
		public enum NodeType
		{
			None,
			AutoShoot,
			LockTarget
		}

		
		#region editor layer
			[SerializeField] private GameObject nodeActivatedObject;
			[SerializeField] private Button buttonObject;
		#endregion

		#region non-editor-layer
			private Action<NodeType> onNodeClicked;
			private NodeType nodeType;
			private bool activated;
		#endregion

		#region properties layer
			public bool Activated => activated;
		#endregion
		
		#region monobehavior methods
		#endregion

		#region public methods

		public void Setup (NodeType nodeType, Action<NodeType> onNodeClicked) {
			this.nodeType = nodeType;
			this.onNodeClicked = onNodeClicked;
			// Resets the stored state but leaves the highlight object as it is until SetActivation
			// runs.
			this.activated = false;

			if (buttonObject != null) {
				buttonObject.onClick.AddListener(OnButtonClicked);
			}
		}

		public void SetActivation (bool toActivate) {
			activated = toActivate;
			if (nodeActivatedObject != null) {
				nodeActivatedObject.SetActive(toActivate);
			}
		}
		
		#endregion

		#region private methods

		/// <summary>
		/// Does nothing until Setup has supplied a callback.
		/// </summary>
		private void OnButtonClicked() {
			if (onNodeClicked != null) {
				onNodeClicked.Invoke(nodeType);
			}
		}

		#endregion

		
	}
}
