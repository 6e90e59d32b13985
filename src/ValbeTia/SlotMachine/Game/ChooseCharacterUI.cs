/*
 * Drives a two-character choice panel. A click on either of the first two character buttons plays
 * a click sound and raises ChooseSide with a fixed code. The panel fades in or out through its
 * CanvasGroup, and the instruction image follows the active language.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class ChooseCharacterUI : MonoBehaviour, ILanguageManager
    {
        public Sprite[] instructionSprites;
        public Image instructionContainer;
        public GameObject[] characters;
        /// <summary>
        /// Subscribers receive 5 when characters[0] is clicked and 6 when characters[1] is clicked,
        /// not the array index.
        /// </summary>
        public event Action<int> ChooseSide;
        private SpriteUtility spriteutility;
        private GameAudioManager audioManager;
        void Start()
        {
            // characters needs at least two entries, and each needs a Button component.
            characters[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                ConfirmChoose(5);
            });
            characters[1].GetComponent<Button>().onClick.AddListener(() =>
            {
                ConfirmChoose(6);
            });
            audioManager = FindObjectOfType<GameAudioManager>();
            LanguageManager.Register(this);
        }

        public void OnSelectUI(bool onUi)
        {
            if (onUi)
            {
                SetAlphaValue(this.gameObject, 0, 1, 0.1f, onUi);
            }
            else
            {
                SetAlphaValue(this.gameObject, 1, 0, 0.1f, onUi);
            }
        }

        /// <summary>
        /// Alpha is tweened on go's CanvasGroup, but interactable and blocksRaycasts are set on
        /// this object's own CanvasGroup. They change only when the tween completes, so during a
        /// 0.1 s fade-out the panel still takes clicks.
        /// </summary>
        public void SetAlphaValue(GameObject go, float from, float to, float time, bool onUi)
        {

            LeanTween.value(go, from, to, time).setOnUpdate((value) =>
            {
                go.GetComponent<CanvasGroup>().alpha = value;
            }).setOnComplete(() =>
            {
                gameObject.GetComponent<CanvasGroup>().interactable = onUi;
                gameObject.GetComponent<CanvasGroup>().blocksRaycasts = onUi;
            });
        }

        public void ChangeLanguage(LanguageData data)
        {
            // A locale other than EN or CN keeps index 0 and so uses the first sprite.
            int instructionSpritesVal = 0;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    {
                        instructionSpritesVal = 0;
                        break;
                    }
                case LocaleCode.CN:
                    {
                        instructionSpritesVal = 1;
                        break;
                    }
            }
            // CN needs instructionSprites to hold at least two entries.
            instructionContainer.sprite = instructionSprites[instructionSpritesVal];
        }
        private void ConfirmChoose(int indexSelected)
        {
            audioManager.PlaySfx(audioManager.clip.buttonSfx);
            ChooseSide?.Invoke(indexSelected);
        }


    }
}
