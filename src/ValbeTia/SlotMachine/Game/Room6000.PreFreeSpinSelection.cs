/*
 * Runs a pick-two bonus before free spins. Start builds one selection per holder, using the
 * holder's child 0 as the clickable and child 1 as the result. It then resets the totals to 8 free
 * spins and a multiplier of 2, wires a click listener to each holder, and loads the outcome for
 * the spin manager's free-spin type. Each of the two picks reveals the next preset value and
 * tweens the matching total up. After the second pick, clicks are blocked and a coroutine reveals
 * the leftover values on the unpicked holders, then hands control back through DoPreFreeSpin(0).
 * The outcome is fixed by the type before any click, so the holder chosen only decides where each
 * value appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room6000PreFreeSpinSelection : MonoBehaviour
	{
		/// <summary>
		/// Per-holder state: the clickable and result objects taken from the holder's children,
		/// whether the holder has been picked this round, and the clickable image's starting alpha.
		/// </summary>
		[System.Serializable]
		public class SelectionObjects
		{
			public GameObject clickable;
			public GameObject result;
			public bool hasClicked;
			public float defaultClickableAlpha;
			UnityEngine.UI.Button _buttonComponent;
			/// <summary>
			/// Fetches the Button on clickable on first use, adding one if none exists, and caches
			/// it; clickable must already be set.
			/// </summary>
			public UnityEngine.UI.Button buttonComponent
			{
				get
				{
					if (_buttonComponent == null)
					{
						_buttonComponent = clickable.GetComponent<UnityEngine.UI.Button>();
						if (_buttonComponent == null)
							_buttonComponent = clickable.AddComponent<UnityEngine.UI.Button>();
					}

					return _buttonComponent;
				}
				set { _buttonComponent = value; }
			}
		}

		public GameObject totalFreeSpinAmountTxt;
		public GameObject totalMultiplierTxt;
		public GameObject[] selectionsHolder;
		public GameObject[] instructionText_1;
		public GameObject[] instructionText_2;

		Room6000SpinManager spinManager;
		PopUpManagerV2 popUpManager;
		/// <summary>
		/// SetupSelection fills this with one entry per selectionsHolder element in the same order,
		/// so selection[i] and selectionsHolder[i] are the same holder.
		/// </summary>
		protected Room6000PreFreeSpinSelection.SelectionObjects[] selection;
		/// <summary>
		/// Per-pick results: the first pick reads index 0 and the second reads index 1;
		/// DefineFreeType replaces both with two-element arrays.
		/// </summary>
		int[] freeSpinResult = new int[1];
		int[] multiplierResult = new int[1];
		int[] othersResult = new int[] { 7, 10, 15, 5, 8 };
		/// <summary>
		/// Counts accepted picks this round; the second pick ends the round.
		/// </summary>
		int clickCounter;
		/// <summary>
		/// Running totals shown in the two text fields; ResetGame restores these starting values
		/// and each pick adds to them.
		/// </summary>
		int freeSpinCount = 8;
		int multiplierCount = 2;
		int ltFreeSpinAmount;
		int ltMultiplier;
		bool disableClick;
		TextMeshProUGUI txtTotalMultiplier;
		TextMeshProUGUI txtTotalFreeSpin;
		/// <summary>
		/// Values shown on unpicked holders, consumed from the front, with free spins used before
		/// multipliers.
		/// </summary>
		List<int> othersFreeSpin = new List<int>();
		List<int> othersMultiplier = new List<int>();
		protected ValbeTia.SlotMachine.Sound.Room6000AudioManager audioManager;
		Dictionary<int, int> freeSpinType = new Dictionary<int, int>()
		{
			{7,10}
		};

		void Awake()
		{
			spinManager = FindObjectOfType<Room6000SpinManager>();
			popUpManager = FindObjectOfType<PopUpManagerV2>();
			// Places the panel at its parent's origin.
			this.transform.localPosition = new Vector3(0, 0, 0);
			txtTotalMultiplier = totalMultiplierTxt.GetComponent<TextMeshProUGUI>();
			txtTotalFreeSpin = totalFreeSpinAmountTxt.GetComponent<TextMeshProUGUI>();
			audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.Room6000AudioManager>();
		}

		void Start()
		{
			InitializeGame ();
		}

		void ResetGame()
		{
			clickCounter = 0;
			for(int i = 0; i < freeSpinResult.Length; i++){
				freeSpinResult [i] = 0;
			}

			for(int i = 0; i < multiplierResult.Length; i ++){
				multiplierResult [i] = 0;
			}

			for (int i = 0; i < instructionText_1.Length; i++) {
				instructionText_1 [i].SetActive (true);
			}

			for (int i = 0; i < instructionText_2.Length; i++) {
				instructionText_2 [i].SetActive (false);
			}

			freeSpinCount = 8;
			multiplierCount = 2;
			txtTotalMultiplier.text = multiplierCount.ToString();
			txtTotalFreeSpin.text = freeSpinCount.ToString();
			disableClick = false;
			// Listeners are added again after the visuals reset because each pick and the final
			// reveal remove them.
			ResetSelectionObject();
			AddClickListener();
		}

		protected void ResetSelectionObject()
		{
			for(int i = 0; i < selection.Length; i++){
				if (selection [i].result != null) {
					selection[i].result.transform.GetChild(1).gameObject.SetActive(false); //multiplier 
				}
				if (selection [i].result != null) {
					selection [i].result.transform.GetChild(0).gameObject.SetActive(false); 
				}

				selection[i].clickable.GetComponent<UnityEngine.UI.Image>().enabled = true;
				// Near-transparent white; the final reveal greys unpicked holders with the same
				// low alpha.
				selection [i].clickable.GetComponent<UnityEngine.UI.Image>().color = new Color (1f, 1f, 1f, 0.01f);
				selection[i].hasClicked = false;
				selection [i].clickable.GetComponentInChildren<Animator> ().Play ("Idle");
			}
		}

		protected void AddClickListener()
		{
			for(int i = 0; i < selection.Length; i++){
				// Copies i so each lambda keeps its own index rather than the loop variable's
				// final value.
				int index = i;
				// Clearing first keeps a repeated InitializeGame from stacking listeners on the
				// same button.
				selection[i].buttonComponent.onClick.RemoveAllListeners();
				selection[i].buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
			}
		}

		public void InitializeGame(){
			audioManager.StopAudioSourceSFX();
			audioManager.PlayBonusIntro();
			audioManager.EnterBonus();
			// Order matters: ResetGame reads selection, so SetupSelection must run first.
			// DefineFreeType runs last so its fresh result arrays replace the ones ResetGame just
			// zeroed.
			SetupSelection (0, 1);
			ResetGame ();
			DefineFreeType(spinManager.GetFreeSpinType ());
		}

		void PlayShowSelectionSfx()
		{
		
		}

		void OnGameFinish()
		{
			disableClick = true;
			StartCoroutine(RevealOthersSelection());
		}

		void OnClickSelectionRespond(int index)
		{
			
			// Ignores a holder already picked and any click once the round is over; disableClick
			// is set on the second pick, so at most two picks count.
			if (selection[index].hasClicked || disableClick || clickCounter > 2)
				return;
			clickCounter++;
			audioManager.PlayBonusReveal ();
			// The first pick swaps the first instruction text for the second; the second pick
			// hides both.
			if (clickCounter == 1) {
				for(int i = 0; i < instructionText_1.Length; i ++){
					instructionText_1 [i].SetActive (false);
				}

				for(int i = 0; i < instructionText_2.Length; i ++){
					instructionText_2 [i].SetActive (true);
				}
			}

			if (clickCounter == 2) {
				disableClick = true;
				for(int i = 0; i < instructionText_1.Length; i ++){
					instructionText_1 [i].SetActive (false);
				}

				for(int i = 0; i < instructionText_2.Length; i ++){
					instructionText_2 [i].SetActive (false);
				}
			}

			selection[index].hasClicked = true;
			// Removing this holder's listener blocks a repeat click on it, on top of the
			// hasClicked check.
			selection [index].buttonComponent.onClick.RemoveAllListeners();
			StartCoroutine (ChangeSprite(index));
			LeanTween.scale(selection[index].clickable, new Vector3(1f, 1f, 1f), 0.5f).setEaseInCubic();
			// clickCounter has already been incremented, so it is 1 or 2 here and selects which
			// result slot is revealed.
			AssignFreeTypeItem(index, clickCounter);
		}

		/// <summary>
		/// Hides the holder's image, plays the pick animation, and after one second settles on the
		/// Selected state.
		/// </summary>
		IEnumerator ChangeSprite(int index){
			selection[index].clickable.GetComponent<UnityEngine.UI.Image>().enabled = false;
			selection [index].clickable.GetComponentInChildren<Animator> ().Play ("Animate");
			yield return new WaitForSeconds (1f);
			selection [index].clickable.GetComponentInChildren<Animator> ().Play ("Selected");
		}

		#region Selection
		/// <summary>
		/// Builds the selections from each holder's children, using the given clickable and result child indices.
		/// </summary>
		/// <param name="clickableIndex">Clickable index.</param>
		/// <param name="resultIndex">Result index.</param>
		protected void SetupSelection(int clickableIndex = -1, int resultIndex = -1)
		{
			// Negative or out-of-range indices leave clickable or result null. The reset and click
			// code use clickable without a null check, so index 0 from InitializeGame must exist
			// in every holder.
			selection = new Room6000PreFreeSpinSelection.SelectionObjects[selectionsHolder.Length];
			for(int i = 0; i < selection.Length; i++){
				
				var selectionsChildCount = selectionsHolder[i].transform.childCount;

				selection[i] = new Room6000PreFreeSpinSelection.SelectionObjects();
				if (clickableIndex >= 0 && clickableIndex < selectionsChildCount)
				{
					selection[i].clickable = selectionsHolder[i].transform.GetChild(clickableIndex).gameObject;
					// Falls back to an alpha of 1 when the clickable has no Image.
					selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<UnityEngine.UI.Image>() == null?1 : selection [i].clickable.GetComponent<UnityEngine.UI.Image>().color.a;
				}

				if (resultIndex >= 0 && resultIndex < selectionsChildCount)
				{
					selection[i].result = selectionsHolder[i].transform.GetChild(resultIndex).gameObject;
				}
			}
		}
	
		/// <summary>
		/// Maps a free-spin type to the two pick values and the three values left for unpicked
		/// holders. Types 1 to 3 give two free-spin picks, 4 to 9 give a free-spin pick then a
		/// multiplier pick, and 10 gives two multiplier picks. Any other type leaves both arrays
		/// zero and both lists empty.
		/// </summary>
		void DefineFreeType(int freeType)
		{
			othersFreeSpin.Clear ();
			othersMultiplier.Clear ();

			// New arrays are allocated on each call, so values from an earlier round never carry
			// over.
			freeSpinResult = new int[2];
			multiplierResult = new int[2];
			
			switch(freeType){
			case 1:
				freeSpinResult[0] = 7;
				freeSpinResult[1] = 10;

				multiplierResult[0] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (15);

				othersMultiplier.Add (5);
				othersMultiplier.Add (8);

				break;
			case 2:
				freeSpinResult[0] = 7;
				freeSpinResult[1] = 15;

				multiplierResult[0] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (10);

				othersMultiplier.Add (5);
				othersMultiplier.Add (8);
				break;
			case 3:
				freeSpinResult[0] = 10;
				freeSpinResult[1] = 15;

				multiplierResult[0] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (7);

				othersMultiplier.Add (5);
				othersMultiplier.Add (8);

				break;
			case 4:
				freeSpinResult[0] = 7;
				multiplierResult[0] = 5;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (15);
				othersFreeSpin.Add (10);
				othersMultiplier.Add (8);

				break;
			case 5:
				freeSpinResult[0] = 10;
				multiplierResult[0] = 5;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (15);
				othersFreeSpin.Add (7);
				othersMultiplier.Add (8);
				break;
			case 6:
				freeSpinResult[0] = 15;
				multiplierResult[0] = 5;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (10);
				othersFreeSpin.Add (7);
				othersMultiplier.Add (8);
				break;
			case 7:
				freeSpinResult[0] = 7;
				multiplierResult[0] = 8;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (15);
				othersFreeSpin.Add (10);
				othersMultiplier.Add (5);

				break;
			case 8:
				freeSpinResult[0] = 10;
				multiplierResult[0] = 8;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (15);
				othersFreeSpin.Add (7);
				othersMultiplier.Add (5);

				break;
			case 9:
				freeSpinResult[0] = 15;
				multiplierResult[0] = 8;

				freeSpinResult[1] = 0;
				multiplierResult[1] = 0;

				othersFreeSpin.Add (10);
				othersFreeSpin.Add (7);
				othersMultiplier.Add (5);

				break;
			case 10:
				multiplierResult[0] = 5;
				multiplierResult[1] = 8;

				freeSpinResult[0] = 0;
				freeSpinResult[1] = 0;

				othersFreeSpin.Add (15);
				othersFreeSpin.Add (7);
				othersFreeSpin.Add (10);
				break;
			}
		
		}

		/// <summary>
		/// Chooses the value for this click from the current type and shows it on the holder's
		/// result (child 0 for free spins, child 1 for multipliers). It then adds the value to the
		/// totals and animates both counters from their old values. For type 5, the first pick
		/// shows 10 and free spins go from 8 to 18; the second pick shows a multiplier of 5, taking
		/// 2 to 7.
		/// </summary>
		void AssignFreeTypeItem(int selectionIndex, int clickCount)
		{
			int mul = 0;
			int fs = 0;
			int curMul = multiplierCount;
			int curFs = freeSpinCount;

			if (clickCount == 1) {
				// Type 10 has no free-spin pick, so its first pick reveals a multiplier.
				if (spinManager.GetFreeSpinType () != 10) {

					fs = freeSpinResult [0];
					selection [selectionIndex].result.transform.GetChild (1).gameObject.SetActive (false);
					selection [selectionIndex].result.transform.GetChild (0).gameObject.SetActive (true);
					
					selection [selectionIndex].result.transform.GetChild (0).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)fs);
				} else {
					mul = multiplierResult [0];
					selection [selectionIndex].result.transform.GetChild (1).gameObject.SetActive (true);
					selection [selectionIndex].result.transform.GetChild (0).gameObject.SetActive (false);
					
					selection [selectionIndex].result.transform.GetChild (1).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)mul);
				}
			
			} else if(clickCount == 2){
				if (spinManager.GetFreeSpinType () > 0 && spinManager.GetFreeSpinType () <= 3) {
					fs = freeSpinResult [1];
					selection [selectionIndex].result.transform.GetChild (1).gameObject.SetActive (false);
					selection [selectionIndex].result.transform.GetChild (0).gameObject.SetActive (true);
					
					selection [selectionIndex].result.transform.GetChild (0).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)fs);
				} else if (spinManager.GetFreeSpinType () == 10) {
					mul = multiplierResult [1];
					selection [selectionIndex].result.transform.GetChild (1).gameObject.SetActive (true);
					selection [selectionIndex].result.transform.GetChild (0).gameObject.SetActive (false);
					
					selection [selectionIndex].result.transform.GetChild (1).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)mul);
				} else {
					// Types 4 to 9 keep their single multiplier in slot 0 of multiplierResult, so
					// the second pick reads that slot.
					mul = multiplierResult [0];
					selection [selectionIndex].result.transform.GetChild (1).gameObject.SetActive (true);
					selection [selectionIndex].result.transform.GetChild (0).gameObject.SetActive (false);
					
					selection [selectionIndex].result.transform.GetChild (1).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)mul);
				}

				// This only starts the reveal coroutine, whose first step is a two-second wait, so
				// the counters below still update and animate before any leftover value appears.
				OnGameFinish ();
			} else {
				Debug.LogWarning("clickCount: " + clickCount + " is invalid click");
			}

			multiplierCount += mul;
			freeSpinCount += fs;

			audioManager.PlayCounterLoop ();
			// Both tweens run on every pick, even when one total is unchanged, so each one
			// triggers PlayCounterEnd. The format rounds the float to a whole number with group
			// separators.
			ltFreeSpinAmount = LeanTween.value(totalFreeSpinAmountTxt, curFs, freeSpinCount, 1f).setOnUpdate
				(
					(float amount)=>
					{
						txtTotalFreeSpin.text = amount.ToString("###,###,###,##0");
					}
				)
				.setOnComplete(
					()=>{
						audioManager.PlayCounterEnd();
					}
				).id;

			ltMultiplier = LeanTween.value(totalMultiplierTxt, curMul, multiplierCount, 1f).setOnUpdate
				(
					(float amount)=>
					{
						txtTotalMultiplier.text = amount.ToString("###,###,###,##0");
					}
				)
				.setOnComplete(
					()=>{
						audioManager.PlayCounterEnd();
					}
					).id;
		}

	
		/// <summary>
		/// Shows the next leftover value on an unpicked result, free spins first; with both lists
		/// empty, nothing is shown. Each defined type leaves three values, one for each unpicked
		/// holder when there are five holders.
		/// </summary>
		void RevealUnSelectedResult(GameObject unselectedObject, int count){
			int amount = 0;


			if (othersFreeSpin.Count > 0) {
				audioManager.PlayBonusReveal();
				unselectedObject.transform.GetChild (0).gameObject.SetActive (true);
				unselectedObject.transform.GetChild (1).gameObject.SetActive (false);
				unselectedObject.transform.GetChild (0).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)othersFreeSpin [0]);
				// Removing the front entry moves the next unpicked holder on to the following
				// value.
				othersFreeSpin.RemoveAt (0);
			
			} else if (othersMultiplier.Count > 0) {
				audioManager.PlayBonusReveal();
				unselectedObject.transform.GetChild (0).gameObject.SetActive (false);
				unselectedObject.transform.GetChild (1).gameObject.SetActive (true);
				unselectedObject.transform.GetChild (1).transform.GetChild (0).GetComponent<TextMeshProUGUI> ().text = CommonFunction.TranslateNumberToText((int)othersMultiplier [0]);
				othersMultiplier.RemoveAt (0);
			}
		}

		#endregion

		void StopPopUpSfx()
		{
			audioManager.StopAudioSourceSFX();
		}

		/// <summary>
		/// Waits two seconds after the second pick, then steps through the holders 0.2 s apart, so
		/// unpicked ones reveal in holder order.
		/// </summary>
		IEnumerator RevealOthersSelection()
		{
			int count = 0;
			yield return new WaitForSeconds (2f);
			for (int i = 0; i < selectionsHolder.Length; i++) {
				yield return new WaitForSeconds (0.2f);
				if (!selection [i].hasClicked) {
					count += 1;
					selection[i].buttonComponent.onClick.RemoveAllListeners(); //must remove all click listener on unclicked selection to prevent conflict
					selection[i].clickable.GetComponent<UnityEngine.UI.Image>().color = new Color (0.5f, 0.5f, 0.5f, 0.01f);
					RevealUnSelectedResult (selection [i].result, count);
					selection [i].clickable.GetComponentInChildren<Animator> ().Play ("Unselected");
				}
			}

			yield return new WaitForSeconds(3f);
			if (spinManager != null) {
				// Hands over to the spin manager three seconds after the last reveal; nothing is
				// called if Awake found no spin manager.
				spinManager.DoPreFreeSpin (0);
			}
		}
	}
}
