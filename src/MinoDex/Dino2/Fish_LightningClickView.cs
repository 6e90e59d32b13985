/*
 * Target picker for the lightning weapon. Each button carries a type number; clicking one sends it
 * to PoolView.UpdateLightningLock and closes the view. Every frame, each button is tinted white if
 * the game area holds a target of its type, and dark grey otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MinoDex.Dino2
{
	public class Fish_LightningClickView : MonoBehaviour {

		[SerializeField]
		private GameObject closeBtn = null;

		[SerializeField]
		private FishType[] fishBtn = null;

		[System.Serializable]
		public class FishType
		{
			public int type;
			public Button btn;
		}

		private Fish_GameAreaBehavior gameArea;
		private PoolView pv;
	
		private void Awake()
		{
			gameArea = FindObjectOfType<Fish_GameAreaBehavior> ();
			pv = FindObjectOfType<PoolView> ();

			closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
			// The type is copied into a local inside the loop so each listener captures its own
			// value.
			for (int i = 0; i < fishBtn.Length; i++) {
				int value = fishBtn[i].type;
				fishBtn[i].btn.onClick.AddListener(() => SelectedValue(value));
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		private void SelectedValue(int value)
		{
			pv.UpdateLightningLock (value);

			gameObject.SetActive (false);
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}

		void Update()
		{
			// manage fish btn enable/disable
			GetFishType();
		}

		public void GetFishType (){
			
			Dictionary<int, int> fishType = gameArea.GetFishType;

			foreach (FishType f in fishBtn) {
				
				// Button type 100 stands for a group: it lights up if any of types 101 to 105 is
				// present.
				if (f.type == 100) {
					if (fishType.ContainsValue (101) ||
					    fishType.ContainsValue (102) ||
					    fishType.ContainsValue (103) || 
					    fishType.ContainsValue (104) ||
					    fishType.ContainsValue (105) 
					    ) {
						f.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						f.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				} else {
					
					// ContainsValue scans every registered target, once per button per frame.
					if (fishType.ContainsValue (f.type)) {
						f.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						f.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255); //off
					}
				}
			}
		}

	}
}
