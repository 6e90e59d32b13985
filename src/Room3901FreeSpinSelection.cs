/*
 * Drives the free-spin choice pop-up. Each enable resets it to the mystery view with every choice
 * button live. A click sends a 1-based choice to the room's spin manager, and the manager's
 * OnPreFreeSpinResponse event brings the outcome back to DoPreSpinResponse. For freeType 7 the
 * panel swaps the mystery art for result sprites and waits six seconds; other types exit at once.
 * ExitSelection plays a result sound and, after delayEnterFreeSpin seconds, advances the pop-up
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

public class Room3901FreeSpinSelection : MonoBehaviour
{
    Room3901SpinManager spinManager;
    PopUpManagerV2 popUpManager;

    [Header("ButtonList")]
    public Button[] buttonEN;
    public Button[] buttonCN;

    [Header("Result")]
    public Sprite[] freeSpinNum;
    public Sprite[] multiplyNum;

    public GameObject[] freeSpinNumObj;
    public GameObject[] multiplyNumObj;
    public GameObject[] animateSymbolObj;
    public GameObject mysteryObj;
    public GameObject resultObj;

    public float delayEnterFreeSpin = 3;

    // Use this for initialization
    void Start()
    {
        spinManager = FindObjectOfType<Room3901SpinManager>();
        popUpManager = FindObjectOfType<PopUpManagerV2>();
        if (spinManager != null)
        {
            spinManager.OnPreFreeSpinResponse += DoPreSpinResponse;
        }
    }

    private void OnEnable()
    {
        mysteryObj.SetActive(true);
        resultObj.SetActive(false);
        for (int i = 0; i < animateSymbolObj.Length; i++)
        {
            animateSymbolObj[i].SetActive(false);
        }
        EnableAllButton(true);
        BindButton();
    }

    private void BindButton()
    {
        for (int i = 0; i < buttonCN.Length; i++)
        {
            // Copy of the loop variable so each lambda captures its own index; capturing i
            // directly would hand every listener the final loop value.
            int index = i;

            // Clearing first keeps a reopened panel from stacking one extra Click call per enable.
            buttonCN[index].onClick.RemoveAllListeners();
            buttonEN[index].onClick.RemoveAllListeners();

            buttonCN[index].interactable = true;
            buttonCN[index].interactable = true;

            buttonCN[index].onClick.AddListener(() =>
            {
                Click(index);
            });
            buttonEN[index].onClick.AddListener(() =>
            {
                Click(index);
            });
        }
    }

    void EnableAllButton(bool isEnable = false)
    {
        for (int i = 0; i < buttonCN.Length; i++)
        {
            buttonEN[i].interactable = isEnable;
            buttonCN[i].interactable = isEnable;
        }
    }

    private void DoPreSpinResponse(int freeType, int subType)
    {
        // A 0/0 response is ignored, which leaves the buttons disabled and the panel open.
        if (freeType == 0 && subType == 0)
        {
            return;
        }
        animateSymbolObj[freeType - 1].SetActive(true);
        if (freeType == 7)
        {
            this.BindTotalFreeSpin(spinManager.slotdata.freeSpinTotalCount, subType);
            GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(
                GameAudioManager.GetInstance<Room3901AudioManager>().freespinRandomSfx);
            mysteryObj.SetActive(false);
            resultObj.SetActive(true);

            LeanTween.delayedCall(base.gameObject, 6, () =>
            {
                ExitSelection();
            });
        }
        else
        {
            ExitSelection();
        }
    }

    void BindTotalFreeSpin(int freeSpinCount, int subType)
    {
        int id = 0;
        // Maps the total count to a sprite slot: 25→0, 20→1, 15→2, 13→3, 10→4, 6→5, and any other
        // count keeps id 0. For example, 13 spins with subType 2 show freeSpinNum[3] and
        // multiplyNum[1].
        switch (freeSpinCount)
        {
            case 25:
                id = 0;
                break;
            case 20:
                id = 1;
                break;
            case 15:
                id = 2;
                break;
            case 13:
                id = 3;
                break;
            case 10:
                id = 4;
                break;
            case 6:
                id = 5;
                break;
        }

        for (int i = 0; i < freeSpinNumObj.Length; i++)
        {
            freeSpinNumObj[i].GetComponent<Image>().sprite = freeSpinNum[id];
            multiplyNumObj[i].GetComponent<Image>().sprite = multiplyNum[subType - 1];
        }
    }

    public void ExitSelection()
    {
        GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(
            GameAudioManager.GetInstance<Room3901AudioManager>().freespinRandomResultSfx);
        LeanTween.delayedCall(base.gameObject, delayEnterFreeSpin, () =>
        {
            if (popUpManager != null)
            {
                popUpManager.OnClickNextButton();
            }
        });
    }

    public void Click(int freeType)
    {
        GameAudioManager.GetInstance<Room3901AudioManager>().UIButtonSfx(
            GameAudioManager.GetInstance<Room3901AudioManager>().clip.popUpBtnClick);
        // Buttons are locked before the request so a second tap can't send another choice; only
        // the next OnEnable turns them back on.
        EnableAllButton(false);

        // Button indices are 0-based but the sent choice is 1-based: the third button (index 2)
        // sends freeType 3, which later lights animateSymbolObj[2].
        freeType++;
        spinManager.DoPreFreeSpin(freeType);
    }
}
