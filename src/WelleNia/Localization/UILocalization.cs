/*
 * Swaps a UI element's content between English and Chinese according to Localization.language.
 * Localize picks one path by which component the GameObject carries: Text first, then Button, then
 * Image, and otherwise it toggles two GameObjects. Start sets mStarted and runs Localize; OnEnable
 * reruns it only after Start has happened, and ReceiveLocalization lets other code trigger it on
 * demand. The four int setters at the end apply the same per-kind changes directly, with 0 meaning
 * English and 1 meaning Chinese, without reading the language string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelleNia.Localization
{
    /// <summary>
    /// Start and OnEnable also run in the editor, so the localized content is applied while editing
    /// and not only in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class UILocalization : MonoBehaviour
    {
        /// <summary>
        /// Assigned to Text.text by the Text path and by TextValue; there is no fallback to the
        /// text already in the component.
        /// </summary>
        public string englishText;
        public string chineseText;

        public Font englishFont;
        public Font chineseFont;

        /// <summary>
        /// A value of 0 means unset: Localize replaces it with the Text's current fontSize on its
        /// first run, so a label keeps its authored size unless a size is given.
        /// </summary>
        public int englishSize;
        public int chineseSize;

        /// <summary>
        /// Used only when the object has an Image but no Text or Button.
        /// </summary>
        public Sprite englishSpriteValue;
        public Sprite chineseSpriteValue;
        /// <summary>
        /// The Normal sprite becomes both the Image's sprite and the highlighted state, and the
        /// Click sprite becomes the pressed state.
        /// </summary>
        public Sprite englishNormalSpriteValue;
        public Sprite chineseNormalSpriteValue;
        public Sprite englishClickSpriteValue;
        public Sprite chineseClickSpriteValue;

        /// <summary>
        /// Used only when the object has no Text, Button or Image; the selected language's object
        /// is activated and the other deactivated.
        /// </summary>
        public GameObject englishObj;
        public GameObject chineseObj;
        public GameObject localizeGameObject;

        /// <summary>
        /// Unity calls OnEnable before Start on the first enable, so this flag leaves the first
        /// localization to Start and lets later re-enables refresh the content.
        /// </summary>
        private bool mStarted;

        void OnEnable()
        {
            if (mStarted) Localize();
        }

        void Start()
        {
            mStarted = true;
            Localize();
        }
        /// <summary>
        /// Reapplies the localization for the current language.
        /// </summary>
        public void ReceiveLocalization()
        {
            Localize();
        }

        /// <summary>
        /// The order of the checks matters: a Button normally has an Image beside it, so it must be
        /// tested before the plain Image case or it would get the Image path. A language other than
        /// "En" or "Cn" changes no content.
        /// </summary>
        void Localize()
        {
            //Localization Text
            if (gameObject.GetComponent<Text>())
            {
                Text txt = gameObject.GetComponent<Text>();

                //Local current language
                string currentLanguage = Localization.language;

                if (txt != null)
                {
                    //Set default localize data
                    if (englishSize == 0)
                    {
                        // Example: a Text at fontSize 24 with both sizes 0 gets 24 stored in both
                        // fields; after that they are nonzero, so a later change to the Text's
                        // size is no longer picked up here.
                        englishSize = txt.fontSize;
                    }

                    if(chineseSize == 0)
                    {
                        chineseSize = txt.fontSize;
                    }

                    //Set localize data
                    if (currentLanguage == "En")
                    {
                        txt.font = englishFont;
                        txt.text = englishText;
                        txt.fontSize = englishSize;
                    }
                    else if (currentLanguage == "Cn")
                    {
                        txt.font = chineseFont;
                        txt.text = chineseText;
                        txt.fontSize = chineseSize;
                    }
                }
            }
            //Localization Button
            else if (gameObject.GetComponent<Button>())
            {
                Button btn = gameObject.GetComponent<Button>();
                Image img = gameObject.GetComponent<Image>();

                //Local current language
                string currentLanguage = Localization.language;

                if (btn != null)
                {
                    if (currentLanguage == "En")
                    {
                        //Set button sprite state
                        SpriteState spriteState = new SpriteState();
                        spriteState.highlightedSprite = englishNormalSpriteValue;
                        spriteState.pressedSprite = englishClickSpriteValue;
                        btn.spriteState = spriteState;

                        //Set button sprite
                        img.sprite = englishNormalSpriteValue;
                    }
                    else if (currentLanguage == "Cn")
                    {
                        //Set button sprite state
                        SpriteState spriteState = new SpriteState();
                        spriteState.highlightedSprite = chineseNormalSpriteValue;
                        spriteState.pressedSprite = chineseClickSpriteValue;
                        btn.spriteState = spriteState;

                        //Set button sprite
                        img.sprite = chineseNormalSpriteValue;
                    }

                    //Set sprite native size
                    img.SetNativeSize();
                }
            }
            //Localization Sprite    
            else if (gameObject.GetComponent<Image>())
            {
                Image spr = gameObject.GetComponent<Image>();

                //Local current language
                string currentLanguage = Localization.language;

                if (spr != null)
                {
                    if (currentLanguage == "En")
                    {
                        spr.sprite = englishSpriteValue;
                    }
                    else if (currentLanguage == "Cn")
                    {
                        spr.sprite = chineseSpriteValue;
                    }

                    //Set sprite native size
                    spr.SetNativeSize();
                }
            }
            //Localization GameObeject
            else
            {
                //Local current language
                string currentLanguage = Localization.language;

                if (currentLanguage == "En")
                {
                    englishObj.SetActive(true);
                    chineseObj.SetActive(false);
                }
                else if (currentLanguage == "Cn")
                {
                    englishObj.SetActive(false);
                    chineseObj.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Only for UI Image
        /// </summary>
        public int SpriteValue
        {
            set
            {
                // Values other than 0 or 1 leave the sprite as it is but still call SetNativeSize.
                Image spr = gameObject.GetComponent<Image>();

                if (spr != null)
                {
                    if (value == 0)
                    {
                        spr.sprite = englishSpriteValue;
                    }
                    else if (value == 1)
                    {
                        spr.sprite = chineseSpriteValue;
                    }
                    spr.SetNativeSize();
                }
            }
        }


        /// <summary>
        /// Only for UI Text
        /// </summary>
        public int TextValue
        {
            set
            {
                // Unlike Localize, this uses englishSize and chineseSize as stored and does not
                // fill in a 0 size from the Text.
                Text txt = gameObject.GetComponent<Text>();
                if (txt != null)
                {
                    if (value == 0)
                    {
                        txt.font = englishFont;
                        txt.text = englishText;
                        txt.fontSize = englishSize;
                    }
                    else if (value == 1)
                    {
                        txt.font = chineseFont;
                        txt.text = chineseText;
                        txt.fontSize = chineseSize;
                    }
                }
            }
        }


        /// <summary>
        /// Only for UI Button
        /// </summary>
        public int ButtonValue
        {
            set
            {
                //Localization Button
                Button btn = gameObject.GetComponent<Button>();
                // The Image is used without a check, so an object set through this needs an Image
                // next to its Button.
                Image img = gameObject.GetComponent<Image>();

                if (btn != null)
                {
                    if (value == 0)
                    {
                        //Set button sprite state
                        SpriteState spriteState = new SpriteState();
                        spriteState.highlightedSprite = englishNormalSpriteValue;
                        spriteState.pressedSprite = englishClickSpriteValue;
                        btn.spriteState = spriteState;

                        //Set button sprite
                        img.sprite = englishNormalSpriteValue;
                    }
                    else if (value == 1)
                    {
                        //Set button sprite state
                        SpriteState spriteState = new SpriteState();
                        spriteState.highlightedSprite = chineseNormalSpriteValue;
                        spriteState.pressedSprite = chineseClickSpriteValue;
                        btn.spriteState = spriteState;

                        //Set button sprite
                        img.sprite = chineseNormalSpriteValue;
                    }

                    //Set sprite native size
                    img.SetNativeSize();
                }
            }
        }


        /// <summary>
        /// Only for UI Object
        /// </summary>
        public int ObjValue
        {
            set
            {
                // Unlike the object path in Localize, this checks both references, so if either is
                // missing the call does nothing.
                if (englishObj != null && chineseObj != null)
                {
                    if (value == 0)
                    {
                        englishObj.SetActive(true);
                        chineseObj.SetActive(false);
                    }
                    else if (value == 1)
                    {
                        englishObj.SetActive(false);
                        chineseObj.SetActive(true);
                    }
                }
            }

        }
    }
}
