/*
 * Runs the bottom bar's toggle buttons for auto shoot and target lock on the local player's gun.
 * Awake wires each configured node's clicks into OnNodeClicked and subscribes to the customize
 * callback of every gun view. A click flips the chosen node and switches off nodes of every other
 * type, and the gun mode follows through HandleNodeActivation. When a gun view reports that
 * controls are deactivated, the bar freezes: every mode is turned off and clicks are ignored until
 * controls are reactivated.
 */
using System;
using UnityEngine;

namespace MinoDex.Fish10
{
	public class BottomBarController : MonoBehaviour
	{

		[SerializeField] private FishSfxController sfxController;
		/// <summary>
		/// Each entry ties a button to the mode it controls; a type with no entry can never be
		/// toggled from the bar.
		/// </summary>
		[SerializeField] private NodeProperties[] nodeProperties;
		[SerializeField] private PoolView pv;

		/// <summary>
		/// True while gun controls are deactivated; OnNodeClicked returns early, so no mode can be
		/// switched on meanwhile.
		/// </summary>
		private bool freeze;
		
		[Serializable]
		public class NodeProperties 
		{
			public BottomBarNode.NodeType nodeType;
			public BottomBarNode node;
		}

		private void Awake () {
			for (int i = 0; i < nodeProperties.Length; i++) {
				nodeProperties [i].node.Setup(nodeProperties[i].nodeType ,OnNodeClicked);
			}

			// Falls back to a scene search when no PoolView is assigned; one must exist, since its
			// gun views are read right after.
			if (pv == null) {
				pv = FindObjectOfType<PoolView>();
			}

			GunView[] gunViews = pv.GetGunViews();

			for (int i = 0; i < gunViews.Length; i++) {
				gunViews[i].RegisterActivateCustomizeActionCallback(SetControlActivationStatus);
			}

		}

		private void OnNodeClicked(BottomBarNode.NodeType targetNodeType) {

			if (freeze) {
				return;
			}
			
			for (int i = 0; i < nodeProperties.Length; i++) {
				if (nodeProperties[i].nodeType == targetNodeType) {
					// Toggles from the node's own state, so clicking an active node turns it off
					// and plays the off sound.
					bool toActivate = !nodeProperties[i].node.Activated;
					HandleNodeActivation(nodeProperties[i], toActivate);
					
					if(toActivate)
						sfxController.PlayUIClickOn();
					else
					 sfxController.PlayUIClickOff();
					
				} else {
					// Only active nodes are touched, so a mode that is already off does not call
					// into the gun view again.
					if(nodeProperties[i].node.Activated)
						HandleNodeActivation(nodeProperties[i] ,  false);
				}
			}

		}

		private void CancelNodeActivaion()
		{
			for (int i = 0; i < nodeProperties.Length; i++)
			{
				HandleNodeActivation(nodeProperties[i], false);
			}
		}

		/// <summary>
		/// Updates the node's highlight first, then forwards the state to the gun view of this
		/// client's player. Types other than AutoShoot and LockTarget only change the highlight.
		/// </summary>
		private void HandleNodeActivation (NodeProperties properties, bool toActivate) {
			properties.node.SetActivation(toActivate);
            if (properties.nodeType == BottomBarNode.NodeType.AutoShoot) {
                pv.GetGunView(pv.ThisPlayerId).SetAutoShoot(toActivate);
            }else if (properties.nodeType == BottomBarNode.NodeType.LockTarget) {
                pv.GetGunView(pv.ThisPlayerId).SetLockedFishMode(toActivate);
            }
		}
		
		
		private void SetControlActivationStatus(bool toActivate) {
			// Reactivation only lifts the freeze; modes switched off while frozen stay off until
			// clicked again.
			freeze = !toActivate;
			if (!toActivate) {
				for (int i = 0; i < nodeProperties.Length; i++) {
					HandleNodeActivation(nodeProperties[i] , false);
				}
			}
		}

		private BottomBarNode GetNode(BottomBarNode.NodeType targetType) {
			for (int i = 0; i < nodeProperties.Length; i++) {
				if (nodeProperties[i].nodeType == targetType) {
					return nodeProperties[i].node;
				}
			}
			Debug.LogError($"Object:{gameObject.name}, Function:{nameof(GetNode)}, variable:{nameof(nodeProperties)}, Error:{"missing props with type "+targetType}");
			
			return null;
		}
	}
}
