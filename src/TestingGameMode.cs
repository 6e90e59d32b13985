/*
 * Drives a hidden debug menu: five calls to OpenHiddenMenu show the parent object, Update hides it
 * again after five seconds, and ClickObject shows one of eight assigned scene objects or, for any
 * other index, hides them all.
 */
using UnityEngine;

public class TestingGameMode : MonoBehaviour
{
    public GameObject parent;

    public GameObject freespinTransition;
    public GameObject freespinPopUp;
    public GameObject freespinBg;

    public GameObject freespinExitPopUp;

    public GameObject freespinGame;

    public GameObject bonusEnter;
    public GameObject bonusObject;
    public GameObject bonusExitPopUp;

    private float currTime;
    private int click;
    private bool isEnableMenu;
    // Start is called before the first frame update
    void Start()
    {
        // Hidden at startup so the menu appears only after the click sequence.
        parent.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(isEnableMenu){
            // Time accumulates only while the menu is open and is reset to zero on hiding, so each
            // opening starts its five-second countdown from zero.
            currTime += Time.deltaTime;
            if (currTime >= 5){
                isEnableMenu = false;
                currTime = 0;
                parent.SetActive(false);
            }
        }
    }

    public void OpenHiddenMenu(){
        // Clicks accumulate across calls with no time limit; the fifth click resets the count to
        // zero and opens the menu.
        click++;
        if(click >=5){
            click = 0;
            parent.SetActive(true);
            isEnableMenu = true;
        }
    }

    public void ClickObject(int i){
        switch(i){
            case 1: if(freespinPopUp != null) freespinPopUp.SetActive(true); break;
            case 2: if(freespinBg != null) freespinBg.SetActive(true); break;
            case 3: if(freespinTransition != null) freespinTransition.SetActive(true); break;
            case 4: if(bonusObject != null) bonusObject.SetActive(true); break;
            case 5: if(bonusExitPopUp != null) bonusExitPopUp.SetActive(true); break;
            case 6: if(freespinExitPopUp != null) freespinExitPopUp.SetActive(true); break;
            case 7: if(freespinGame != null) freespinGame.SetActive(true); break;
            case 8: if(bonusEnter != null) bonusEnter.SetActive(true); break;
            // Any index outside 1 to 8, such as 0, hides all eight objects.
            default: 
                DisableObject(freespinPopUp);
                DisableObject(freespinBg);
                DisableObject(freespinExitPopUp);
                DisableObject(freespinGame);
                DisableObject(bonusObject);
                DisableObject(bonusExitPopUp);
                DisableObject(bonusEnter);
                DisableObject(freespinTransition);
                break;
        }
    }

    public void DisableObject(GameObject obj){
        if(obj == null){
            return;
        }
        obj.SetActive(false);
    }
}
