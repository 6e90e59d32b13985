using UnityEngine;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
	/// <summary>
	/// Room 3300 play controller.
	/// </summary>
	public class Room3300PlayController : PlayControllerManagerV4
	{
		//UI
		public tk2dUIItem addBetUiButton;
		public tk2dUIItem minusBetUiButton;

		public Room3300PlayController ()
		{
		}

		protected override void Start () {
			base.Start ();
		}

		protected override void OnEnable() {
			base.OnEnable ();
		}

		protected override void OnDisable() {
			base.OnDisable ();
		}

		/// <summary>
		/// Shows the panel.
		/// </summary>
		public override void ShowPanel(bool boolean)
		{
			base.ShowPanel (boolean);
		}

		/// <summary>
		/// Starts / Fires up the actions when player presses autospin button.
		/// </summary>
		protected override void ToggleAutoSpinSelection()
		{
			StartCoroutine(PressEffect(slotMachineAutoStartButton));
			PlayAutoSpinButtonSFX ();

			if(useHolderToMove)
			{
				// With a holder, every press starts a fresh coroutine; one that is still running
				// is stopped first.
				if(autoSpinCo == null)
				{
					autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
					StartCoroutine(autoSpinCo);
				}
				else
				{
					StopCoroutine(autoSpinCo);
					autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
					StartCoroutine(autoSpinCo);
				}
			}
			else
			{
				// Vertical offset added to every option when opening, so option i ends at
				// optionButtonHeight * i + 0.215 (with a height of 0.5, option 2 lands at 1.215).
				float step = 0.215f;
				float posX = 0f;

				for (int i = 0; i < autoSpinValues.Length; i++)
				{
					// Cancel any running tween on this option first, so that a quick second press
					// reverses the slide instead of two tweens fighting over the same position.
					LeanTween.cancel(autoSpinOptions[i]);
					float pos;
					LeanTweenType type;

					if (isOptionOpened)
					{
						//close the panel
						pos = 0f;
						// Closing stacks every option back at y = 0, behind the auto-spin button.
						type = LeanTweenType.easeInBack;
					}
					else
					{
						//open the panel
						if (i > 0)
						{
							pos = optionButtonHeight * i + step;
						}
						else
						{
							pos = step;
						}
						type = LeanTweenType.easeOutBack;
					}
					Vector3 endPos = new Vector3(posX, pos, 0f);
					LeanTween.moveLocal(autoSpinOptions[i], endPos, 0.5f).setEase(type);
				}
			}
			// Flipped after both branches, so the holder path and the tween path read the same
			// state on the next press.
			isOptionOpened = !isOptionOpened;
		}

		/// <summary>
		/// Call this function to change the spin button sprite.
		/// </summary>
		public void SpinButtonDown(bool pressDown)
		{
			// Any locale other than EN or CN leaves the sprite unchanged.
			if (currentLanguage == LocaleCode.EN)
			{
				// Sprite names come from the language table by fixed slot: 0 auto start, 1 max
				// bet, 2 spin, 3 stop, 7 auto stop. The pressed look is the same name plus
				// "_down", so both sprites must exist in the atlas.
				if (pressDown)	slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
				else slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown) slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
				else slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
			}
		}

		/// <summary>
		/// Call this function to change the Stop button sprite.
		/// </summary>
		public void StopButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if (pressDown)	slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
				else slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown) slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
				else slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
			}
		}

		/// <summary>
		/// Call this function to change the BetMax button sprite.
		/// </summary>
		public void MaxBetButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if (pressDown)	slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
				else slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown) slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
				else slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
			}
		}

		/// <summary>
		/// Call this function to change the Start Auto Spin button sprite.
		/// </summary>
		public void StartAutoButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if (pressDown)	slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
				else slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown) slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
				else slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
			}
		}

		/// <summary>
		/// Call this function to change the Stop Auto Spin button sprite.
		/// </summary>
		public void StopAutoButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if (pressDown)	slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
				else slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown) slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
				else slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
			}
		}

		/// <summary>
		/// Sprite names here are the same in every language; addBet picks which of the two buttons
		/// changes.
		/// </summary>
		public void ChangeBetButton(bool pressDown, bool addBet) {

		if (addBet) {
			if (pressDown)
				addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+_down");
			else
				addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+");
		} else {
			if (pressDown)
				minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-_down");
			else
				minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-");
		}
	}
}
}//NS End
