/*
 * Debug key bindings for Play mode. Space sends a reward carrying a bonus code to
 * questController's OnQuestStartedCallback. A advances the scratch game on the same object, and F1
 * plays the named animator state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using ValbeTia.Util;
using MiniQuestRewardData = BriveMex.LobbyGiftController.MiniQuestRewardData;

public class EvtatorTestScript : MonoBehaviour {
    public QuestController questController;
    public Animator animator1;
    public string animator1String;
    // Use this for initialization
    void Start ()
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
        
        if (Input.GetKeyUp (KeyCode.Space)) {
            MiniQuestRewardData rewardData = new MiniQuestRewardData ();
            rewardData.bonusCode = "SC02";
            // SendMessage looks the method up by name at runtime, so renaming it breaks this call
            // without a compile error.
            questController.SendMessage ("OnQuestStartedCallback", rewardData);
        }

        if (Input.GetKeyUp (KeyCode.A))
        {
            questController.GetComponent<FIFAScratchGameController>().PrepareForNextCard();
        }

        if (Input.GetKeyUp(KeyCode.F1))
        {
            animator1.Play(animator1String);
        }
    }
}
