/*
 * Collapsible list of upcoming tournament sessions. UpdateData rebuilds one row per tournament
 * from a template and shows the date. A button toggles between showing the first three rows and
 * showing all of them. Both states resize the list and its parent to the list's original height
 * plus the template row height times the visible row count. Both also call the expand callback, so
 * the owner can re-layout from TotalHeight. Initialize must run before UpdateData, since the
 * collapse step needs the cached rect and heights.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelroRio
{
    public class UpcomingGameList : MonoBehaviour
    {
        [SerializeField]
        private RectTransform gameSessionParent;        
        [SerializeField]
        private UpcomingGameSession upcomingGameSessionReference;        

        private UpcomingGameSession[] _gameSessionArray;        

        #region Other References
        [Header ("Other References")]
        [SerializeField]
        private CanvasGroup thisCanvasGroup;
        #endregion
        
        #region Text References
        [Header ("Text References")]
        [SerializeField]
        private Text txtDate;
        #endregion

        #region Button References
        [Header ("Button References")]
        [SerializeField]
        private Button btnExpand;
        [SerializeField]
        private Image imgArrow;
        #endregion

        private RectTransform _thisRect;

        /// <summary>
        /// Number of rows visible while collapsed.
        /// </summary>
        private int _showCount = 3;
        private bool _isActive;
        private float _elementHeight;
        private float _parentOriginalHeight;
        private float _totalHeight;
        /// <summary>
        /// Id of the running arrow tween, or -1 before the first one.
        /// </summary>
        private int ltArrow = -1;
        private Action OnExpand;

        public float TotalHeight => _totalHeight;

        private void Awake()
        {
            btnExpand.onClick.AddListener(Toggle);
        }

        /// <summary>
        /// Caches the template row height and this rect's starting height, which every later height
        /// calculation adds to. The array made here holds only empty slots until UpdateData
        /// replaces it.
        /// </summary>
        public void Initialize(Action _expandCallback)
        {
            this._gameSessionArray = new UpcomingGameSession[_showCount];
            this._thisRect = GetComponent<RectTransform>();
            
            this.OnExpand = _expandCallback;

            this._elementHeight = upcomingGameSessionReference.GetComponent<RectTransform>().sizeDelta.y;
            this._parentOriginalHeight = this._thisRect.sizeDelta.y;
        }

        public void UpdateData(TournamentSessionData _data)
        {
            TournamentRoomData[] tournamentData = _data.tournamentData;
            // A fresh array on every call means the null check below always holds and every row is
            // instantiated again; rows from earlier calls are destroyed first.
            if (_gameSessionArray != null)
            {
                foreach (UpcomingGameSession oldSession in _gameSessionArray)
                {
                    if (oldSession != null)
                    {
                        Destroy(oldSession.gameObject);
                    }
                }
            }
            // One row per tournament; an empty tournament list leaves no rows, and the height
            // falls back to the original height.
            _gameSessionArray = new UpcomingGameSession[tournamentData.Length];
            this.txtDate.text = _data.dateString;
            for (int i = 0; i < _gameSessionArray.Length; i++)
            {
                if (_gameSessionArray[i] == null)
                {
                    _gameSessionArray[i] = Instantiate(upcomingGameSessionReference, this.gameSessionParent, false);
                    _gameSessionArray[i].Initialize();
                }
                
                _gameSessionArray[i].UpdateData(tournamentData[i]);
                // Rows start hidden; ToggleDeactive below then shows the first three.
                _gameSessionArray[i].Hide();
            }

            // Every update ends in the collapsed layout.
            ToggleDeactive();
        }

        /// <summary>
        /// Flips the expanded flag and applies the matching layout and arrow rotation.
        /// </summary>
        private void Toggle()
        {
            _isActive = !_isActive;
            if (_isActive)
            {
                ToggleActive();
                AnimateArrow(_isActive);
            }
            else
            {
                ToggleDeactive();
                AnimateArrow(_isActive);
            }
        }

        /// <summary>
        /// The expanded height counts every row: with an original height of 60, rows 40 high and 5
        /// rows, 60 + 40 * 5 = 260.
        /// </summary>
        private void ToggleActive()
        {
            _totalHeight = _parentOriginalHeight + (_elementHeight * _gameSessionArray.Length);
            gameSessionParent.sizeDelta = new Vector2(gameSessionParent.sizeDelta.x, _totalHeight);
            this._thisRect.sizeDelta = new Vector2(this._thisRect.sizeDelta.x, _totalHeight);
            
            for (int i = 0; i < _gameSessionArray.Length; i++)
            {
                 _gameSessionArray[i].Show();
            }

            OnExpand?.Invoke();
        }

        private void ToggleDeactive()
        {
            // The collapsed height counts at most three rows: with the same numbers, 60 + 40 * 3 =
            // 180; with 2 rows, 60 + 40 * 2 = 140.
            int max = _gameSessionArray.Length <= _showCount ? _gameSessionArray.Length : _showCount;
            _totalHeight = _parentOriginalHeight + (_elementHeight * max);
            gameSessionParent.sizeDelta = new Vector2(gameSessionParent.sizeDelta.x, _totalHeight);            
            this._thisRect.sizeDelta = new Vector2(this._thisRect.sizeDelta.x, _totalHeight);

            // Hidden rows only drop to zero alpha; the height set above decides the layout size.
            for (int i = 0; i < _gameSessionArray.Length; i++)
            {
                if (i < _showCount)
                {
                    _gameSessionArray[i].Show();
                }
                else
                {
                    _gameSessionArray[i].Hide();
                }
            }

            // Also called on collapse, so the owner re-reads TotalHeight in both cases.
            OnExpand?.Invoke();
        }       

        /// <summary>
        /// Over 0.2 seconds, rotates the arrow to 0 degrees when expanded and to -90 when
        /// collapsed. Any arrow tween still running is cancelled first, so two tweens never act on
        /// the arrow together.
        /// </summary>
        private void AnimateArrow(bool isToggle)
        {
            if (isToggle)
            {
                if (ltArrow != -1)
                {
                    LeanTween.cancel(ltArrow);
                }
                ltArrow = LeanTween.rotateLocal(imgArrow.gameObject, new Vector3(0f, 0f, 0f), 0.2f).id;
            }
            else
            {
                if (ltArrow != -1)
                {
                    LeanTween.cancel(ltArrow);
                }                
                ltArrow = LeanTween.rotateLocal(imgArrow.gameObject, new Vector3(0f, 0f, -90f), 0.2f).id;
            }
        }
    }
}
