/*
 * Displays one contact entry as platform text, content text and an icon picked by platform name.
 * ContactUsController clones this item and calls UpdateText on each clone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelveRix.CashMarket
{
    public class ContactUsDataItem : MonoBehaviour
    {
        #region Serialize Field

        [SerializeField]
        private Text txtPlatform;
        [SerializeField]
        private Text txtContent;
        [SerializeField]
        private Image imgIcon;


        /// <summary>
        /// Indexed 0 to 11 by UpdateText, so all twelve slots must be filled; slot 0 is the icon
        /// for names with no case of their own.
        /// </summary>
        [SerializeField]
        private Sprite[] iconSprites;

        #endregion /Serialize Field

        #region Private Method

        private void Start()
        {

        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, which clears both
        /// texts.
        /// </summary>
        private void Reset()
        {
            txtPlatform.text = string.Empty;
            txtContent.text = string.Empty;
        }

        #endregion /Private Method

        #region Public Method

        /// <summary>
        /// Matching is exact and case-sensitive: "Tiktok" gets slot 7, while "TikTok" or any other
        /// unlisted name falls to the default slot 0. overrideSprite changes the image shown
        /// without touching the Image's own sprite.
        /// </summary>
        public void UpdateText(string _platform, string _content)
        {
            txtPlatform.text = _platform;
            txtContent.text = _content;

            /// Default
            imgIcon.overrideSprite = iconSprites[0];

            switch (_platform)
            {
                case "Facebook":
                    imgIcon.overrideSprite = iconSprites[1];
                    break;
                case "Future1":
                case "Future2":
                case "Future3":
                default:
                    imgIcon.overrideSprite = iconSprites[0];
                    break;
                case "Instagram":
                    imgIcon.overrideSprite = iconSprites[2];
                    break;
                case "Line":
                    imgIcon.overrideSprite = iconSprites[3];
                    break;
                case "QQ":
                    imgIcon.overrideSprite = iconSprites[4];
                    break;
                case "Skype":
                    imgIcon.overrideSprite = iconSprites[5];
                    break;
                case "Telegram":
                    imgIcon.overrideSprite = iconSprites[6];
                    break;
                case "Tiktok":
                    imgIcon.overrideSprite = iconSprites[7];
                    break;
                case "Twitter":
                    imgIcon.overrideSprite = iconSprites[8];
                    break;
                case "Viber":
                    imgIcon.overrideSprite = iconSprites[9];
                    break;
                case "WeChat":
                    imgIcon.overrideSprite = iconSprites[10];
                    break;
                case "Whatsapp":
                    imgIcon.overrideSprite = iconSprites[11];
                    break;
            }
        }

        #endregion /Public Method
    }
}
