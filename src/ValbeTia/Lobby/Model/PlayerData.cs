using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Lobby.Model
{
    /// <summary>
    /// Serializable lets Unity save the fields marked SerializeField below along with the public
    /// fields; properties themselves are not serialized.
    /// </summary>
    [System.Serializable] //web browser dont save class data except its name(log in passwords)... therefore i added [serializable], i found this in the website, it make the unity save all of the vars in this class...
    /****************************************************************************************************************/
    // Class: Player Data
    // Description: Used to store player's personal information that we are allow to
    /***************************************************************************************************************/
    public class PlayerData : ICloneable
    {
        [SerializeField]
        private string username;
        [SerializeField]
        private double coinBalance;
        [SerializeField]
        private double currencyBalance;
        [SerializeField]
        private float exchangeRate;
        [SerializeField]
        private string currency;
        [SerializeField]
        private string operatorId;
        [SerializeField]
        private string playerId;
        // new variable to store secondaryLoginId
        [SerializeField]
        private string secondaryLoginId;

        /// <summary>
        /// for SB message
        /// </summary>
        public string personalMessage;
        /// <summary>
        /// for SB message
        /// </summary>
        public int personalMessageLimit;
        /// <summary>
        /// for SB message
        /// </summary>
        public bool isPersonalMessageEditable;
        /// <summary>
        /// for SB change player name
        /// </summary>
        public string displayName;
        /// <summary>
        /// for SB change player name
        /// </summary>
        public int displayNameLimit;
        /// <summary>
        /// for SB change player name
        /// </summary>
        public bool isDisplayNameEditable;
        /// <summary>
        /// Starts as an empty list so callers can read it before ReadFavouriteGameId runs; a null
        /// or empty input leaves it unchanged.
        /// </summary>
        public List<string> listOfFavouriteGameId = new List<string>(); //added favourite game list in sb

        /// <summary>
        /// the Contructor for all backup PlayerData in the case of Web Url Query
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="coinBalance">Coin balance.</param>
        /// <param name="currencyBalance">Currency balance.</param>
        public PlayerData(string username, double coinBalance, double currencyBalance)
        {
            // This constructor leaves playerId, operatorId, currency and exchangeRate at their
            // defaults (null or 0).
            this.username = username;
            this.coinBalance = coinBalance;
            this.currencyBalance = currencyBalance;
        }

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="coinBalance"></param>
        /// <param name="currencyBalance"></param>
        /// <param name="id"></param>
        public PlayerData(double coinBalance, double currencyBalance, string id)
        {
            // This constructor leaves username, operatorId, currency and exchangeRate at their
            // defaults (null or 0).
            playerId = id;
            this.coinBalance = coinBalance;
            this.currencyBalance = currencyBalance;
        }

        /// <summary>
        /// Parses a '|' separated list of game ids, for example "12|40|7" gives ["12","40","7"],
        /// and replaces the whole favourite list.
        /// </summary>
        public void ReadFavouriteGameId(string favouriteListRawData)
        {
            // A null or empty input returns early and keeps the previous favourites rather than
            // clearing them.
            if (string.IsNullOrEmpty(favouriteListRawData))
            {
                Debug.Log("favouriteList is empty, we have nothing to read");
                return;
            }
            // Split keeps empty entries, so "12||7" or a trailing '|' adds "" as an id.
            var output = favouriteListRawData.Split('|');

            this.listOfFavouriteGameId = new List<string>(output);
        }

        /// <summary>
        /// returns the Player's operator Id
        /// </summary>
        /// <returns></returns>
        public string OperatorId
        {
            get
            {
                return operatorId;
            }
            set
            {
                operatorId = value;
            }
        }

        /// <summary>
        /// returns the Player's Id
        /// </summary>
        /// <returns></returns>
        public string PlayerId
        {
            get
            {
                return playerId;
            }
            set
            {
                playerId = value;
            }
        }

        /// <summary>
        /// returns the Player's Secondary Log-in ID
        /// </summary>
        public string SecondaryLoginId
        {
            get
            {
                return secondaryLoginId;
            }
            set
            {
                secondaryLoginId = value;
            }
        }

        /// <summary>
        /// returns the Player's username
        /// </summary>
        /// <returns></returns>
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }

        /// <summary>
        /// returns the Player's coinBalance value
        /// </summary>
        /// <returns></returns>
        public double CoinBalance
        {
            get
            {
                return coinBalance;
            }
            set
            {
                coinBalance = value;
            }
        }

        /// <summary>
        /// returns the Player's currencyBalance value
        /// </summary>
        /// <returns></returns>
        public double CurrencyBalance
        {
            get
            {
                return currencyBalance;
            }
            set
            {
                currencyBalance = value;
            }
        }

        /// <summary>
        /// returns the Player's Exchange Rate value, which is a ratio between currencies
        /// </summary>
        /// <returns></returns>
        public float ExchangeRate
        {
            get
            {
                return exchangeRate;
            }
            set
            {
                exchangeRate = value;
            }
        }

        /// <summary>
        /// Formats with the current culture's currency symbol, so the text after the currency code
        /// depends on the device locale, not on Currency.
        /// </summary>
        public string FormattedExchangeRate()
        {
            return "100:" + Currency + " " + exchangeRate.ToString("C");
        }

        /// <summary>
        /// returns the Player's Currency type
        /// </summary>
        /// <returns></returns>
        public string Currency
        {
            get
            {
                return currency;
            }
            set
            {
                currency = value;
            }
        }


        /// <summary>
        /// to String PlayerData
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("[PlayerData: Username={0}, CoinBalance={1}, CurrencyBalance={2}, ExchangeRate={3}, Currency={4}]", Username, CoinBalance, CurrencyBalance, ExchangeRate, Currency);
        }

        /// <summary>
        /// Only username, balances, playerId, secondaryLoginId, personalMessage and displayName are
        /// copied; operatorId, currency, exchangeRate, the limits, the editable flags and the
        /// favourite list keep their defaults in the clone.
        /// </summary>
        public object Clone()
        {
            // The username initializer repeats what the constructor already set.
            PlayerData newPlayerData = new PlayerData(this.username, this.coinBalance, this.currencyBalance)
            {
                username = this.username,
                playerId = this.playerId,
                secondaryLoginId = this.secondaryLoginId,
                personalMessage = this.personalMessage,
                displayName = this.displayName
            };
            return newPlayerData;
        }
    }
}
