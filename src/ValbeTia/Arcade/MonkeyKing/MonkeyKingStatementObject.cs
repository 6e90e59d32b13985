/*
 * Fills one bet-history row from a BetHistoryData record. Id, date, bet, win and payout are copied
 * into text fields. The Icon number is split into character and colour sprites, a bonus badge is
 * shown only for a nonzero BonusType, and the side-bet sprite comes from the first letter of
 * SideBet. Each sprite array must be filled in the inspector in the order these indices expect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingStatementObject : MonoBehaviour
    {
        //======================STATEMENT DATA===========================//
        [Header("Object")]
        public Image characterColorBg;
        public Image characterIcon;
        public Image bonusType;
        public Image sideBet;
        public Image rowBgImg;
        [Header("TextData")]
        public Text txtBetId;
        public Text txtDateTime;
        public Text txtTotalBet;
        public Text txtTotalWin;
        public Text txtMultiplier;
        //======================STATEMENT DATA===========================//
        public Color alternateRowColor;
        public Sprite[] betColorSprite;
        public Sprite[] betCharacterSprite;
        public Sprite[] betTypeSideBetSprite;
        public Sprite[] betBonusTypeSprite;

        public void SetStatementData(GameData.BetHistoryData betHistoryStatementData , bool alternateRow = true)
        {
            txtBetId.text       = betHistoryStatementData.BetID;
            txtDateTime.text    = betHistoryStatementData.BetDateTime;
            txtTotalBet.text    = betHistoryStatementData.TotalBet.ToString();
            txtTotalWin.text    = betHistoryStatementData.TotalWin.ToString();
            txtMultiplier.text  = betHistoryStatementData.IconPayout.ToString();
            // The tens digit of Icon picks the character and the ones digit picks the colour, both
            // counted from 1, e.g. Icon 23 gives character index 1 and colour index 2.
            characterIcon.sprite        = betCharacterSprite[betHistoryStatementData.Icon / 10 - 1];
            characterColorBg.sprite     = betColorSprite[betHistoryStatementData.Icon % 10 - 1];
            bonusType.gameObject.SetActive(!(betHistoryStatementData.BonusType == 0));
            if(betHistoryStatementData.BonusType != 0)
            {
                // BonusType counts from 1, so type 1 uses sprite 0.
                bonusType.sprite = betBonusTypeSprite[betHistoryStatementData.BonusType - 1];
            }
            // Prefixes B, T and P map to sprites 0, 1 and 2; any other prefix leaves
            // sideBet.sprite as it was.
            switch (betHistoryStatementData.SideBet)
            {
                case var b when b.StartsWith("B"):
                    sideBet.sprite = betTypeSideBetSprite[0];
                    break;

                case var t when t.StartsWith("T"):
                    sideBet.sprite = betTypeSideBetSprite[1];
                    break;

                case var p when p.StartsWith("P"):
                    sideBet.sprite = betTypeSideBetSprite[2];
                    break;
            }

            // When false, the background colour is left untouched rather than reset, so the caller
            // decides which rows get the alternate colour.
            if(alternateRow)
            {
                rowBgImg.color = alternateRowColor;
            }
        }
    }
}
