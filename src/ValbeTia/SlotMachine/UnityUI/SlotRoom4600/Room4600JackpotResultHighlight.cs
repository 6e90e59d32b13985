/*
 * Marks one jackpot result: each OnHighLight spawns an image of HighlightToDisplay inside the next
 * HighlightHolder slot and grows it from scale 0 to 1, and Reset destroys the spawned images after
 * 0.1 s and restarts at the first slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	public class Room4600JackpotResultHighlight : MonoBehaviour 
	{
		public Image[] HighlightHolder = new Image[3];
		public Sprite HighlightToDisplay;
		public float ScaleSpeed = 5;
		private int m_IndexToHighlight = 0;
		private List<GameObject> m_SpawnedImage = new List<GameObject>();

		void Awake ()
		{
		
		}

		public void OnHighLight ()
		{
			GameObject highlightResult = new GameObject ();
			// More calls than HighlightHolder entries before a Reset index past the end of the
			// array.
			highlightResult.transform.SetParent (HighlightHolder [m_IndexToHighlight].transform);
			highlightResult.transform.localScale = Vector3.zero;
			highlightResult.transform.localPosition = Vector3.zero;
			Image highLightImage = (Image)highlightResult.AddComponent (typeof(Image));
			highLightImage.sprite = HighlightToDisplay;
			highLightImage.SetNativeSize();
			StartCoroutine (AnimatePopInGameObject (highlightResult));
			m_SpawnedImage.Add (highlightResult);
			m_IndexToHighlight++;
		}
		IEnumerator AnimatePopInGameObject (GameObject ReferenceGO)
		{
			while (ReferenceGO.transform.localScale.x < 1) {//loop until scale reach limit 
				// With ScaleSpeed 5 and a 0.02 s fixed step the scale gains 0.1 per step, reaching
				// 1 after about 10 steps; the assignment after the loop snaps any overshoot back
				// to 1.
				ReferenceGO.transform.localScale += Vector3.one * ScaleSpeed * Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate ();
			}
			ReferenceGO.transform.localScale = Vector3.one;
		}
		public void Reset()
		{
			foreach (GameObject go in m_SpawnedImage) {
				Destroy (go, 0.1f);
			}
			m_IndexToHighlight = 0;
			m_SpawnedImage.Clear ();
		}
	}
}
