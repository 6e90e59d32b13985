/*
 * Fills one tournament detail card from a TournamentData: it sets the texts, decides whether the
 * join and leaderboard buttons are usable, shows only the canvas group of the tournament's tier
 * (Vip, Mytical, Heroic or Classic) and builds one list of gift rows per gift box. Once data is
 * inserted, a coroutine slides that tier's gift boxes sideways every six seconds with LeanTween.
 * It plays a box's animation two seconds after the box arrives, but only while currentPage equals
 * pageLocation. Events from the parent HorizontalScrollSnap keep currentPage up to date, switch
 * canvas sorting, close open dropdowns and stop animations when a swipe starts. Reset cancels the
 * loop and tweens and hides every group, so the next InsertData can start cleanly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BriveMex.Utils;
using UnityEngine.UI.Extensions;

namespace BriveMex.Tournament
{
    public class TournamentSessionGameDataViewDetail : MonoBehaviour
    {
        /// <summary>
        /// Concrete subclass of the generic UnityEvent, so listeners of the public events receive
        /// the TournamentData of this card.
        /// </summary>
        public class TournamentDataEvent : UnityEvent<TournamentData>{}

        /// <summary>
        /// Set by InsertData and read by every Handle method; it stays null until then, which
        /// ResetPos checks before touching any gift box.
        /// </summary>
        private TournamentData mData;
        private NewAppLobbySoundController lobbyAudioController;
        /// <summary>
        /// Taken from this object or an ancestor in Start, which subscribes to it at once, so a
        /// HorizontalScrollSnap must exist above this card.
        /// </summary>
        private HorizontalScrollSnap mScrollSnap;

        /// <summary>
        /// Timeline in seconds: a swap fires 6 after the loop waits, the slide takes 0.25, and the
        /// new box animates 2 later, so animations start at 8.25, 14.25 and so on.
        /// </summary>
        private const float giftSwapInterval = 6f;
        private const float giftSwapTransitionDuration = 0.25f;
        private const float giftStarDelay = 2f;

        [Space(5)]
        [Header("UI parent references")]
        [SerializeField] private Canvas[] canvasGiftBox;
        [SerializeField] private Canvas[] canvasGiftBoxImage;
        /// <summary>
        /// Info and button groups are shown for every tier; exactly one of the four tier groups
        /// below is shown at a time.
        /// </summary>
        [SerializeField] private CanvasGroup cgInfoCanvasGroup;
        [SerializeField] private CanvasGroup cgButtonCanvasGroup;
        [SerializeField] private CanvasGroup cgVipCanvasGroup;
        [SerializeField] private CanvasGroup cgMyticalCanvasGroup;
        [SerializeField] private CanvasGroup cgHeroicCanvasGroup;
        [SerializeField] private CanvasGroup cgClassicCanvasGroup;

        [SerializeField] private Button btnJoinRoom;
        [SerializeField] private Button btnActiveLeaderboard;
        /// <summary>
        /// Blockers use alpha 0 when the matching button is usable and 1 when it is not, mirroring
        /// the button's interactable flag.
        /// </summary>
        [SerializeField] private CanvasRenderer crJoinRoomBlocker;
        [SerializeField] private CanvasRenderer crActiveLeaderboardBlocker;
        [SerializeField] private CanvasRenderer ticketNormal;
        [SerializeField] private CanvasRenderer ticketVIP;

        [SerializeField] private Text txtTotalPlayers;
        [SerializeField] private Text txtBetRange;
        [SerializeField] private Text txtTicketNeed;

        [Space(5)]
        [Header("Gift boxes references")]
        [SerializeField] private RectTransform[] giftBoxesVip;
        [SerializeField] private RectTransform[] giftBoxesVipImageOnly;
        [SerializeField] private RectTransform[] giftBoxesMytical;
        [SerializeField] private RectTransform[] giftBoxesMyticalImageOnly;
        [SerializeField] private RectTransform[] giftBoxesHeroic;
        [SerializeField] private RectTransform[] giftBoxesHeroicImageOnly;
        [SerializeField] private RectTransform[] giftBoxesClassic;
        [SerializeField] private RectTransform[] giftBoxesClassicImageOnly;

        [Space(5)]
        [Header("Gift boxes effect references")]
        [SerializeField] private ParticleSystem[] giftBoxesEffectVipBase01;
        [SerializeField] private ParticleSystem[] giftBoxesEffectVipBase02;
        [SerializeField] private ParticleSystem[] giftBoxesEffectMyticalBase01;
        [SerializeField] private ParticleSystem[] giftBoxesEffectMyticalBase02;
        [SerializeField] private ParticleSystem[] giftBoxesEffectHeroicBase01;
        [SerializeField] private ParticleSystem[] giftBoxesEffectHeroicBase02;
        [SerializeField] private ParticleSystem[] giftBoxesEffectClassicBase01;
        [SerializeField] private ParticleSystem[] giftBoxesEffectClassicBase02;

        [Space(5)]
        [Header("Gift boxes animation references")]
        [SerializeField] private Animation[] giftBoxesAnimationVip;
        [SerializeField] private Animation[] giftBoxesAnimationMytical;
        [SerializeField] private Animation[] giftBoxesAnimationHeroic;
        [SerializeField] private Animation[] giftBoxesAnimationClassic;
        
        [Space(5)]
        [Header("Component")]
        [SerializeField] private GraphicRaycaster[] mGraphicRaycasters;

        [Space(5)]
        [Header("Prefab")]
        [SerializeField] private GameObject[] mVipGiftDataContainerParent;
        [SerializeField] private GameObject[] mMyticalGiftDataContainerParent;
        [SerializeField] private GameObject[] mHeroicGiftDataContainerParent;
        [SerializeField] private GameObject[] mClassicGiftDataContainerParent;

        [SerializeField] private GameObject[] mVipGiftDataContainer;
        [SerializeField] private GameObject[] mMyticalGiftDataContainer;
        [SerializeField] private GameObject[] mHeroicGiftDataContainer;
        [SerializeField] private GameObject[] mClassicGiftDataContainer;
        /// <summary>
        /// Row template; the height of its RectTransform is the unit used to size the container
        /// parents.
        /// </summary>
        [SerializeField] private GameObject mGiftDataPrefab;

        /// <summary>
        /// Handle of the running swap loop; HandleTournamentType starts a loop only while this is
        /// null, so Reset clears it.
        /// </summary>
        private Coroutine giftSwapCoroutine;
        /// <summary>
        /// Built in InsertData and yielded by the coroutines, so they must exist before the swap
        /// loop starts.
        /// </summary>
        private WaitForSeconds waitForStarTravel;
        private WaitForSeconds waitForGiftSwap;

        /// <summary>
        /// One list of row components per gift box, per tier; lists only grow and their rows are
        /// reused by later InsertData calls.
        /// </summary>
        private List<List<TournamentSessionGiftData>> giftDataVip = new List<List<TournamentSessionGiftData>>();
        private List<List<TournamentSessionGiftData>> giftDataMytical = new List<List<TournamentSessionGiftData>>();
        private List<List<TournamentSessionGiftData>> giftDataHeroic = new List<List<TournamentSessionGiftData>>();
        private List<List<TournamentSessionGiftData>> giftDataClassic = new List<List<TournamentSessionGiftData>>();

        /// <summary>
        /// Index of the box in view, shared by the swap loop and ResetPos; it wraps to 0 after the
        /// last box and is not cleared by Reset.
        /// </summary>
        private int currentGift;
        private int previousGift = -1;
        /// <summary>
        /// pageLocation is this card's page in the scroll snap, and currentPage is the last page
        /// reported; animations play only when both match.
        /// </summary>
        private int pageLocation;
        private int currentPage;

        /// <summary>
        /// Kept so Reset can cancel slides still in progress.
        /// </summary>
        private int tweenId01;
        private int tweenId02;
        private int tweenId03;
        private int tweenId04;

        /// <summary>
        /// Raised from the button handlers with the current mData; subscribers are added elsewhere.
        /// </summary>
        public TournamentDataEvent OnJoinTournament = new TournamentDataEvent();
        public TournamentDataEvent OnActiveLeaderboard = new TournamentDataEvent();

        /// <summary>
        /// Wires buttons and scroll snap events once; because this happens here and not in
        /// InsertData, repeated data inserts do not stack listeners.
        /// </summary>
        private void Start()
        {
            btnJoinRoom.onClick.AddListener(OnJoinRoomClicked);
            btnActiveLeaderboard.onClick.AddListener(OnActiveLeaderBoardClicked);

            lobbyAudioController = FindObjectOfType<NewAppLobbySoundController>();

            mScrollSnap = GetComponentInParent<HorizontalScrollSnap>();
            mScrollSnap.OnSelectionChangeStartEvent.AddListener(OnParentScrollSnapPageStart);
            mScrollSnap.OnSelectionChangeEndEvent.AddListener(OnParentScrollSnapPageEnd);

            // Every gift box button plays the same dropdown sound through the lobby sound
            // controller found above.
            for (int i = 0; i < giftBoxesVip.Length; i++)
            {
                giftBoxesVip[i].GetComponent<Button>().onClick.AddListener(() => { lobbyAudioController.PlayAudio("btn_dropdown"); });
            }

            for (int i = 0; i < giftBoxesMytical.Length; i++)
            {
                giftBoxesMytical[i].GetComponent<Button>().onClick.AddListener(() => { lobbyAudioController.PlayAudio("btn_dropdown"); });
            }

            for (int i = 0; i < giftBoxesHeroic.Length; i++)
            {
                giftBoxesHeroic[i].GetComponent<Button>().onClick.AddListener(() => { lobbyAudioController.PlayAudio("btn_dropdown"); });
            }

            for (int i = 0; i < giftBoxesClassic.Length; i++)
            {
                giftBoxesClassic[i].GetComponent<Button>().onClick.AddListener(() => { lobbyAudioController.PlayAudio("btn_dropdown"); });
            }
        }

        /// <summary>
        /// Stores the card's page and runs the page-end handler with 0, which sets currentPage to 0
        /// and disables sorting override; until the scroll snap reports a page, animations play
        /// only on a card whose pageLocation is 0.
        /// </summary>
        public void InsertPage(int _page)
        {
            pageLocation = _page;
            OnParentScrollSnapPageEnd(0);
        }

        /// <summary>
        /// The order matters: mData is stored first because all three handlers read it, and the
        /// waits are built before HandleTournamentType can start the swap loop that yields them.
        /// </summary>
        public void InsertData(TournamentData _data)
        {
            mData = _data;
            waitForStarTravel = new WaitForSeconds(giftStarDelay);
            waitForGiftSwap = new WaitForSeconds(giftSwapInterval);

            HandleTournamentData();
            HandleTournamentType();
            HandleTournamentGiftData();
        }

        /// <summary>
        /// Returns the card to a blank state: page 0, raycasters off, every group hidden, with loop
        /// and tweens cancelled.
        /// </summary>
        public void Reset()
        {
            StopAnimation();

            currentPage = 0;
            pageLocation = 0;
            OnParentScrollSnapPageEnd(0);

            for (int i = 0; i < mGraphicRaycasters.Length; i++)
            {
                mGraphicRaycasters[i].enabled = false;
            }

            // Clearing the handle lets the next HandleTournamentType start a fresh loop for
            // whatever tier comes next.
            if (giftSwapCoroutine != null)
            {
                StopCoroutine(giftSwapCoroutine);
                giftSwapCoroutine = null;
            }

            // Each id is cancelled only if LeanTween still reports it as tweening.
            if (LeanTween.isTweening(tweenId01))
            {
                LeanTween.cancel(tweenId01);
            }

            if (LeanTween.isTweening(tweenId02))
            {
                LeanTween.cancel(tweenId02);
            }

            if (LeanTween.isTweening(tweenId03))
            {
                LeanTween.cancel(tweenId03);
            }

            if (LeanTween.isTweening(tweenId04))
            {
                LeanTween.cancel(tweenId04);
            }

            // Also stops the delayed animation coroutines, which have no stored handle.
            StopAllCoroutines();
            cgInfoCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgButtonCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgVipCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgMyticalCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgHeroicCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgClassicCanvasGroup.EnableCanvasGroup(false, tween: false);
            // Runs last, after the tweens are cancelled, so the box in view stays at zero offset.
            ResetPos();
        }

        /// <summary>
        /// Join needs an Ongoing tournament that is not full; the leaderboard needs only Ongoing.
        /// For example, Ongoing and full gives a disabled join with its blocker at alpha 1 and a
        /// usable leaderboard.
        /// </summary>
        void HandleTournamentData()
        {
            txtBetRange.text = mData.BetAllowed;
            txtTicketNeed.text = mData.RequiredTicket.ToString();
            btnJoinRoom.interactable = mData.mTournamentStatus == TournamentStatus.Ongoing && !mData.IsTournamentFull;
            crJoinRoomBlocker.SetAlpha((mData.mTournamentStatus == TournamentStatus.Ongoing && !mData.IsTournamentFull) ? 0f : 1f);
            btnActiveLeaderboard.interactable = mData.mTournamentStatus == TournamentStatus.Ongoing;
            crActiveLeaderboardBlocker.SetAlpha((mData.mTournamentStatus == TournamentStatus.Ongoing) ? 0f : 1f);
            // Upcoming shows the player cap, Ongoing the participant text; any other status keeps
            // the text from the previous data.
            switch(mData.mTournamentStatus)
            {
                case TournamentStatus.Upcoming:
                    txtTotalPlayers.text = mData.MaxPlayerAllowed.ToString();
                    break;
                case TournamentStatus.Ongoing:
                    txtTotalPlayers.text = mData.ParticipatedPlayers;
                    break;
            }
        }

        /// <summary>
        /// Shows exactly one of the two ticket icons by swapping their alphas; only the Vip tier
        /// passes true.
        /// </summary>
        void EnableTicketVIP(bool isEnable = true)
        {
            ticketNormal.SetAlpha(isEnable ? 0f : 1f);
            ticketVIP.SetAlpha(isEnable ? 1f : 0f);
        }

        /// <summary>
        /// Hides every group and raycaster first, then enables the groups, raycaster and ticket
        /// icon of the data's tier; a type that matches no case leaves the card fully hidden.
        /// </summary>
        void HandleTournamentType()
        {
            for (int i = 0; i < mGraphicRaycasters.Length; i++)
            {
                mGraphicRaycasters[i].enabled = false;
            }

            cgVipCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgMyticalCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgHeroicCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgClassicCanvasGroup.EnableCanvasGroup(false, tween: false);

            cgInfoCanvasGroup.EnableCanvasGroup(false, tween: false);
            cgButtonCanvasGroup.EnableCanvasGroup(false, tween: false);

            switch (mData.mTournamentType)
            {
                case TournamentType.Vip:
                    mGraphicRaycasters[0].enabled = true;
                    cgVipCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgInfoCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgButtonCanvasGroup.EnableCanvasGroup(true, tween: false);
                    EnableTicketVIP(true);
                    // If a loop is already running because Reset was not called, no new loop
                    // starts and the old one keeps the arrays it was given.
                    if (giftSwapCoroutine == null)
                    {
                        giftSwapCoroutine = StartCoroutine(CoroutineSwapGift(giftBoxesVip, giftBoxesVipImageOnly, giftBoxesEffectVipBase01, giftBoxesEffectVipBase02, giftBoxesAnimationVip));
                    }
                    break;
                case TournamentType.Mytical:
                    mGraphicRaycasters[1].enabled = true;
                    cgMyticalCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgInfoCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgButtonCanvasGroup.EnableCanvasGroup(true, tween: false);
                    EnableTicketVIP(false);
                    if (giftSwapCoroutine == null)
                    {
                        giftSwapCoroutine = StartCoroutine(CoroutineSwapGift(giftBoxesMytical, giftBoxesMyticalImageOnly, giftBoxesEffectMyticalBase01, giftBoxesEffectMyticalBase02, giftBoxesAnimationMytical));
                    }
                    break;
                case TournamentType.Heroic:
                    mGraphicRaycasters[2].enabled = true;
                    cgHeroicCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgInfoCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgButtonCanvasGroup.EnableCanvasGroup(true, tween: false);
                    EnableTicketVIP(false);
                    if (giftSwapCoroutine == null)
                    {
                        giftSwapCoroutine = StartCoroutine(CoroutineSwapGift(giftBoxesHeroic, giftBoxesHeroicImageOnly, giftBoxesEffectHeroicBase01, giftBoxesEffectHeroicBase02, giftBoxesAnimationHeroic));
                    }

                    break;
                case TournamentType.Classic:
                    mGraphicRaycasters[3].enabled = true;
                    cgClassicCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgInfoCanvasGroup.EnableCanvasGroup(true, tween: false);
                    cgButtonCanvasGroup.EnableCanvasGroup(true, tween: false);
                    EnableTicketVIP(false);
                    if (giftSwapCoroutine == null)
                    {
                        giftSwapCoroutine = StartCoroutine(CoroutineSwapGift(giftBoxesClassic, giftBoxesClassicImageOnly, giftBoxesEffectClassicBase01, giftBoxesEffectClassicBase02, giftBoxesAnimationClassic));
                    }
                    break;
            }
        }

        /// <summary>
        /// For each gift box x, ensures a row list exists, creates rows only when the data has more
        /// entries than the list, then fills row i from GiftList[x][i]. Rows past the new entry
        /// count keep their old content.
        /// </summary>
        void HandleTournamentGiftData()
        {
            // Row height example: with a height of 40 and amounts 100, 0 and 50, two rows count,
            // so the parent becomes 40 * (2 + 1) = 120 high.
            float singleGiftHeight = mGiftDataPrefab.GetComponent<RectTransform>().sizeDelta.y;

            switch (mData.mTournamentType)
            {
                case TournamentType.Vip:
                    for (int x = 0; x < mData.GiftList.Count; x++)
                    {
                        int amountOfGift = 0;
                        if (x >= giftDataVip.Count)
                        {
                            giftDataVip.Add(new List<TournamentSessionGiftData>());
                        }

                        for (int i = 0; i < mData.GiftList[x].Length; i++)
                        {
                            if (i >= giftDataVip[x].Count)
                            {
                                GameObject giftData = Instantiate(mGiftDataPrefab, Vector3.zero, Quaternion.identity, mVipGiftDataContainer[x].transform);
                                giftData.transform.localPosition = Vector3.zero;
                                // Each new row goes before existing children, so rows created
                                // later sit earlier in sibling order.
                                giftData.transform.SetAsFirstSibling();
                                giftDataVip[x].Add(giftData.GetComponent<TournamentSessionGiftData>());
                            }

                            giftDataVip[x][i].InsertData(mData.GiftList[x][i].GiftType, mData.GiftList[x][i].GiftAmount);
                            // Only rows with a positive amount count toward the container height;
                            // zero amounts still get their row filled.
                            amountOfGift = (mData.GiftList[x][i].GiftAmount > 0) ? amountOfGift + 1 : amountOfGift;
                        }
                        // Keeps the parent's width and sets its height to one row more than the
                        // counted gifts.
                        mVipGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta = new Vector2(mVipGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta.x, (singleGiftHeight * (amountOfGift+1)));
                    }
                    break;
                case TournamentType.Mytical:
                    for (int x = 0; x < mData.GiftList.Count; x++)
                    {
                        int amountOfGift = 0;
                        if (x >= giftDataMytical.Count)
                        {
                            giftDataMytical.Add(new List<TournamentSessionGiftData>());
                        }

                        for (int i = 0; i < mData.GiftList[x].Length; i++)
                        {
                            if (i >= giftDataMytical[x].Count)
                            {
                                GameObject giftData = Instantiate(mGiftDataPrefab, Vector3.zero, Quaternion.identity, mMyticalGiftDataContainer[x].transform);
                                giftData.transform.localPosition = Vector3.zero;
                                giftData.transform.SetAsFirstSibling();
                                giftDataMytical[x].Add(giftData.GetComponent<TournamentSessionGiftData>());

                            }

                            giftDataMytical[x][i].InsertData(mData.GiftList[x][i].GiftType, mData.GiftList[x][i].GiftAmount);
                            amountOfGift = (mData.GiftList[x][i].GiftAmount > 0) ? amountOfGift + 1 : amountOfGift;
                        }
                        mMyticalGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta = new Vector2(mMyticalGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta.x, (singleGiftHeight * (amountOfGift + 1)));
                    }
                    break;
                case TournamentType.Heroic:
                    for (int x = 0; x < mData.GiftList.Count; x++)
                    {
                        int amountOfGift = 0;
                        if (x >= giftDataHeroic.Count)
                        {
                            giftDataHeroic.Add(new List<TournamentSessionGiftData>());
                        }

                        for (int i = 0; i < mData.GiftList[x].Length; i++)
                        {
                            if (i >= giftDataHeroic[x].Count)
                            {
                                GameObject giftData = Instantiate(mGiftDataPrefab, Vector3.zero, Quaternion.identity, mHeroicGiftDataContainer[x].transform);
                                giftData.transform.position = Vector3.zero;
                                giftData.transform.SetAsFirstSibling();
                                giftDataHeroic[x].Add(giftData.GetComponent<TournamentSessionGiftData>());
                            }

                            giftDataHeroic[x][i].InsertData(mData.GiftList[x][i].GiftType, mData.GiftList[x][i].GiftAmount);
                            amountOfGift = (mData.GiftList[x][i].GiftAmount > 0) ? amountOfGift + 1 : amountOfGift;
                        }
                        mHeroicGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta = new Vector2(mHeroicGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta.x, (singleGiftHeight * (amountOfGift + 1)));
                    }
                    break;
                case TournamentType.Classic:
                    for (int x = 0; x < mData.GiftList.Count; x++)
                    {
                        int amountOfGift = 0;
                        if (x >= giftDataClassic.Count)
                        {
                            giftDataClassic.Add(new List<TournamentSessionGiftData>());
                        }

                        for (int i = 0; i < mData.GiftList[x].Length; i++)
                        {
                            if (i >= giftDataClassic[x].Count)
                            {
                                GameObject giftData = Instantiate(mGiftDataPrefab, Vector3.zero, Quaternion.identity, mClassicGiftDataContainer[x].transform);
                                giftData.transform.position = Vector3.zero;
                                giftData.transform.SetAsFirstSibling();
                                giftDataClassic[x].Add(giftData.GetComponent<TournamentSessionGiftData>());
                            }

                            giftDataClassic[x][i].InsertData(mData.GiftList[x][i].GiftType, mData.GiftList[x][i].GiftAmount);
                            amountOfGift = (mData.GiftList[x][i].GiftAmount > 0) ? amountOfGift + 1 : amountOfGift;
                        }
                        mClassicGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta = new Vector2(mClassicGiftDataContainerParent[x].GetComponent<RectTransform>().sizeDelta.x, (singleGiftHeight * (amountOfGift + 1)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Forwards the click with the card's current data to subscribers of OnJoinTournament.
        /// </summary>
        void OnJoinRoomClicked()
        {
            OnJoinTournament.Invoke(mData);
        }

        /// <summary>
        /// Forwards the click with the card's current data to subscribers of OnActiveLeaderboard.
        /// </summary>
        void OnActiveLeaderBoardClicked()
        {
            OnActiveLeaderboard.Invoke(mData);
        }

        /// <summary>
        /// Animates the box already in view, then repeats forever: wait, step currentGift with wrap
        /// (with three boxes 0, 1, 2, 0), slide the new box and its image twin in from the right
        /// and the old pair out to the left. It also stops the old animation and closes its open
        /// dropdown.
        /// </summary>
        IEnumerator CoroutineSwapGift(RectTransform[] _gifts, RectTransform[] _giftImages, ParticleSystem[] _effects01, ParticleSystem[] _effects02, Animation[] _animations)
        {
            StartCoroutine(CoroutineDelayAnimation(_animations[currentGift], _effects01[currentGift], _effects02[currentGift]));
            while (true)
            {
                yield return waitForGiftSwap;
                previousGift = currentGift;
                // Wraps to 0 when the next index would reach the array length.
                currentGift = (currentGift + 1 >= _gifts.Length) ? 0 : currentGift + 1;

                // Starts the incoming box one width to the right so the tween to 0 slides it into
                // view.
                _gifts[currentGift].localPosition = new Vector3(_gifts[currentGift].rect.width, 0f, 0f);
                tweenId01 = _gifts[currentGift].LeanMoveLocalX(0, giftSwapTransitionDuration).setEaseOutCubic().uniqueId;
                _giftImages[currentGift].localPosition = new Vector3(_giftImages[currentGift].rect.width, 0f, 0f);
                // The animation is scheduled only when this slide ends, and only if the user is
                // still on this card's page.
                tweenId02 = _giftImages[currentGift].LeanMoveLocalX(0, giftSwapTransitionDuration).setEaseOutCubic().setOnComplete(() => {
                    if (currentPage == pageLocation)
                    {
                        StartCoroutine(CoroutineDelayAnimation(_animations[currentGift], _effects01[currentGift], _effects02[currentGift]));
                    }
                }).uniqueId;
                // The outgoing pair moves to minus its own width, leaving view to the left over
                // the same duration.
                tweenId03 = _gifts[previousGift].LeanMoveLocalX(-(_gifts[previousGift].rect.width), giftSwapTransitionDuration).setEaseOutCubic().uniqueId;
                tweenId04 = _giftImages[previousGift].LeanMoveLocalX(-(_giftImages[previousGift].rect.width), giftSwapTransitionDuration).setEaseOutCubic().uniqueId;
                _animations[previousGift].Stop();

                DropdownMenuBehaviour menu = _gifts[previousGift].GetComponentInChildren<DropdownMenuBehaviour>();

                if (menu != null && menu.IsOpened)
                {
                    menu.HideDropDown();
                }

                // When the manager's current page is not 0, Reset runs; its StopAllCoroutines ends
                // this loop as well.
                if (Singleton<TournamentGameManager>.Instance.mCurrentTournamentPage != 0)
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Waits the star delay, then checks the page again because the user may have scrolled away
        /// during the wait; StopAll replaces any clip still playing on that Animation.
        /// </summary>
        IEnumerator CoroutineDelayAnimation(Animation _anim, ParticleSystem _effects01, ParticleSystem _effects02)
        {
            yield return waitForStarTravel;
            if (currentPage == pageLocation)
            {
                _anim.wrapMode = WrapMode.Once;
                _anim.Play(PlayMode.StopAll);
            }
        }

        /// <summary>
        /// Moves only the box in view and its image twin back to zero offset; other boxes stay
        /// wherever their last tween left them.
        /// </summary>
        private void ResetPos()
        {
            if(mData == null)
            {
                return;
            }

            switch (mData.mTournamentType)
            {
                case TournamentType.Vip:
                    giftBoxesVip[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    giftBoxesVipImageOnly[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case TournamentType.Mytical:
                    giftBoxesMytical[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    giftBoxesMyticalImageOnly[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case TournamentType.Heroic:
                    giftBoxesHeroic[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    giftBoxesHeroicImageOnly[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case TournamentType.Classic:
                    giftBoxesClassic[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    giftBoxesClassicImageOnly[currentGift].localPosition = new Vector3(0f, 0f, 0f);
                    break;
            }
        }

        /// <summary>
        /// Called when a swipe starts: turns off sorting override, closes open dropdowns in all
        /// four tiers, not only the active one, and stops all box animations.
        /// </summary>
        void OnParentScrollSnapPageStart()
        {
            for (int i = 0; i < canvasGiftBox.Length; i++)
            {
                canvasGiftBox[i].overrideSorting = false;
            }
            for (int i = 0; i < canvasGiftBoxImage.Length; i++)
            {
                canvasGiftBoxImage[i].overrideSorting = false;
            }

            for (int i = 0; i < giftBoxesVip.Length; i++)
            {
                DropdownMenuBehaviour menu = giftBoxesVip[i].GetComponentInChildren<DropdownMenuBehaviour>();
                if (menu != null && menu.IsOpened)
                {
                    menu.HideDropDown();
                }
            }
            for (int i = 0; i < giftBoxesMytical.Length; i++)
            {
                DropdownMenuBehaviour menu = giftBoxesMytical[i].GetComponentInChildren<DropdownMenuBehaviour>();
                if (menu != null && menu.IsOpened)
                {
                    menu.HideDropDown();
                }
            }
            for (int i = 0; i < giftBoxesHeroic.Length; i++)
            {
                DropdownMenuBehaviour menu = giftBoxesHeroic[i].GetComponentInChildren<DropdownMenuBehaviour>();
                if (menu != null && menu.IsOpened)
                {
                    menu.HideDropDown();
                }
            }
            for (int i = 0; i < giftBoxesClassic.Length; i++)
            {
                DropdownMenuBehaviour menu = giftBoxesClassic[i].GetComponentInChildren<DropdownMenuBehaviour>();
                if (menu != null && menu.IsOpened)
                {
                    menu.HideDropDown();
                }
            }
            StopAnimation();
        }
        
        /// <summary>
        /// Called when a swipe ends and by InsertPage and Reset with 0; sorting override turns on
        /// only for page 3.
        /// </summary>
        void OnParentScrollSnapPageEnd(int _page)
        {
            currentPage = _page;
            for (int i = 0; i < canvasGiftBox.Length; i++)
            {
                canvasGiftBox[i].overrideSorting = (currentPage == 3);
            }
            for (int i = 0; i < canvasGiftBoxImage.Length; i++)
            {
                canvasGiftBoxImage[i].overrideSorting = (currentPage == 3);
            }
        }

        /// <summary>
        /// Stops the animations of every tier, whatever the data's type, since the arrays of unused
        /// tiers may still hold playing clips.
        /// </summary>
        void StopAnimation()
        {
            for (int i = 0; i < giftBoxesAnimationVip.Length; i++)
            {
                giftBoxesAnimationVip[i].Stop();
            }
            for (int i = 0; i < giftBoxesAnimationMytical.Length; i++)
            {
                giftBoxesAnimationMytical[i].Stop();
            }
            for (int i = 0; i < giftBoxesAnimationHeroic.Length; i++)
            {
                giftBoxesAnimationHeroic[i].Stop();
            }
            for (int i = 0; i < giftBoxesAnimationClassic.Length; i++)
            {
                giftBoxesAnimationClassic[i].Stop();
            }
        }
    }
}
