/*
 * Runs a paged paytable panel. The next, back and exit buttons are wired in Awake. ShowPaytable
 * resets the panel to page 0 and shows the enObject or cnObject set depending on
 * GameImpl.LANGUAGECODE. Paging hides every page, shows content[page] and hides the next or back
 * buttons at the ends.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Dino2
{
	public class Fish_PaytableView : MonoBehaviour {

		[SerializeField]
		private GameObject[] content;
		[SerializeField]
		private GameObject[] nextButton;
		[SerializeField]
		private GameObject[] prevButton;
		[SerializeField]
		private GameObject[] exitButton;

		[SerializeField]
		private GameObject[] enObject;
		[SerializeField]
		private GameObject[] cnObject;

		private int page;
		void Awake () {
			// Every button in an array gets the same handler, so copies of a button placed in
			// several layouts all act alike.
			foreach (GameObject g in nextButton)
				g.GetComponent<Button>().onClick.AddListener(delegate { NextContent();});
			foreach (GameObject g in prevButton)
				g.GetComponent<Button>().onClick.AddListener(delegate { BackContent();});
			foreach (GameObject g in exitButton)
				g.GetComponent<Button>().onClick.AddListener(delegate { HidePaytable();});
		}

		public void ShowPaytable()
		{
			this.gameObject.SetActive (true);

			for (int i = 0; i < content.Length; i++) {
				content [i].SetActive (false);
			}
			page = 0;
			foreach (GameObject g in prevButton)
				g.SetActive (false);
			foreach(GameObject g in nextButton)
				g.SetActive (true);

			// A LANGUAGECODE of 0 shows enObject items and hides cnObject items; any other value
			// does the reverse.
			if (GameImpl.LANGUAGECODE == 0) {
				foreach (GameObject g in enObject) {
					g.SetActive (true);
				}
				foreach (GameObject g in cnObject) {
					g.SetActive (false);
				}
			}else{
				foreach (GameObject g in enObject) {
					g.SetActive (false);
				}
				foreach (GameObject g in cnObject) {
					g.SetActive (true);
				}
			}
			content [page].SetActive (true);
		}

		public void HidePaytable(){

			this.gameObject.SetActive (false);
		}

		public void NextContent()
		{
			// Only callable while page is below content.Length - 1, which hiding the next buttons
			// on the last page keeps true; with 3 pages, reaching page 2 hides them.
			page += 1;
			foreach (GameObject g in prevButton) {
				g.SetActive (true);
			}
			if (page == content.Length - 1) {
				foreach(GameObject g in nextButton)
					g.SetActive (false);
			}
			foreach (GameObject g in content) {
				g.SetActive (false);
			}
			content [page].SetActive (true);
		}

		public void BackContent()
		{
			// Mirror of NextContent: reaching page 0 hides the back buttons.
			page -= 1;
			foreach (GameObject g in nextButton) {
				g.SetActive (true);
			}
			if (page == 0) {
				foreach(GameObject g in prevButton)
					g.SetActive (false);
			}

			foreach (GameObject g in content) {
				g.SetActive (false);
			}
			content [page].SetActive (true);
		}
	}
}
