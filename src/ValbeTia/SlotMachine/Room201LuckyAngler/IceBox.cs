/*
 * Drives one Room 201 ice box. Start hides the amount. DisplayFish shows a catch: it fires the
 * animator, hides the question mark, picks a fish sprite from the win relative to the total bonus
 * and animates the amount. Reset restores the unknown state for the next pick. onComplete is
 * invoked when the amount animation ends, so it must be assigned before DisplayFish.
 */
using UnityEngine;

///<summary>
/// Room201 IceBox behaviours.
/// Container holding the Fish. It has animation to indicate bonus amount, type of fish and the possible fish selection.
///</summary>

namespace ValbeTia.SlotMachine.Room201LuckyAngler
{
	public class IceBox : MonoBehaviour
	{
    	[System.Serializable]
		public class FishType
		{
			public Sprite unknown;
			public Sprite tinyFish;
			public Sprite colourFish;
			public Sprite crab;
			public Sprite blueFish;
			public Sprite yellowFish;
			public Sprite redFish;
			public Sprite boot;
		}

		public GameObject casing;
		public GameObject amount;
		public GameObject fishType;
		public GameObject questionMark;
		public System.Action onComplete;

		public float animationTime = 5.0f;
		public float animationMoveUp = 0.2f;
		public FishType possibleFishes = new FishType();

		private Animator animator;

		void Start ()
		{
			animator = casing.GetComponent<Animator> ();

			Debug.Log ("set the amount display to false");
			DisplayAmount (false);
		}

		public float GetAnimationTime()
		{
			return animationTime;
		}

		public IceBox DisplayFish (long winningAmount = 0, long totalBonus = 0)
		{
			animator.SetTrigger ("catch");

			questionMark.SetActive(false);
			Sprite spriteToSet = null;
			// Bands are multiples of a tenth of totalBonus, rounded down. With totalBonus 1000 the
			// base is 100: a win of 0 shows a boot, up to 100 the colour fish, 150 tiny fish, 200
			// crab, 300 blue, 400 yellow, and above that red. With totalBonus under 10 the base is
			// 0, so any non-zero win shows red.
			var AverageMinimum = Mathf.Floor(totalBonus * 0.1f);
			if (winningAmount == 0) {
				spriteToSet = possibleFishes.boot;
			}
			else if (winningAmount <= (AverageMinimum * 1.0f)) {
				spriteToSet = possibleFishes.colourFish;
			}
			else if (winningAmount <= (AverageMinimum * 1.5)) {
				spriteToSet = possibleFishes.tinyFish;
			}
			else if (winningAmount <= (AverageMinimum * 2.0f)) {
				spriteToSet = possibleFishes.crab;
			}
			else if (winningAmount <= (AverageMinimum * 3.0f)) {
				spriteToSet = possibleFishes.blueFish;
			}
			else if (winningAmount <= (AverageMinimum * 4.0f)) {
				spriteToSet = possibleFishes.yellowFish;
			} 
			else {
				spriteToSet = possibleFishes.redFish;
			}

			var spriteRenderer = fishType.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = spriteToSet;

			UpdateAmount (winningAmount);

			// Returns itself so calls can be chained.
			return this;
		}

		public void Reset ()
		{
			animator.SetTrigger ("reset");

			questionMark.SetActive(true);

			var type = fishType.GetComponent<SpriteRenderer>();
			type.sprite = possibleFishes.unknown;

			var totalAmount = amount.GetComponent<EasyFontTextMesh>();
			// Uses the same format as the count-up, so the label reads 0.
			totalAmount.Text = 0.ToString("###,###,###,##0");

			DisplayAmount(false);

			Debug.Log ("Reset icebox animator");
		}

		private void DisplayAmount (bool display = true)
		{
			MeshRenderer mesh = amount.GetComponent<MeshRenderer> ();
			mesh.enabled = display;
		}

		private void UpdateAmount (long value)
		{
			DisplayAmount (true);

			//	Tween the trigger amount
			LeanTween.value (amount, 0.0f, value, animationTime).setOnUpdate ((float val) => {
				var totalAmount = amount.GetComponent<EasyFontTextMesh>();
				totalAmount.Text = val.ToString("###,###,###,##0");
			});
			//	Tween up animation of the trigger amount

			var originalY = amount.transform.localPosition.y;
			// moveLocalY takes a target, so the label moves to animationMoveUp itself and then
			// back to its saved Y in a third of the time; with animationTime 5, onComplete fires
			// after about 6.7 seconds.
			LeanTween.moveLocalY (amount, animationMoveUp, animationTime).setOnComplete (() => {
				LeanTween.moveLocalY (amount, originalY, animationTime / 3.0f).setOnComplete (() => {
					Debug.LogWarning ("UpdateAmountUpdateAmountUpdateAmount");
					onComplete.Invoke ();
				});
			});
		}
	}
}
