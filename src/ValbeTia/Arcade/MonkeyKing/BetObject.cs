/*
 * Holds one betting slot's icon and bet display. On Awake it plays the idle animation chosen from
 * iconId, or from sideBetType when iconId is 0. The accessor methods look up named children
 * (BetDimImg, BetCoin, BetAmountText, PayText) or the Animator on every call instead of caching
 * them, so those children must exist under this object. Reset clears the coin, the amount text and
 * the hasBet flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BetObject : MonoBehaviour
    {
        public bool hasBet;
        /// <summary>
        /// Character icons use the tens digit for the character group (1 to 4) and the ones digit
        /// for 1 to 3. A value of 0 sends AssignIcon down the side bet branch.
        /// </summary>
        public int iconId = 11;
        public string sideBetType = "NONE";
        [SerializeField] Color normalTxtColor = new Color(255, 255, 255);

        void Awake()
        {
            AssignIcon();
        }

        public GameObject DimImage()
        {
            return transform.Find("BetDimImg").gameObject;
        }

        public GameObject BetCoin()
        {
            return transform.Find("BetCoin").gameObject;
        }

        public Text BetAmountTxt()
        {
            return transform.Find("BetAmountText").GetComponent<Text>();
        }

        public Text PayTxt()
        {
            return transform.Find("PayText").GetComponent<Text>();
        }

        public int IconID()
        {
            return iconId;
        }

        public string SideBetType()
        {
            return sideBetType;
        }

        public Animator IconAnimator()
        {
            return gameObject.GetComponent<Animator>();
        }

        /// <summary>
        /// Builds the state name as a prefix plus "Idle": iconId 32 gives "ShaShengIdle", and
        /// iconId 0 with sideBetType "T" gives "TieIdle". An unmatched value logs an error and
        /// leaves the prefix empty, so the state played is just "Idle".
        /// </summary>
        public void AssignIcon()
        {
            string pAnimationState = string.Empty;
            if(iconId != 0)
            {
                switch (iconId)
                {
                    case 11:
                    case 12:
                    case 13:
                        pAnimationState = "WuKong";
                        break;
                    case 21:
                    case 22:
                    case 23:
                        pAnimationState = "RedKid";
                        break;
                    case 31:
                    case 32:
                    case 33:
                        pAnimationState = "ShaSheng";
                        break;
                    case 41:
                    case 42:
                    case 43:
                        pAnimationState = "BullKing";
                        break;
                    default:
                        Debug.LogError("icon id cant be null");
                        break;
                }
            }
            else
            {
                if (sideBetType == "B")
                {
                    pAnimationState = "Bank";
                }
                else if(sideBetType == "T")
                {
                    pAnimationState = "Tie";
                }
                else if(sideBetType == "P")
                {
                    pAnimationState = "Player";
                }
                else
                {
                    Debug.LogError("Side bet type should not be null or blank!");
                }
            }
            IconAnimator().Play(pAnimationState + "Idle");
        }

        /// <summary>
        /// Only turns the dim overlay on. Nothing in this class turns it off again, and Reset does
        /// not touch it.
        /// </summary>
        public void DisableBetState()
        {
            DimImage().SetActive(true);
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset, so this code runs there too.
        /// </summary>
        public void Reset()
        {
            BetCoin().SetActive(false);
            BetAmountTxt().text = "0";
            BetAmountTxt().color = normalTxtColor;
            hasBet = false;
        }
    }
}
