// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): HorizontalScrollSnap pages laid out side by side in a ScrollRect's content, with page switching and its events; UI_InfiniteScroll.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// The content jumps straight to the chosen page here, while the library's HorizontalScrollSnap
    /// moves it there over several frames; events fire at once when the page is set.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class SelectionChangeStartEvent : UnityEvent { }
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
        [Serializable] public class SelectionChangeEndEvent : UnityEvent<int> { }

        [Tooltip("The screen / page to start the control on")]
        public int StartingScreen;
        [Tooltip("The distance between two pages based on page height, by default pages are next to each other")]
        public float PageStep = 1f;
        [Tooltip("Button to go to the next page (optional)")]
        public GameObject NextButton;
        [Tooltip("Button to go to the previous page (optional)")]
        public GameObject PrevButton;
        [Tooltip("Swipe distance, as a share of the page width, that changes the page")]
        public float SwipeDeltaThreshold = 0.05f;
        public bool UseFastSwipe;

        [SerializeField] SelectionChangeStartEvent m_OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        [SerializeField] SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        [SerializeField] SelectionChangeEndEvent m_OnSelectionChangeEndEvent = new SelectionChangeEndEvent();

        public SelectionChangeStartEvent OnSelectionChangeStartEvent { get { return m_OnSelectionChangeStartEvent; } set { m_OnSelectionChangeStartEvent = value; } }
        public SelectionPageChangedEvent OnSelectionPageChangedEvent { get { return m_OnSelectionPageChangedEvent; } set { m_OnSelectionPageChangedEvent = value; } }
        public SelectionChangeEndEvent OnSelectionChangeEndEvent { get { return m_OnSelectionChangeEndEvent; } set { m_OnSelectionChangeEndEvent = value; } }

        ScrollRect scrollRect;
        int currentPage;
        bool buttonsHooked;
        Vector2 dragStart;

        // The ScrollRect on this object (the library's own field, public here because the callers are in another assembly).
        public ScrollRect _scroll_rect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                    if (scrollRect == null) scrollRect = gameObject.AddComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        public int CurrentPage
        {
            get { return currentPage; }
            internal set { currentPage = value; }
        }

        public int ChildCount
        {
            get
            {
                RectTransform content = _scroll_rect.content;
                return content == null ? 0 : content.childCount;
            }
        }

        protected virtual float PageSize
        {
            get
            {
                RectTransform view = _scroll_rect.viewport != null ? _scroll_rect.viewport : transform as RectTransform;
                float w = view != null ? view.rect.width : 0f;
                return w * PageStep;
            }
        }

        protected virtual void Awake()
        {
            currentPage = StartingScreen;
        }

        protected virtual void Start()
        {
            HookButtons();
            UpdateLayout();
        }

        void HookButtons()
        {
            if (buttonsHooked) return;
            buttonsHooked = true;
            if (NextButton != null)
            {
                Button b = NextButton.GetComponent<Button>();
                if (b != null) b.onClick.AddListener(NextScreen);
            }
            if (PrevButton != null)
            {
                Button b = PrevButton.GetComponent<Button>();
                if (b != null) b.onClick.AddListener(PreviousScreen);
            }
        }

        // Places the pages side by side and shows the current one.
        public virtual void UpdateLayout()
        {
            HookButtons();
            int count = ChildCount;
            if (count > 0 && currentPage >= count) currentPage = count - 1;
            if (currentPage < 0) currentPage = 0;
            LayoutPages();
            ShowPage(currentPage);
        }

        protected virtual void LayoutPages() { }

        protected virtual void ShowPage(int page) { }

        public void NextScreen()
        {
            if (currentPage < ChildCount - 1) GoToScreen(currentPage + 1);
        }

        public void PreviousScreen()
        {
            if (currentPage > 0) GoToScreen(currentPage - 1);
        }

        public void ChangePage(int page)
        {
            GoToScreen(page);
        }

        public void GoToScreen(int screenIndex)
        {
            int count = ChildCount;
            if (count == 0) return;
            screenIndex = Mathf.Clamp(screenIndex, 0, count - 1);
            OnSelectionChangeStartEvent.Invoke();
            bool changed = screenIndex != currentPage;
            currentPage = screenIndex;
            ShowPage(currentPage);
            if (changed) OnSelectionPageChangedEvent.Invoke(currentPage);
            OnSelectionChangeEndEvent.Invoke(currentPage);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStart = eventData.position;
        }

        public void OnDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData)
        {
            float size = PageSize;
            float delta = eventData.position.x - dragStart.x;
            if (size <= 0f || Mathf.Abs(delta) < size * SwipeDeltaThreshold) return;
            if (delta < 0f) NextScreen(); else PreviousScreen();
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        protected override void LayoutPages()
        {
            RectTransform content = _scroll_rect.content;
            if (content == null) return;
            float size = PageSize;
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform page = content.GetChild(i) as RectTransform;
                if (page == null) continue;
                page.anchoredPosition = new Vector2(i * size, page.anchoredPosition.y);
            }
            content.sizeDelta = new Vector2(content.childCount * size, content.sizeDelta.y);
        }

        /// <summary>
        /// Sets the content position at once for a page, for example page 2 with a 400 wide page
        /// gives x = -800. The library instead eases the content there over several frames.
        /// </summary>
        protected override void ShowPage(int page)
        {
            RectTransform content = _scroll_rect.content;
            if (content == null) return;
            content.anchoredPosition = new Vector2(-page * PageSize, content.anchoredPosition.y);
        }
    }

    // Keeps a ScrollRect's items looping: an item that leaves one end of the view is moved to the other end.
    public class UI_InfiniteScroll : MonoBehaviour
    {
        public bool InitByUser;
        ScrollRect scrollRect;
        readonly List<RectTransform> items = new List<RectTransform>();
        bool isHorizontal;
        bool isVertical;
        Vector2 itemSize;

        void Awake()
        {
            if (!InitByUser) Init();
        }

        public void Init()
        {
            scrollRect = GetComponent<ScrollRect>();
            items.Clear();
            if (scrollRect == null || scrollRect.content == null) return;
            isHorizontal = scrollRect.horizontal;
            isVertical = scrollRect.vertical;
            RectTransform content = scrollRect.content;
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform r = content.GetChild(i) as RectTransform;
                if (r != null) items.Add(r);
            }
            if (items.Count > 0) itemSize = items[0].rect.size;
            scrollRect.onValueChanged.AddListener(OnScroll);
        }

        public void Cleanup()
        {
            if (scrollRect != null) scrollRect.onValueChanged.RemoveListener(OnScroll);
            items.Clear();
        }

        void OnScroll(Vector2 pos)
        {
            if (items.Count < 2 || scrollRect.content == null) return;
            RectTransform content = scrollRect.content;
            if (isHorizontal && itemSize.x > 0f)
            {
                float span = items.Count * itemSize.x;
                float offset = content.anchoredPosition.x;
                foreach (RectTransform item in items)
                {
                    float x = item.anchoredPosition.x + offset;
                    if (x < -span / 2f) item.anchoredPosition += new Vector2(span, 0f);
                    else if (x > span / 2f) item.anchoredPosition -= new Vector2(span, 0f);
                }
            }
            else if (isVertical && itemSize.y > 0f)
            {
                float span = items.Count * itemSize.y;
                float offset = content.anchoredPosition.y;
                foreach (RectTransform item in items)
                {
                    float y = item.anchoredPosition.y + offset;
                    if (y < -span / 2f) item.anchoredPosition += new Vector2(0f, span);
                    else if (y > span / 2f) item.anchoredPosition -= new Vector2(0f, span);
                }
            }
        }
    }
}
