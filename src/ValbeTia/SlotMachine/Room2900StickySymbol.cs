/*
 * Places a grid of lock overlay objects over the reel symbols and lets callers show, hide or query
 * them by reel and row. At Start it finds the scene's ReelSpinManager and SlotMachineCore, then
 * lays the overlays out and hides them. lockedSymbol is a flat array indexed reel * Rows() + row.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
	public class Room2900StickySymbol : MonoBehaviour
	{
		public GameObject[] lockedSymbol;
		
		private ReelSpinManager spinManager;
		private SlotMachineCore currentSlotMachine;
		void Start ()
		{
			spinManager = FindObjectOfType<ReelSpinManager> ();
			currentSlotMachine = FindObjectOfType<SlotMachineCore> ();
			SetLockSymbolPosition ();
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		private void SetLockSymbolPosition ()
		{
			// The first overlay's local z is kept for all overlays, so moving them to a reel
			// symbol's world position does not change their depth.
			float customSymbolPosZ = lockedSymbol [ 0 ].transform.localPosition.z;
			for ( int reels = 0; reels < spinManager.slotReelsObject.Length; reels++ )
			{
				ReelManagerV3 reelOwner = spinManager.slotReelsObject [ reels ].GetComponent<ReelManagerV3> ();
				
				for ( int positions = 0; positions < currentSlotMachine.Rows(); positions++ )
				{
					// Placing stops when the flat index passes the array end; with 3 rows, reel 2
					// row 1 is index 7.
					if ( ( reels) * currentSlotMachine.Rows() + positions >= lockedSymbol.Length )
					{
						return;
					}
					Transform symbol = lockedSymbol [ ( reels) * currentSlotMachine.Rows() + positions ].transform;
					symbol.position = reelOwner.GetSymbol ( positions ).transform.position;
					symbol.localPosition = new Vector3 ( symbol.localPosition.x,symbol.localPosition.y,customSymbolPosZ );
					ShowSymbol ( reels,positions,false );
				}
			}
		}
		
		/// <summary>
		/// Uses currentSlotMachine, so it works only after Start has run.
		/// </summary>
		public void ShowSymbol ( int reelIndex ,int rowPosition ,bool isShow )
		{
			lockedSymbol [ reelIndex * currentSlotMachine.Rows() + rowPosition ].SetActive ( isShow );
		}

		public bool isShow ( int reelIndex ,int rowPosition )
		{
			return lockedSymbol [ reelIndex * currentSlotMachine.Rows() + rowPosition ].activeSelf;
		}
	}
}
