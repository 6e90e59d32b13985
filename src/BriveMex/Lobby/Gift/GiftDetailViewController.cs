/*
 * Shows one gift's details: card art for its code and rarity, a localized description with the
 * rarity name coloured, and a live expiry countdown. It raises events when the gift is claimed or
 * runs out. InsertData is the entry point: it hides every card, stores the gift, fills each part
 * in turn and restarts the countdown coroutine. A claim click disables the button and passes this
 * view to OnClaimGift listeners. The countdown passes the view to OnExpired when it runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Lobby.Gift
{
    public class GiftDetailViewController : MonoBehaviour
    {
        
        /// <summary>
        /// One set of card images per gift code; targetImage is indexed by the Rarity value cast to
        /// int, so its entries must follow the enum's order.
        /// </summary>
        [Serializable]
        internal class CardImageProperties
        {
            public CanvasGroup targetParent;
            public CanvasRenderer[] targetImage;
            public string code = string.Empty;

            public void ActiveCard (Rarity _rarity)
            {
                targetImage[(int)_rarity].SetAlpha(1);
            }

            public Transform GetCurrentActiveCard(Rarity _rarity)
            {
                return targetImage[(int)_rarity].transform;
            }

            /// <summary>
            /// Hides the parent group and makes every rarity image transparent.
            /// </summary>
            public void Reset()
            {
                targetParent.EnableCanvasGroup(false, false);
                
                for (int i = 0; i < targetImage.Length; i++)
                {
                    targetImage[i].SetAlpha(0);
                }
            }
        }

        
        [Header("UI Reference")]
        [SerializeField]
        private Image imgDivider = default;
        [SerializeField]
        private Button btnClaim = default;
        [SerializeField]
        private TextMeshProUGUI[] txtGiftDescription = default;
        [SerializeField]
        private Text txtGiftDesc = default;
        [SerializeField]
        private Text txtExpireDate = default;
        /// <summary>
        /// Inserted as-is into rich-text color tags around the rarity name and the expiry label.
        /// </summary>
        [SerializeField]
        private string uniqueColorCode = default;

        [Header("Card Image Type UI Reference")]
        [SerializeField]
        private CardImageProperties[] cardImagePropertiesArr = default;

        [Header("Parent Animator")]
        [SerializeField]
        private Animator thisAnimator = default;

        private GiftData mData = default;

        /// <summary>
        /// Transform of the shown card image; it keeps its old value when no card matches the gift
        /// code.
        /// </summary>
        private Transform currentCardRef = default;

        private int localeId = default;

        /// <summary>
        /// Only SC01 sets this, and nothing in this class sets it back to false.
        /// </summary>
        private bool hasHideIcon = default;

        /// <summary>
        /// Seconds left until expiry; the countdown coroutine lowers it by one each second.
        /// </summary>
        private long totalSecondsLeft = 0;
        private Coroutine countDownCoroutine;
        private WaitForSeconds waitOneSec = new WaitForSeconds(1);

        /// <summary>
        /// Both events pass this view, so listeners can read CurrentGiftData and CurrentCardRef.
        /// </summary>
        public LobbyGiftController.UnityGiftDetailViewEvent OnClaimGift = new LobbyGiftController.UnityGiftDetailViewEvent();
        public LobbyGiftController.UnityGiftDetailViewEvent OnExpired = new LobbyGiftController.UnityGiftDetailViewEvent();

        public Transform CurrentCardRef { get { return currentCardRef; } internal set { currentCardRef = value; } }

        public GiftData CurrentGiftData { get { return mData; } internal set { mData = value; } }

        // Use this for initialization
        void Start()
        {
            if (btnClaim != null)
                btnClaim.onClick.AddListener(OnClaimGiftClicked);
        }

        public void InsertData (GiftData _giftData, int _localeId)
        {
            // Clears the previous gift's card before the matching one is shown.
            Reset();

            CurrentGiftData = _giftData;
            localeId = _localeId;

            InsertCardImageType(CurrentGiftData.code, CurrentGiftData.giftRarity);
            InsertRarityDescription(CurrentGiftData.set, CurrentGiftData.messageId);
            InsertExpireMinutes(CurrentGiftData.currTS, CurrentGiftData.expTS);
            InsertGiftTypeDependentFeatures(CurrentGiftData.code);

            // Undoes the disable from an earlier claim click.
            btnClaim.interactable = true;
        }

        public void ShowDivider (bool _show)
        {
            imgDivider.canvasRenderer.SetAlpha(_show ? 1 : 0);
        }

        public void NotifyReceiveShowGift()
        {
            thisAnimator.SetTrigger("iconJump");
            // For SC01 gifts every card is hidden one second after the jump trigger.
            if (hasHideIcon)
            {
                Invoke(nameof(Reset), 1);
            }
        }

        /// <summary>
        /// This could be useful if user switch their localization settings after observing a few gift details
        /// </summary>
        public void RefreshLocaleData (int _localeId)
        {
            // Re-reading the stored timestamps restarts the countdown from expTS minus currTS, not
            // from the value already counted down.
            InsertData(CurrentGiftData, _localeId);
        }

        public void Reset ()
        {
            for (int i = 0; i < cardImagePropertiesArr.Length; i++)
            {
                cardImagePropertiesArr[i].Reset();
            }
        }

        void OnClaimGiftClicked ()
        {
            thisAnimator.SetTrigger("iconJump");
            // Stays disabled until InsertData runs again, so one display can't be claimed twice.
            btnClaim.interactable = false;
            OnClaimGift.Invoke(this);
        }

        void InsertRarityDescription (string _set, int _messageId)
        {
            // A message id of 7 gives lobbyGift_giftDesc007, and zero or negative ids fall back to
            // lobbyGift_giftDesc000.
            string descKey = "lobbyGift_giftDesc" + (_messageId > 0 ? _messageId.ToString("000") : "000");
            string rarityKey = "lobbyGift_" + _set.ToLower();

            string descString = ValbeTiaGameManager.mLocalizationManagerHandler.GetCurrentLocaleStrings(descKey);
            string rarityString = ValbeTiaGameManager.mLocalizationManagerHandler.GetCurrentLocaleStrings(rarityKey);
            string rarityColoured = string.Format("<color={0}>{1}</color>", uniqueColorCode, rarityString);

            // The localized description is used as a format string, and the coloured rarity name
            // fills its {0} slot.
            string formatedDesc = string.Format(descString, rarityColoured);
            txtGiftDesc.text = formatedDesc;
        }

        void InsertExpireMinutes (long _currTs, long _endTs)
        {
            totalSecondsLeft = _endTs - _currTs;

            // Stops the countdown of a previously shown gift so two coroutines don't both write
            // the text and raise OnExpired.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        /// <summary>
        /// Only the first card whose code matches is shown; with no match every card stays hidden.
        /// </summary>
        void InsertCardImageType(string _code, Rarity _rarity)
        {
            for (int i = 0; i < cardImagePropertiesArr.Length; i++)
            {
                if (cardImagePropertiesArr[i].code == _code)
                {
                    cardImagePropertiesArr[i].Reset();
                    cardImagePropertiesArr[i].targetParent.EnableCanvasGroup(true, true);
                    cardImagePropertiesArr[i].ActiveCard(_rarity);
                    currentCardRef = cardImagePropertiesArr[i].GetCurrentActiveCard(_rarity);
                    break;
                }
            }
        }

        void InsertGiftTypeDependentFeatures(string _code)
        {
            switch (_code)
            {
                case "SC01":
                    hasHideIcon = true;
                    break;
                case "SC03":
                case "AP01":
                case "GP01":
                    break;
                
                case "FG01":
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Loops until the time runs out, redrawing the label before each one-second wait.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine ()
        {
            string baseStringKey = "lobbyGift_expire";
            string baseString = ValbeTiaGameManager.mLocalizationManagerHandler.GetCurrentLocaleStrings(baseStringKey);
            string strColor = string.Format("<color={0}>{1}</color> ", uniqueColorCode, baseString);
            while (true)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(totalSecondsLeft);
                // Hours are total hours, not wrapped at 24, and padded to two digits: 90061
                // seconds shows as 25:01:01.
                string timeStr = string.Format("{0}:{1}:{2}", Math.Floor(timeSpan.TotalHours).ToString("#00"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
                string fullRemainingTime = strColor + timeStr;
                txtExpireDate.text = fullRemainingTime;

                // The label is written first, so 00:00:00 is shown before OnExpired fires once and
                // the loop ends.
                if (totalSecondsLeft < 1)
                {
                    OnExpired.Invoke(this);
                    yield break;
                }

                yield return waitOneSec;

                // Lowered only after the wait, so each value stays on screen for a full second.
                totalSecondsLeft--;
            }
        }
    }
}
