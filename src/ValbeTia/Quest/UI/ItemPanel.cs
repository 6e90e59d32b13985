/*
 * Drives an item panel that lists timed quest rewards as swipeable pages, opens and closes with
 * Animator states, and runs a claim flow. Populate copies the incoming list into an
 * ItemDataHandler, which owns the data. It rebuilds the rows in ItemPanelItemContentSection and
 * keeps currentActivatedItemIndex, the page text and the next/previous buttons in step. Each
 * frame, Update adds elapsed time and drops expired entries; the handler removes the matching row
 * through a callback, so the data list and the row list keep the same indexes. The claim flow
 * plays StartRetreiving, waits until the icon has shaken for minShakeTime, hands the reward data
 * back, then plays FinishRetreiving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Util;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;
using BriveMex;

namespace ValbeTia.Quest.UI
{
    public class ItemPanel : MonoBehaviour, ILanguageManager
    {
        [SerializeField] private ItemTextHandler itemTextHandler;
        [SerializeField] private GameObject itemContentHolder;
        [SerializeField] private ItemPanelItemContentSection contentSection;
        [SerializeField] private GameObject blankContentHolder;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button previousButton;
        [SerializeField] private ItemPanelPayTable payTable;
        [SerializeField] private Text pageCountText;
        [SerializeField] private ItemTypePropertiesHandler itemTypePropertiesHandler;
        /// <summary>
        /// The shortest time, in seconds, that an item icon shakes before a retrieved reward is
        /// handed back, measured from the icon's recorded start time.
        /// </summary>
        [SerializeField] private float minShakeTime = 2.5f;
        
        private NewAppLobbySoundController lobbyAudioController;
        private OnItemClaimClicked onItemClaimClicked;
        private int currentActivatedItemIndex;
        private ItemDataHandler itemDataHandler;
        /// <summary>
        /// Seconds since the last Populate, the only clock for expiry: each entry's expireInMinutes
        /// counts from that call, and Populate sets this back to zero.
        /// </summary>
        private float sinceLastUpdatedDeltaTime;
        /// <summary>
        /// True only while the last Populate got a non-empty list; gates all per-frame expiry work
        /// in Update.
        /// </summary>
        private bool haveItem;
        private Animator animator;
        /// <summary>
        /// Chooses whether ContentFadePeakPoint steps the index forward (true) or back (false).
        /// </summary>
        private bool swipeContentDirection;
        private bool isActive;
        private Action<bool> onPanelToogled;
        private Action<LobbyGiftController.MiniQuestRewardData> onPlayExecuteFinishRetreivingCallback;
        private LobbyGiftController.MiniQuestRewardData rewardData;
        
        public delegate void OnItemClaimClicked(MiniQuestData targetedData);

        public bool IsActive
        {
            get { return isActive; }
        }

        /// <summary>
        /// Fetches the Animator and CanvasGroup on this object and joins the language manager. It
        /// wires the pay table and content section callbacks, so scroll snaps and claim buttons
        /// report back here before any Populate.
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<Animator>();
            GetComponent<CanvasGroup>().alpha = 1;

            
            ValbeTia.Utils.LanguageManager.Register(this);

            lobbyAudioController = FindObjectOfType<NewAppLobbySoundController>();
            
            payTable.SetCallback(OnPayTableActivationChanged);
            
            contentSection.SetupCallBacks(OnItemPanelPosIndexChanged, ClaimButtonClicked);
        }

        /// <summary>
        /// While items exist, each frame adds the frame time, removes expired entries, and then
        /// either shows the blank state once the list is empty or refreshes the shown row's
        /// countdown.
        /// </summary>
        private void Update()
        {
            if (haveItem)
            {
                sinceLastUpdatedDeltaTime += Time.deltaTime;

                RefreshItemData();

                if (itemDataHandler.MiniQuestDataList.Count == 0)
                {
                    currentActivatedItemIndex = 0;
                    // Populate with the now-empty list shows the blank holder and clears haveItem,
                    // so this branch runs once and later frames skip the block.
                    Populate(itemDataHandler.MiniQuestDataList, true);
                    return;
                }

                UpdateCurrentDisplayedItemRemainingTime();
            }
        }
        
        /// <summary>
        /// Both callbacks may stay null; every call site checks them before invoking.
        /// </summary>
        public void Setup(OnItemClaimClicked onItemClaimClicked, Action<bool> onPanelToogled)
        {
            this.onItemClaimClicked = onItemClaimClicked;
            this.onPanelToogled = onPanelToogled;
        }

        /// <summary>
        /// Rebuilds the panel from rawData. Copying the list keeps later removals in
        /// ItemDataHandler off the caller's list. With resetIndex false, the current page is kept
        /// but clamped to the last entry: index 4 with 3 entries becomes 2. An empty list hides the
        /// content and page count, shows the blank holder and leaves the old handler in place.
        /// </summary>
        public void Populate(List<MiniQuestData> rawData, bool resetIndex)
        {
            List<MiniQuestData> miniQuestData = new List<MiniQuestData>(rawData);

            sinceLastUpdatedDeltaTime = 0;
            if (miniQuestData.Count > 0)
            {
                // The content section's RemoveItem becomes the removal callback, so each expired
                // entry also destroys the row at the same index.
                itemDataHandler = new ItemDataHandler(miniQuestData, contentSection.RemoveItem);

                if (resetIndex)
                {
                    currentActivatedItemIndex = 0;
                }
                else
                {
                    if (currentActivatedItemIndex >= itemDataHandler.MiniQuestDataList.Count)
                    {
                        currentActivatedItemIndex = itemDataHandler.MiniQuestDataList.Count - 1;
                    }
                }

                // Sets the page text and buttons from the new handler; PopulateContent below then
                // replaces the rows and snaps again to the same index.
                ShowItemByIndex(currentActivatedItemIndex);

                itemContentHolder.SetActive(true);
                blankContentHolder.SetActive(false);
                pageCountText.gameObject.SetActive(true);

                contentSection.PopulateContent(GetGeneratePropertieses(), currentActivatedItemIndex);
            }
            else
            {
                nextButton.gameObject.SetActive(false);
                previousButton.gameObject.SetActive(false);

                itemContentHolder.SetActive(false);
                blankContentHolder.SetActive(true);
                pageCountText.gameObject.SetActive(false);
            }

            haveItem = miniQuestData.Count > 0 ? true : false;
        }

        /// <summary>
        /// Flips between the open and closed states through SetActive, so the animation and the
        /// onPanelToogled notice run either way.
        /// </summary>
        public void ToggleActive()
        {
            SetActive(!isActive);
        }

        /// <summary>
        /// Plays the Animator state named OpenPanel or ClosePanel. It stores the new state before
        /// notifying onPanelToogled, so IsActive already holds the new value inside that callback.
        /// </summary>
        public void SetActive(bool isActive)
        {
            if (isActive)
            {
                animator.Play("OpenPanel");
            }
            else
            {
                animator.Play("ClosePanel");
            }

            this.isActive = isActive;

            if (onPanelToogled != null)
            {
                onPanelToogled(this.isActive);
            }
        }

        /// <summary>
        /// Stores the callback and reward, then delays the hand-back until the current icon has
        /// shaken for minShakeTime. Example: shake began at 10.0 s and Time.time is 11.0 s, so 1.0
        /// s has passed and ExecuteFinishRetreiving runs after 1.5 s.
        /// </summary>
        public void CurrentRewardDataFinishRetreived(Action<LobbyGiftController.MiniQuestRewardData> onPlayExecuteFinishRetreivingCallback, LobbyGiftController.MiniQuestRewardData rewardData)
        {
            this.onPlayExecuteFinishRetreivingCallback = onPlayExecuteFinishRetreivingCallback;
            this.rewardData = rewardData;
            
            float timeSinceStartShake = Time.time - contentSection.GetItemStartShakeTime(currentActivatedItemIndex);

            if (timeSinceStartShake >= minShakeTime)
            {
                ExecuteFinishRetreiving();
            }
            else
            {
                // Invoke finds the method by its name string, so renaming ExecuteFinishRetreiving
                // breaks this delayed call without a compile error.
                Invoke("ExecuteFinishRetreiving", minShakeTime - timeSinceStartShake);
            }
        }

        /// <summary>
        /// Needs the callback stored by CurrentRewardDataFinishRetreived first; it is called
        /// without a null check.
        /// </summary>
        private void ExecuteFinishRetreiving()
        {
            onPlayExecuteFinishRetreivingCallback(rewardData);
            animator.Play("FinishRetreiving");
        }

        /// <summary>
        /// Plays FinishItem and repopulates without resetting the page, so the index is kept or
        /// clamped to the new last entry.
        /// </summary>
        public void PostItemFinishedRepopulate(List<MiniQuestData> data)
        {
            animator.Play("FinishItem");
            
            Populate(data, false);
        }

        public void NextButtonClicked()
        {
            ExecuteChangePage(true);
        }

        public void BackButtonClicked()
        {
            ExecuteChangePage(false);
        }

        /// <summary>
        /// targetedIndex comes from the row's claim button and picks the entry in the handler's
        /// list. The StartRetreiving state plays and the sound starts before the claim callback
        /// runs.
        /// </summary>
        public void ClaimButtonClicked(int targetedIndex)
        {
            animator.Play("StartRetreiving");
            
            if (lobbyAudioController != null)
            {
                lobbyAudioController.PlayAudio("favourite");
            }
            
            if (onItemClaimClicked != null)
                onItemClaimClicked(itemDataHandler.MiniQuestDataList[targetedIndex]);
        }

        /// <summary>
        /// Hides the pay table as well as closing the panel, so reopening does not show a stale pay
        /// table.
        /// </summary>
        public void OutOfBoundsClicked()
        {
            payTable.Hide();
            
            SetActive(false);
        }
        
        public void PayTableButtonClicked()
        {
            payTable.Show();

            if (lobbyAudioController != null)
            {
                lobbyAudioController.PlayAudio("buttonoptionmenu");
            }
        }
        
        /// <summary>
        /// Called by the pay table when it shows or hides. The nav buttons stay hidden while it is
        /// up and come back under the normal first/last-page rules when it closes.
        /// </summary>
        private void OnPayTableActivationChanged(bool isActive)
        {
            if (isActive)
            {
                nextButton.gameObject.SetActive(false);
                previousButton.gameObject.SetActive(false);
            }
            else
            {
                RefreshNextPreviousButtonExistance();
            }
            
            if (lobbyAudioController != null)
            {
                lobbyAudioController.PlayAudio("pagescroll");
            }
        }

        /// <summary>
        /// Starts the shake on the current row's icon; GetItemStartShakeTime reads that start time
        /// later in the claim flow.
        /// </summary>
        public void StartRetrievingQuestUIHandler()
        {
            contentSection.ShakeContent(currentActivatedItemIndex);
        }

        /// <summary>
        /// Stops the shake on the current row, so the index must not change between the start and
        /// finish handlers.
        /// </summary>
        public void FinishRetrievingQuestUIHandler()
        {
            contentSection.StopShakeContent(currentActivatedItemIndex);
        }

        /// <summary>
        /// Steps the index one page in the direction in swipeContentDirection, makes both nav
        /// buttons clickable again and shows the new page. Nothing here clamps the index.
        /// </summary>
        public void ContentFadePeakPoint()
        {
            if (swipeContentDirection)
            {
                currentActivatedItemIndex++;
            }
            else
            {
                currentActivatedItemIndex--;
            }
            
            nextButton.interactable = true;
            previousButton.interactable = true;
            
            ShowItemByIndex(currentActivatedItemIndex);
        }

        /// <summary>
        /// Rebuilds the text tables for the new language, then builds one text entry per item in
        /// list order. The content section pairs them with rows by position, so the row count and
        /// list count must match. Before any Populate the text list is empty and only the font is
        /// sent.
        /// </summary>
        public void ChangeLanguage(LanguageData languageData)
        {
            itemTextHandler.SetupTextDictionary(languageData);

            List<ItemTextHandler.ContentItemTextProperties> contentItemTextPropertieses =
                new List<ItemTextHandler.ContentItemTextProperties>();
            if (itemDataHandler != null)
            {
                for (int i = 0; i < itemDataHandler.MiniQuestDataList.Count; i++)
                {
                    MiniQuestData data = itemDataHandler.MiniQuestDataList[i];
                    contentItemTextPropertieses.Add(itemTextHandler.GetContentItemText(data.messageId, data.code));
                }
            }

            contentSection.SetContentsFontsProperties(new ItemTextHandler.FontChangeProperties(itemTextHandler.GetFontProperties(languageData.localeCode),contentItemTextPropertieses));
        }

        private List<MiniQuestData> SortingMiniQuestData(List<MiniQuestData> miniQuestData)
        {
            List<MiniQuestData> returnValue = new List<MiniQuestData>();

            while (miniQuestData.Count != 0)
            {
                int highestNumber = miniQuestData[0].expireInMinutes;

                int lastNumberIndex = 0;
                for (int i = 0; i < miniQuestData.Count; i++)
                {
                    if (miniQuestData[i].expireInMinutes > highestNumber)
                    {
                        highestNumber = miniQuestData[i].expireInMinutes;
                        lastNumberIndex = i;
                    }
                }

                returnValue.Add(miniQuestData[lastNumberIndex]);
                miniQuestData.RemoveAt(lastNumberIndex);
            }

            return returnValue;
        }
        
        /// <summary>
        /// set change page by index
        /// </summary>
        private void ShowItemByIndex(int targetedIndex)
        {
            contentSection.ManualSnap(targetedIndex);
            SetPageNumber(targetedIndex);
            RefreshNextPreviousButtonExistance();
        }

        /// <summary>
        /// Shows a 1-based page over the total: index 0 of 3 reads "1 / 3".
        /// </summary>
        private void SetPageNumber(int currentPageNumber)
        {
            pageCountText.text = string.Format("{0} / {1}", currentPageNumber + 1,
                itemDataHandler.MiniQuestDataList.Count);
        }

        /// <summary>
        /// Callback from the scroll rect when a snap target is chosen, such as after a swipe. It
        /// takes the scroll view's index as current without snapping again.
        /// </summary>
        private void OnItemPanelPosIndexChanged(int currentPosIndex)
        {
            currentActivatedItemIndex = currentPosIndex;
            SetPageNumber(currentActivatedItemIndex);
            RefreshNextPreviousButtonExistance();
        }

        /// <summary>
        /// Hides previous on the first page and next on the last. Example: with 3 items, index 0
        /// shows only next, index 2 shows only previous, and a single item hides both. Does nothing
        /// before the first non-empty Populate.
        /// </summary>
        private void RefreshNextPreviousButtonExistance()
        {
            if (itemDataHandler != null)
            {
                if (currentActivatedItemIndex <= 0)
                {
                    previousButton.gameObject.SetActive(false);
                }
                else
                {
                    previousButton.gameObject.SetActive(true);
                }
            
                if (currentActivatedItemIndex >= itemDataHandler.MiniQuestDataList.Count - 1)
                {
                    nextButton.gameObject.SetActive(false);
                }
                else
                {
                    nextButton.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Removes expired entries and fixes the current index. The queued indexes are positions in
        /// the list as it stood at each removal, so applying them in order matches the list.
        /// Example: index 3 and a removal at 1 gives index 2. Index 2, a removal at 2 and two
        /// entries left gives index 1, and the page is shown again.
        /// </summary>
        private void RefreshItemData()
        {
            List<int> removedIndexQueue = new List<int>();

            bool isCurrentIndexRemoved = false;
            if (itemDataHandler.RefreshData(sinceLastUpdatedDeltaTime, removedIndexQueue))
            {
                for (int i = 0; i < removedIndexQueue.Count; i++)
                {
                    if (currentActivatedItemIndex > removedIndexQueue[i])
                    {
                        currentActivatedItemIndex--;
                    }
                    else if (currentActivatedItemIndex == removedIndexQueue[i])
                    {
                        if (currentActivatedItemIndex >= itemDataHandler.MiniQuestDataList.Count)
                        {
                            currentActivatedItemIndex--;
                        }

                        isCurrentIndexRemoved = true;
                    }
                }
            }

            // An empty list is skipped here; Update handles it by showing the blank state.
            if (isCurrentIndexRemoved && itemDataHandler.MiniQuestDataList.Count > 0)
            {
                ShowItemByIndex(currentActivatedItemIndex);
            }
        }

        /// <summary>
        /// Moves one page without a bounds check; the buttons are hidden at either end, so the
        /// index stays in range.
        /// </summary>
        private void ExecuteChangePage(bool foward)
        {
            if (foward)
            {
                currentActivatedItemIndex++;
            }
            else
            {
                currentActivatedItemIndex--;
            }

            ShowItemByIndex(currentActivatedItemIndex);
            
            if (lobbyAudioController != null)
            {
                lobbyAudioController.PlayAudio("pagescroll");
            }
        }

        /// <summary>
        /// Refreshes only the row on screen; other rows keep the text set when they were built.
        /// </summary>
        private void UpdateCurrentDisplayedItemRemainingTime()
        {
            contentSection.SetRemainingTime(currentActivatedItemIndex,
                GetRemainingTimeString(itemDataHandler.GetRemainingMinutes(currentActivatedItemIndex,
                    sinceLastUpdatedDeltaTime)));
        }

        /// <summary>
        /// Splits minutes into two-digit hours and minutes: 125 gives "02h 05m", and 1500 gives
        /// "25h 00m" because hours are not wrapped.
        /// </summary>
        private string GetRemainingTimeString(int remainingMinutes)
        {
            return (remainingMinutes / 60).ToString("00") + "h " + (remainingMinutes % 60).ToString("00") + "m";
        }

        /// <summary>
        /// Builds one row description per item: the icon matched by item code, title and
        /// description text for the current language, a countdown, and the font set for the current
        /// locale. Every item code needs an entry in itemTypePropertiesHandler, since its
        /// IconSprite is read without a null check.
        /// </summary>
        private List<ContentItemGenerateProperties> GetGeneratePropertieses()
        {
            List<ContentItemGenerateProperties> generatePropertieses = new List<ContentItemGenerateProperties>();
            ItemTextHandler.LanguageFontProperties fontProperties =
                itemTextHandler.GetFontProperties(LanguageManager.Locale);
            if (itemDataHandler != null)
            {
                for (int i = 0; i < itemDataHandler.MiniQuestDataList.Count; i++)
                {
                    MiniQuestData data = itemDataHandler.MiniQuestDataList[i];
                    
                    ItemTypePropertiesHandler.Properties currentItemProperty =
                        itemTypePropertiesHandler.GetPropertiesByItemCode(data.code);

                    ItemTextHandler.ContentItemTextProperties currentItemTextProperties
                        = itemTextHandler.GetContentItemText(data.messageId, data.code);

                    ContentItemGenerateProperties generateProperties = new ContentItemGenerateProperties(
                        currentItemProperty.IconSprite,
                        currentItemTextProperties.titleTextString,
                        currentItemTextProperties.descriptionTextString,
                        GetRemainingTimeString(itemDataHandler.GetRemainingMinutes(currentActivatedItemIndex,
                            sinceLastUpdatedDeltaTime)), fontProperties);

                    generatePropertieses.Add(generateProperties);
                }
            }
           

            return generatePropertieses;
        }

        [Serializable]
        public class ItemTypePropertiesHandler
        {
            [SerializeField] private Properties[] properties;

            /// <summary>
            /// Linear search on exact string match; the first match wins and null is returned when
            /// no entry has the code.
            /// </summary>
            public Properties GetPropertiesByItemCode(string itemCode)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    if (properties[i].ItemCode == itemCode)
                    {
                        return properties[i];
                    }
                }

                return null;
            }
            
            [Serializable]
            public class Properties
            {
                [SerializeField] private string itemCode;
                [SerializeField] private Sprite iconSprite;

                public string ItemCode
                {
                    get { return itemCode; }
                }

                public Sprite IconSprite
                {
                    get { return iconSprite; }
                }
            }
        }

        /// <summary>
        /// Owns the panel's working list of quest entries and removes expired ones. A callback
        /// reports each removal so the row list can follow it.
        /// </summary>
        public class ItemDataHandler
        {
            private List<MiniQuestData> miniQuestDataList;
            private Action<int> onRemoveDataCallback;
            
            public ItemDataHandler(List<MiniQuestData> miniQuestDataList, Action<int> onRemoveDataCallback)
            {
                this.miniQuestDataList = new List<MiniQuestData>(miniQuestDataList);
                this.onRemoveDataCallback = onRemoveDataCallback;
            }

            public List<MiniQuestData> MiniQuestDataList
            {
                get { return miniQuestDataList; }
            }
            
            /// <summary>
            /// Converts the elapsed seconds to whole minutes and removes every entry whose
            /// expireInMinutes is below that. Example: expireInMinutes 2 stays at 150 s (2 minutes)
            /// and goes at 180 s (3 minutes). Returns true when anything was removed.
            /// </summary>
            public bool RefreshData(float lastUpdatedDeltaTime, List<int> removedIndexQueue)
            {
                int remainingMinutes = SecondsToMinutes(lastUpdatedDeltaTime);
                if (removedIndexQueue == null)
                {
                    // A null argument gets a local list, so the caller cannot see what was
                    // removed; only the return value still reports it.
                    removedIndexQueue = new List<int>();
                }
                else
                {
                    removedIndexQueue.Clear();
                }
                
                for (int i = 0; i < miniQuestDataList.Count; i++)
                {
                    if (remainingMinutes > miniQuestDataList[i].expireInMinutes)
                    {
                        removedIndexQueue.Add(i);
                        
                        miniQuestDataList.RemoveAt(i);
                        
                        onRemoveDataCallback(i);
                        
                        // Steps back after RemoveAt so the entry that moved into slot i is checked
                        // as well.
                        i--;
                    }
                }

                return removedIndexQueue.Count > 0 ? true : false;
            }
            
            /// <summary>
            /// Minutes left for one entry, in whole minutes elapsed; it goes negative only between
            /// the time passing and the next RefreshData.
            /// </summary>
            public int GetRemainingMinutes(int targetedIndex, float lastUpdatedDeltaTime)
            {
                return miniQuestDataList[targetedIndex].expireInMinutes - SecondsToMinutes(lastUpdatedDeltaTime);
            }
            
            private int SecondsToMinutes(float seconds)
            {
                return Mathf.FloorToInt(seconds / 60);
            }
        }
        
        /// <summary>
        /// Holds the localized strings for item labels and messages, plus the per-locale fonts, and
        /// builds the rich-text description for each item.
        /// </summary>
        [Serializable]
        public class ItemTextHandler
        {
            [SerializeField] private Color itemTextColor;
            /// <summary>
            /// Highlight colour used only for the item code SC03; every other code uses
            /// itemTextColor.
            /// </summary>
            [SerializeField] private Color itemChickyTextColor;
            [SerializeField] private LanguageFontProperties[] languageFontPropertieses;
            
            private Dictionary<int, string> itemTextDictionary;
            private Dictionary<string, string> itemLabelDictionary;
            private string itemTitleTextString;
            private string chickyTextColor = "fbc23a";
            
            /// <summary>
            /// Must run before GetContentItemText, which reads both dictionaries. It rebuilds them
            /// on each call, so a language switch replaces all strings.
            /// </summary>
            public void SetupTextDictionary(LanguageData languageData)
            {
                itemLabelDictionary = new Dictionary<string, string>();
                itemLabelDictionary.Add("AP01", languageData.lobby_Reward_ItemPanel_ItemText_AngPao);
                itemLabelDictionary.Add("SC01", languageData.lobby_Reward_ItemPanel_ItemText_LuckyScratch);
                itemLabelDictionary.Add("SC02", languageData.lobby_Reward_ItemPanel_ItemText_FifaScratch);
                itemLabelDictionary.Add("SC03", languageData.lobby_Reward_ItemPanel_ItemText_ChickyScratch);

                itemTextDictionary = new Dictionary<int, string>();
                itemTextDictionary.Add(-1, languageData.lobby_Reward_ItemPanel_Message0);
                itemTextDictionary.Add(1, languageData.lobby_Reward_ItemPanel_Message1);
                itemTextDictionary.Add(2, languageData.lobby_Reward_ItemPanel_Message2);
                itemTextDictionary.Add(3, languageData.lobby_Reward_ItemPanel_Message3);
                itemTextDictionary.Add(4, languageData.lobby_Reward_ItemPanel_Message4);
                itemTextDictionary.Add(5, languageData.lobby_Reward_ItemPanel_Message5);
                itemTextDictionary.Add(6, languageData.lobby_Reward_ItemPanel_Message6);
                itemTextDictionary.Add(7, languageData.lobby_Reward_ItemPanel_Message7);
                itemTextDictionary.Add(8, languageData.lobby_Reward_ItemPanel_Message8);

                itemTitleTextString = languageData.lobby_Reward_ItemPanel_ContentTitle;
            }

            /// <summary>
            /// Returns the first entry for the locale, or entry 0 when none matches; the array must
            /// therefore hold at least one entry.
            /// </summary>
            public LanguageFontProperties GetFontProperties(LocaleCode localeCode)
            {
                for (int i = 0; i < languageFontPropertieses.Length; i++)
                {
                    if (languageFontPropertieses[i].localeCode == localeCode)
                    {
                        return languageFontPropertieses[i];
                    }
                }

                return languageFontPropertieses[0];
            }
            
            /// <summary>
            /// An unknown message id falls back to the -1 message. The item code gets no fallback:
            /// codes outside the four in itemLabelDictionary make the dictionary lookup throw. The
            /// coloured label fills placeholder {0} of the message.
            /// </summary>
            public ContentItemTextProperties GetContentItemText(int messageID, string itemCode)
            {
                if (!itemTextDictionary.ContainsKey(messageID))
                {
                    messageID = -1;
                }
                
                return new ContentItemTextProperties(itemTitleTextString,
                    string.Format(itemTextDictionary[messageID], AddColorCode(itemLabelDictionary[itemCode],itemCode)));
            }
            
            /// <summary>
            /// Wraps text in a Unity rich-text color tag, so the Text component must have rich text
            /// enabled for the colour to show.
            /// </summary>
            private string AddColorCode(string text, string codeText)
            {
                if (codeText == "SC03")
                {
                    return string.Format("<color={0}>{1}</color>", ColorToHex(itemChickyTextColor), text);
                }
                else
                {
                    return string.Format("<color={0}>{1}</color>", ColorToHex(itemTextColor), text);
                }
            }
            
            /// <summary>
            /// Writes RGB as #RRGGBB and drops alpha: Color(1, 0.5, 0) gives 255, 127, 0, which is
            /// "#FF7F00".
            /// </summary>
            private string ColorToHex(Color color)
            {
                return string.Format(
                    "#{0:X2}{1:X2}{2:X2}",
                    ToByte(color.r),
                    ToByte(color.g),
                    ToByte(color.b)
                );
            }

            /// <summary>
            /// Clamps to 0..1 and truncates after scaling, so 0.5 gives 127, not 128.
            /// </summary>
            private byte ToByte(float value)
            {
                value = Mathf.Clamp01(value);
                return (byte)(value * 255f);
            }
            
            [Serializable]
            public class LanguageFontProperties
            {
                public LocaleCode localeCode;
                public int titleFontSize;
                public int descriptionFontSize;
                public Font fontFile;
            }
            
            /// <summary>
            /// Bundles one locale's font with per-row texts, indexed by row position, for
            /// SetContentsFontsProperties.
            /// </summary>
            public class FontChangeProperties
            {
                public LanguageFontProperties fontProperties;
                public List<ContentItemTextProperties> contentItemTextPropertieses;
                
                public FontChangeProperties(LanguageFontProperties fontProperties, List<ContentItemTextProperties> contentItemTextPropertieses)
                {
                    this.fontProperties = fontProperties;
                    this.contentItemTextPropertieses = contentItemTextPropertieses;
                }
            }
            
            public class ContentItemTextProperties
            {
                public string titleTextString;
                public string descriptionTextString;

                public ContentItemTextProperties(string titleTextString, string descriptionTextString)
                {
                    this.titleTextString = titleTextString;
                    this.descriptionTextString = descriptionTextString;
                }
            }
        }

        /// <summary>
        /// Everything the content section needs to build one row: icon, title, description,
        /// countdown text and font.
        /// </summary>
        public class ContentItemGenerateProperties
        {
            public Sprite itemIconSprite;
            public string titleString;
            public string descriptionString;
            public string remainingTimeString;
            public ItemTextHandler.LanguageFontProperties fontProperties;

            public ContentItemGenerateProperties(Sprite itemIconSprite, string titleString, string descriptionString,
                string remainingTimeString, ItemTextHandler.LanguageFontProperties fontProperties)
            {
                this.itemIconSprite = itemIconSprite;
                this.titleString = titleString;
                this.descriptionString = descriptionString;
                this.remainingTimeString = remainingTimeString;
                this.fontProperties = fontProperties;
            }
        }
    }
}
