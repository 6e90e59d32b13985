/*
 * Fills the lobby's top bar with the coin balance, currency balance, username, jackpot total and a
 * timed conversion-rate pop-up. SetupUserData stores the PlayerData that UpdatePlayerBalance and
 * ShowConversionPopUp later read, so it has to run first. UpdatePlayerBalance derives the currency
 * balance from a coin amount, writes both back into that data and notifies callbacks added through
 * RegisterBalanceUpdatedCallback. SetupJackpotData sums every jackpot entry into one displayed
 * figure. The convert button fades the pop-up in over 0.1 seconds, holds it for three seconds,
 * then fades it out over two.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.SlotMachine;
using OneSGameServer;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System.Collections.Generic;
using System;

namespace ValbeTia.Lobby
{
    public class LobbyTopPanelManager : MonoBehaviour
    {
        [Header("UI Container")]
        public Text coinBalanceText;
        public Text currBalanceText;
        public Text totalJackpotText;
        public Text conversionValueText;
        public Text userNameText;
        public tk2dTextMesh curFont;

        [Header("UI Button")]
        public Button playerProfileButton;
        public Button coinConvertButton;

        public CanvasGroup conversionPopUp;
        [SerializeField]
        private PlayerData playerData;

        private long totalJackpot;
        private NewLobbyAudioManager audioManager;
        private Dictionary<string, JackpotData> jackpotDataDictionary;
        private GameServer[] jackpotDataKeys;
        private Action<double> onBalanceUpdated;

        /// <summary>
        /// Uses +=, so several callbacks can be added and each one gets the coin balance on every
        /// update.
        /// </summary>
        public void RegisterBalanceUpdatedCallback(Action<double> onBalanceUpdated)
        {
            this.onBalanceUpdated += onBalanceUpdated;
        }

        // Use this for initialization
        void Start()
        {
            coinConvertButton.onClick.AddListener(ShowConversionPopUp);
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
        }


        public void SetupUserData(PlayerData data)
        {
            playerData = data;
            if (playerData != null)
            {
                coinBalanceText.text = playerData.CoinBalance.ToString();
                // The format groups thousands and keeps two decimals, e.g. 1234.5 shows as
                // "1,234.50" and 0 as "0.00".
                currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");
                userNameText.text = playerData.Username;
                // Only the currency code goes into the tk2d text mesh, not the balance.
                curFont.text = playerData.Currency;
            }
        }


        public void UpdatePlayerBalance(double balance)
        {
            double returnBalance = 0;
            coinBalanceText.text = balance.ToString();
            // The coin amount times the rate, per 100 coins, e.g. 500 coins at a rate of 2 gives
            // 500 * 2 / 100 = 10.
            returnBalance = (balance * DataManager.Instance.currencyRate) / 100;
            // Overwrites the stored PlayerData, so later pop-ups and balance text read these new
            // values.
            playerData.CurrencyBalance = returnBalance;
            playerData.CoinBalance = balance;

            currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");

            if (onBalanceUpdated != null) {
                // Callbacks receive the coin amount, not the converted currency value.
                onBalanceUpdated(balance);
            }
        }

        public void SetupJackpotData(Dictionary<string,JackpotData> jackpotDatas)
        {
            jackpotDataDictionary = jackpotDatas;
            totalJackpot = 0;
            foreach (KeyValuePair<string, JackpotData> single in jackpotDataDictionary)
            {
                // The running total is reset before this loop, so calling this again recounts
                // from zero. Each value is truncated to a whole number before it is
                // added.
                totalJackpot += (long)single.Value.TotalJackpot;
            }

            // No decimals here, e.g. a total of 1234567 shows as "1,234,567".
            totalJackpotText.text = totalJackpot.ToString("###,###,###,##0");
        }

        public void ShowConversionPopUp()
        {
            audioManager.PlaySfx(audioManager.generalClick);
            if (playerData != null)
            {
                // Reads like "100 <coins title> : <currency> <rate>", giving the rate for 100
                // coins in the current locale's wording.
                conversionValueText.text = 100 + " " + LanguageManager.CurrentLocaleData().titleCoins + " : " + playerData.Currency + " " + playerData.ExchangeRate.ToString("###,###,###,##0.00");
            }
            // Cancelling first stops tweens already running on the pop-up from overwriting the
            // alpha, so a repeated click restarts the fade-in from 0.
            LeanTween.cancel(conversionPopUp.gameObject);
            LeanTween.value(conversionPopUp.gameObject, 0f, 1f, .1f).setOnUpdate((float value) =>
            {
                OnOffPopUp(value);
            });

            StartCoroutine(DisableConversionPopUp());

           
        }

        System.Collections.IEnumerator DisableConversionPopUp()
        {
            // The pop-up stays fully shown for three seconds, then fades to zero over two seconds.
            yield return new WaitForSeconds(3);
            LeanTween.value(conversionPopUp.gameObject, 1f, 0f, 2).setOnUpdate((float value) =>
            {
                OnOffPopUp(value);
            });
        }

        public void OnOffPopUp(float alphaValue)
        {
            conversionPopUp.alpha = alphaValue;
        }
    }
}
