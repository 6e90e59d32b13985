/*
 * Runs a 15-second idle countdown popup that asks the player to confirm they are still there. Show
 * starts a LeanTween value tween and writes the whole-second count into every timer text. The yes
 * button calls Hide, which stops the tween and resets the main view's idle count. If the countdown
 * finishes first, LeaveSelected hands off to the leave view's quit path.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_IdleView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject yesBtn;
        [SerializeField] private GameObject[] timerText;
        [SerializeField] private Landscape_GameMainView mainView;
        [SerializeField] private Landscape_LeaveView leaveView;

        //Member variable
        private int leaveId = 0;
        int[] tweenId = { 0, 0 };
        //**
        //* Unity Function

        private void Awake()
        {
            yesBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        //**
        //* Public Friend Function
        // Show / Hide
        public void Show()
        {
            int valIndex = 15;
            gameObject.SetActive(true);
            // Tweens from 15 to 0 over 15 seconds; the id is kept so Hide and LeaveSelected can
            // stop it.
            leaveId = LeanTween.value(gameObject, 15, 0, 15).setOnUpdate((float v) => {
                // The text is only rewritten when the truncated value changes, so it updates once
                // per second. Because valIndex starts at 15 and v drops below 15 at once, the
                // first text written is "14" and the last is "0".
                if (valIndex != (int)v)
                {
                    valIndex = (int)v;
                    for (int i = 0; i < timerText.Length; i++)
                    {
                        LeanTween.cancel(tweenId[i]);
                        timerText[i].GetComponent<Text>().text = valIndex.ToString("#0");
                    }
                }
            }).setOnComplete(LeaveSelected).id;
        }
        public void Hide()
        {
            LeanTween.cancel(leaveId);
            mainView.ResetIdleCount();
            gameObject.SetActive(false);
        }
        //**
        //* Event Callback
        private void LeaveSelected()
        {
            // Goes straight to the leave view's quit, which shows the scene-change loading view
            // and loads the lobby scene.
            LeanTween.cancel(leaveId);
            leaveView.QuitSelected();
        }
    }
}
