/*
 * Cycles the slot machine's bet multiplier through the list in the core's custom options when the
 * add or remove button is clicked, wrapping around at both ends. Awake caches the two buttons'
 * tk2dUIItem components and finds the SlotMachineCore and SpinManager. OnEnable and OnDisable
 * attach and detach the click handlers, and Start matches the index to the bet already stored in
 * spinManager.slotdata. A press does nothing while SpinManager is spinning, checking or
 * respinning. Otherwise it flashes the button, plays the clip for the new index, writes the value
 * to slotdata and the label, then asks SpinManager to recompute the total bet.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class SM_BetMultiplyManager : MonoBehaviour {

  private bool inSpinning;
  private bool inChecking;
  private int betValue;
  /// <summary>
  /// Index into multiplyAmount for the current multiplier. It stays 0 until Start finds the stored
  /// bet in the list.
  /// </summary>
  private int multiplyList = 0;

  protected int[] multiplyAmount;

  public GameObject slotMachineAddMultiplyButton;
  public GameObject slotMachineRemoveMultiplyButton;

  protected ValbeTia.SlotMachine.SlotMachineCore currentSlotMachine;
  private tk2dUIItem addMultiplyButton;
  private tk2dUIItem removeMultiplyButton;

  public GameObject textMultiply;

  protected SpinManager spinManager;

  public AudioClip[] betValueSfx;

  public virtual void Awake() {
    if (slotMachineAddMultiplyButton!=null) {
      addMultiplyButton = slotMachineAddMultiplyButton.GetComponent<tk2dUIItem>();
    }
    if (slotMachineRemoveMultiplyButton != null) {
      removeMultiplyButton = slotMachineRemoveMultiplyButton.GetComponent<tk2dUIItem>();
    }
    currentSlotMachine = GameObject.FindObjectOfType<SlotMachineCore>();
    multiplyAmount = currentSlotMachine.customOption.multiplyAmount;
    spinManager = GameObject.FindObjectOfType<SpinManager>();
  }

  protected virtual void OnEnable() {
    addMultiplyButton.OnClick += AddGameMultiply;
    removeMultiplyButton.OnClick += RemoveGameMultiply;
  }

  protected virtual void OnDisable() {
    addMultiplyButton.OnClick -= AddGameMultiply;
    removeMultiplyButton.OnClick -= RemoveGameMultiply;
  }

  protected virtual void Start() {
    long currentBetValue = spinManager.slotdata.betValue;
    CheckMultiplyListNumber(currentBetValue);
  }

  public void AddGameMultiply() {

    inSpinning = spinManager.inSpinning;
    inChecking = spinManager.inChecking;

    if ((!inSpinning) && (!inChecking) && (!spinManager.inRespin)) {

      StartCoroutine(PressEffect(slotMachineAddMultiplyButton));
      // Wraps forward: with 3 multipliers, index 2 goes back to 0 and plays clip 0.
      if (multiplyList == multiplyAmount.Length-1) {
        multiplyList = 0;
        betValueSfx[0].PlaySfx();
      }
      else {
        multiplyList++;
        // Plays only betValueSfx[multiplyList], so betValueSfx needs at least as many clips as
        // multiplyAmount has entries.
        for (int i = 1; i <= multiplyAmount.Length - 1; i++) {
          if (multiplyList == i) {
            betValueSfx[i].PlaySfx();
          }
        }

      }
      betValue = multiplyAmount[multiplyList];
      spinManager.slotdata.betValue = betValue;
      textMultiply.GetComponent<EasyFontTextMesh>().Text = betValue.ToString();
      spinManager.CalTotalBet();
    }
  }

  public void RemoveGameMultiply() {

    inSpinning = spinManager.inSpinning;
    inChecking = spinManager.inChecking;

    if ((!inSpinning) && (!inChecking) && (!spinManager.inRespin)) {

      StartCoroutine(PressEffect(slotMachineRemoveMultiplyButton));
      // Wraps backward: with 3 multipliers, index 0 becomes 2 and plays the last clip.
      if (multiplyList == 0) {
        multiplyList = multiplyAmount.Length-1;
        betValueSfx[multiplyAmount.Length-1].PlaySfx();
      }
      else {
        multiplyList--;
        for (int i = 0; i <= multiplyAmount.Length - 1; i++) {
          if (multiplyList == i) {
            betValueSfx[i].PlaySfx();
          }
        }

      }
      betValue = multiplyAmount[multiplyList];
      spinManager.slotdata.betValue = betValue;
      textMultiply.GetComponent<EasyFontTextMesh>().Text = betValue.ToString();
      spinManager.CalTotalBet();
    }
  }

  /// <summary>
  /// If the stored bet matches no entry, the index keeps its current value. If several entries
  /// match, the last match wins.
  /// </summary>
  void CheckMultiplyListNumber(long betValue) {
    for (int i = 0; i < multiplyAmount.Length; i++) {
      if (betValue == multiplyAmount[i]) {
        multiplyList = i;
      }
    }
  }

  /// <summary>
  /// Dims the button sprite to half brightness for 0.1 s, then restores full white.
  /// </summary>
  IEnumerator PressEffect(GameObject PressObject) {
    PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
    yield return new WaitForSeconds(0.1f);
    PressObject.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
  }
}
