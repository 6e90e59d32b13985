/*
 * Runs a pick-one bonus round over the reel grid. Awake builds one button per reel cell, placed on
 * that cell's symbol. EnterBonusMode shows the button on the first row of each reel that holds
 * icon 3 and counts them. After the fade-in, one click reveals the chosen button's win as an
 * amount counting up from the slot data's bonus amount, while every other visible button shows a
 * random leftover multiplier times the bet. Reset hides and re-covers every button at Start and on
 * exit. Click listeners exist only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room3500BonusGame : SM_BaseBonusManager
{
	public Image fadeBg;
	public tk2dTextMesh chooseAmount;
	public tk2dTextMesh multiplyAmount;
	public GameObject buttonPrefab;

	private bool isClickEnable;
	private Button[] button;
	private int totalBonusSymbol;

	private Room3500SpinManager spinManager3500;
	private SlotMachineCore slotMachineCore;

	// adjust position
	private float amountDefaultPos = -6f;
	/// <summary>
	/// Local Y the amount text rises to during the count-up; it starts at amountDefaultPos (-6),
	/// and Reset puts it back there.
	/// </summary>
	private float amountRisePos = -2f;

	private void Awake()
	{
		// set to 0 initially
		this.gameObject.transform.localPosition = Vector3.zero;

		spinManager3500 = FindObjectOfType<Room3500SpinManager>();
		slotMachineCore = FindObjectOfType<SlotMachineCore>();

		// Flat array indexed reel-major: cell (reel i, row j) is at i * Rows + j, so with 3 rows,
		// reel 2 row 1 is slot 7. EnterBonusMode and OnClickSymbol use the same layout.
		button = new Button[slotMachineCore.Cols() * slotMachineCore.Rows()];
		for (int i = 0; i < spinManager3500.slotReelsObject.Length; i++)
		{
			ReelManagerV3 reelManagerV3 = spinManager3500.slotReelsObject[i].GetComponent<ReelManagerV3>();
			for (int j = 0; j < slotMachineCore.Rows(); j++)
			{
				GameObject btn = Instantiate(buttonPrefab);
				btn.transform.SetParent(this.transform, false);
				btn.transform.localScale = Vector3.one;
				btn.transform.localRotation = Quaternion.identity;
				// World position is copied from the matching row's symbol, so the button sits over
				// it no matter how this object is parented.
				btn.transform.position = reelManagerV3.GetSlotIconManagerOnRow(j).transform.position;
				button[i * slotMachineCore.Rows() + j] = btn.GetComponent<Button>();
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		for (int i = 0; i < button.Length; i++)
		{
			// Copied into a per-iteration local so each lambda keeps its own index rather than the
			// shared loop variable.
			int index = i;
			button[i].onClick.AddListener(() => OnClickSymbol(index));
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		foreach (Button btn in button)
		{
			// All listeners are removed here and re-added in OnEnable, so re-enabling does not
			// stack duplicate click handlers.
			btn.onClick.RemoveAllListeners();
		}
	}

	public override void Start()
	{
		base.Start();
		// Hides the buttons that Awake created, so none is visible before a bonus round starts.
		Reset();
	}

	#region OVERRIDE METHOD
	public override IEnumerator EnterBonusMode()
	{
		totalBonusSymbol = 0;
		this.fadeBg.gameObject.SetActive(true);
		for (int i = 0; i < spinManager3500.slotReelsObject.Length; i++)
		{
			ReelManagerV3 reelManagerV3 = spinManager3500.slotReelsObject[i].GetComponent<ReelManagerV3>();
			for (int j = 0; j < slotMachineCore.Rows(); j++)
			{
				// Only the first row in each reel with icon 3 counts; the break stops at that row,
				// so totalBonusSymbol grows by at most one per reel.
				if (reelManagerV3.GetSlotIconManagerOnRow(j).Icon == 3)
				{
					totalBonusSymbol++;
					button[i * slotMachineCore.Rows() + j].gameObject.SetActive(true);
					break;
				}
			}
		}


		CommonFunction.TweenAlpha(this.fadeBg, 0.0f, 0.7f, 1, 0.0f);
		// Clicks stay blocked through this half-second wait and the help panel, because
		// isClickEnable is set only at the end.
		yield return new WaitForSeconds(0.5f);
		HelpManagerV3.GetInstance().Show(6, true);
		// finish
		isClickEnable = true;
	}

	public override void ExitBonusMode()
	{
		Reset();
		ValbeTia.SlotMachine.Sound.GameAudioManager.instance.EnterDefault();
		// Zeroes the amount that OnClickSymbol divides up, so it does not carry into later rounds.
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);

	}
	#endregion

	#region METHOD
	private void Reset()
	{
		this.fadeBg.gameObject.SetActive(false);
		CommonFunction.SetAlpha(this.fadeBg, 0.0f);
		isClickEnable = false;
		foreach (Button btn in button)
		{
			btn.gameObject.SetActive(false);
			// Children are used by position: 0 is the symbol sprite, 1 the amount Text, 2 the
			// cover. The prefab must keep this order.
			btn.transform.GetChild(0).GetComponent<tk2dSprite>().color = Color.white;
			btn.transform.GetChild(0).GetComponent<tk2dSpriteAnimator>().Play("3");
			Text amount = btn.transform.GetChild(1).GetComponent<Text>();
			// turn that spin cover back
			btn.transform.GetChild(2).gameObject.SetActive( true );
			// set position
			amount.transform.localPosition = new Vector3(0, amountDefaultPos, 0);
			amount.text = string.Empty;
			amount.color = Color.white;
		}
	}

	private void OnClickSymbol(int index)
	{
		if (isClickEnable)
		{
			// Cleared first so only one click per round is handled.
			isClickEnable = false;
            GameAudioManager.instance.PlaySfx(GameAudioManager.GetInstance<Room3500AudioManager>().bonusSelectSfx);
			// The symbol count picks the divisor: 5 gives 10, 4 gives 5, and anything else gives
			// 3.
			int amountMultiplier = totalBonusSymbol == 5 ? 10 : (totalBonusSymbol == 4) ? 5 : 3;
			List<int> randomMultiplier = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
			// Integer division throughout. For example, bonusAmount 6000 with totalBet 200 and 4
			// symbols gives 6000 / 200 = 30, then 30 / 5 = 6.
			int winMultiplier = spinManager.slotdata.bonusAmount / (int)spinManager.slotdata.totalBet / amountMultiplier;
            Debug.Log ("Total Bonus : " + spinManager.slotdata.bonusAmount + 
                "\nTotal Bet : " + spinManager.slotdata.totalBet + 
                "\nSymbol Multiplier : " + amountMultiplier + 
                "\nWin Multiplier :" + winMultiplier);
			// The winning multiplier is removed so no unselected button shows the same value as
			// the pick; a winMultiplier of 6 leaves {1,2,3,4,5,7,8}.
			randomMultiplier.RemoveAt(winMultiplier - 1);
			// Shows bonusAmount / amountMultiplier, for example 6000 / 5 = 1200, next to " x 5".
			chooseAmount.text = (spinManager.slotdata.bonusAmount / amountMultiplier).ToString(AMOUNT_FORMAT);
			multiplyAmount.text = " x " + amountMultiplier;
			for (int i = 0; i < button.Length; i++)
			{
				if (i == index)
				{
					button[index].transform.GetChild(0).GetComponent<tk2dSpriteAnimator>().Play("3-SelectAnimate");
					// hide spin covers
					button[index].transform.GetChild(2).gameObject.SetActive( false );
					// After 1.2s the amount text rises from y -6 to -2 and counts up from 0 to
					// winMultiplier × totalBet over 5s, ending at 6 × 200 = 1200 in the example.
					LeanTween.delayedCall(this.gameObject, 1.2f, () =>
					{
                        GameAudioManager.instance.PlaySfx(GameAudioManager.instance.clip.coinSfx, null, true);
						LeanTween.value(this.gameObject, 0, 1, 5).setOnUpdate((float v) =>
						{
							button[index].transform.GetChild(1).transform.localPosition = new Vector3(0f, ((amountRisePos - amountDefaultPos) * v) + amountDefaultPos, 0);
							button[index].transform.GetChild(1).GetComponent<Text>().text = (v * winMultiplier * spinManager.slotdata.totalBet).ToString(AMOUNT_FORMAT);
						}).setOnComplete(()=>
						{
                            GameAudioManager.instance.StopAudioSourceSFX();
                        });
					});
				}
				else
				{
					if (button[i].gameObject.activeSelf)
					{
						// Each visible unselected button draws a distinct multiplier, without
						// replacement, from what remains in the list.
						int randomIndex = Random.Range(0, randomMultiplier.Count);
						int multiplier = randomMultiplier[randomIndex];
						randomMultiplier.RemoveAt(randomIndex);

						// play unselect
						PlayUnselectEffect(button[i].gameObject, multiplier);
					}
				}

			}
			// finish
			EndBonusGame(9);
		}
	}

	// method to play unselect effect
	private void PlayUnselectEffect( GameObject target , int multiplier )
	{
		Text textComponent = target.transform.GetChild(1).GetComponent<Text>();

		target.transform.GetChild(2).gameObject.SetActive( false );
		CommonFunction.TweenColor(target.transform.GetChild(0).GetComponent<tk2dSprite>(), Color.white, Color.grey, 1, 0);
		textComponent.color = Color.grey;
		// The 6.7s delay starts the grey reveal after the picked count-up (1.2s + 5s = 6.2s) is
		// done. The number then counts from 0 to multiplier × totalBet over 1s.
		LeanTween.delayedCall (gameObject, 6.7f, () => {
			LeanTween.value(this.gameObject, 0, 1, 1).setOnUpdate((float v) =>
            {
                    textComponent.text = (v*multiplier*spinManager.slotdata.totalBet).ToString(AMOUNT_FORMAT);
                        
            });
		});
	}

	#endregion
}
