/*
 * Drives a lobby game-room thumbnail for timed game modes. Modes 1 and 2 share one DragonBones
 * armature, while modes 3 and above each use a GameModeLocale bundle at index mode - 3. InsertData
 * must run first, because it fixes currentGameMode and currentTargetIndex, and
 * DetectAndSetGameMode, ReassignThumbnailImage, SetThumbnailParent and SetTime all branch on them.
 * SetTime starts a countdown coroutine that ticks once a second and writes the remaining days and
 * hours into the matching texts. Under a day it hides the day widgets and shifts layout padding;
 * at zero it sets the global game mode to -99 and has the room clean up its animated thumbnail.
 * ResetAll hides every mode timeline and moves each bundle armature back under the handler's
 * parent.
 */
using DragonBones;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using BriveMex.Language;
using BriveMex.Network;
using BestHTTP;

namespace BriveMex.Game
{
    public class GameModePrefabGameRoomHandler : BasePrefabGameRoomHandler, ILocaleUpdated, LobbyServiceManager.IServiceDataResolver
    {
        #region Member
        [SerializeField]
        RectTransform[] rtDBThumbnails;
        /// <summary>
        /// Shared armature for modes 1 and 2. It is hidden for modes 3 and above, and it is the
        /// scale reference when the thumbnail is reparented in modes 1 and 2.
        /// </summary>
        [SerializeField]
        UnityArmatureComponent dbObject;
        /// <summary>
        /// Container that receives the original thumbnail in modes 1 and 2.
        /// </summary>
        [SerializeField]
        RectTransform rtDBThumbnail;
        /// <summary>
        /// One timeline per mode, indexed mode - 1, so mode 1 uses element 0 and mode 3 uses
        /// element 2; only the alpha is ever changed.
        /// </summary>
        [SerializeField]
        CanvasGroup[] cgGameModes;
        /// <summary>
        /// Day texts for modes 1 and 2. The countdown writes them with the same index as
        /// txtHoursRemaining, so the two arrays are paired by position.
        /// </summary>
        [SerializeField]
        Text[] txtDayRemaining;
        [SerializeField]
        Text[] txtHoursRemaining;
        /// <summary>
        /// Per-mode bundles for modes 3 and above, indexed mode - 3, so mode 4 uses element 1.
        /// </summary>
        [SerializeField]
        GameModeLocale[] dbGameMode;

        /// <summary>
        /// Day widgets for modes 1 and 2, hidden once less than a day remains.
        /// </summary>
        [SerializeField]
        GameObject[] imgDays;
        /// <summary>
        /// Locale-specific pieces of the shared armature. Under the CN locale PlayGameModeAnimation
        /// hides superWinObjs or crazyWildObjs for the mode shown; under any other locale it hides
        /// the CN-suffixed sets.
        /// </summary>
        [SerializeField]
        GameObject[] superWinObjs;
        [SerializeField]
        GameObject[] superWinCNObjs;
        [SerializeField]
        GameObject[] crazyWildObjs;
        [SerializeField]
        GameObject[] crazyWildCNObjs;

        /// <summary>
        /// Layout groups whose left padding SetPadding changes once the day part is hidden. Start
        /// reads the first element of each list as its default.
        /// </summary>
        [SerializeField]
        HorizontalLayoutGroup[] layoutEN;
        [SerializeField]
        HorizontalLayoutGroup[] layoutCN;
        /// <summary>
        /// Element 0 is the EN padding and element 1 the CN padding that SetPadding applies, so at
        /// least two entries are needed.
        /// </summary>
        [SerializeField]
        int[] paddingPos;
        /// <summary>
        /// Serialized values are overwritten in Start with the padding found on the layouts.
        /// </summary>
        [SerializeField]
        int defaultPaddingPosCN;
        [SerializeField]
        int defaultPaddingPosEN;

        /// <summary>
        /// One cached wait, reused by every countdown tick.
        /// </summary>
        WaitForSeconds waitOneSec = new WaitForSeconds(1f);
        /// <summary>
        /// Loop animation names for the shared armature: element 0 for mode 1, element 1 for mode
        /// 2.
        /// </summary>
        public string[] modes;
        /// <summary>
        /// Stays -1 until InsertData copies the room's mode index.
        /// </summary>
        int currentGameMode = -1;
        /// <summary>
        /// Stays -1 for modes below 3; otherwise it is mode - 3, so mode 5 gives 2.
        /// </summary>
        int currentTargetIndex = -1;
        /// <summary>
        /// Guards that let SetPadding and ResetPadding each act only once per instance.
        /// </summary>
        private bool isSetPadding;
        private bool isResetPadding;
        /// <summary>
        /// Resolved on first use and then reused, so the armature it was first found under keeps
        /// being driven.
        /// </summary>
        DragonBoneUACHelper dBHelper;

        private long serverCurrentTime;
        private long endTime;
        /// <summary>
        /// Seconds left in the mode, decremented once per countdown tick.
        /// </summary>
        private long remainingTime;
        private bool isValidMode;
        private Coroutine countDownCoroutine;
        /// <summary>
        /// Room that is told to clean up its animated thumbnail when the countdown ends; if it is
        /// null, the cleanup is skipped.
        /// </summary>
        private GameRoom currentGameRoom;
        /// <summary>
        /// Everything one mode of 3 or above needs: its armature and thumbnail container, locale
        /// object sets, countdown texts and day images, and the animation to loop.
        /// </summary>
        [Serializable]
        public class GameModeLocale
        {
            public UnityArmatureComponent targetDBObj;
            public RectTransform targetThumbnail;
            public GameObject[] objCN;
            public GameObject[] objEN;
            public Text[] txtDays;
            public Text[] txtHrs;
            public Image[] imgDays;

            public string modeName = "mode";
            public int modeIndex = -1;
            public string animationName = string.Empty;
            /// <summary>
            /// The armature's RectTransform. SetThumbnailParent and ResetAll move it, and
            /// ReassignThumbnailImage divides by its scale.
            /// </summary>
            public RectTransform GetRectTransform()
            {
                return targetDBObj.GetComponent<RectTransform>();
            }
        }
        #endregion

        #region Base Attach Property Method
        /// <summary>
        /// Captures the current left padding of the first EN and first CN layout group as defaults,
        /// so both lists need an element; it then subscribes to locale changes.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            defaultPaddingPosCN = layoutCN[0].padding.left;
            defaultPaddingPosEN = layoutEN[0].padding.left;
            LocalizationManager.Instance.RegisterListener((ILocaleUpdated)this);
        }

        /// <summary>
        /// Clears the mode state and stops any running countdown, so no tick touches the destroyed
        /// object.
        /// </summary>
        protected override void OnDestroy()
        {
            currentGameRoom = null;
            countDownCoroutine = null;
            currentGameMode = -1;
            currentTargetIndex = -1;
            StopAllCoroutines();
        }

        /// <summary>
        /// Records the mode before the base call runs: mode 4 gives currentTargetIndex 1, while
        /// modes 1 and 2 leave it at -1.
        /// </summary>
        public override void InsertData(GameRoom _room, GameData _data, float _scaleFactor)
        {
            currentGameMode = _data.gameModeIndex;
            if (currentGameMode >= 3)
            {
                currentTargetIndex = currentGameMode - 3;
            }
            base.InsertData(_room, _data, _scaleFactor);
        }

        public void InsertGameModeData(GameRoom _gameRoom)
        {
            currentGameRoom = _gameRoom;
        }

        public void SetTime(long _currentServerTime, long _modeEndTime)
        {


            serverCurrentTime = ConvertToLocal(_currentServerTime);
            endTime = ConvertToLocal(_modeEndTime);
            // Uses the raw stamps, in seconds. The offset that ConvertToLocal adds would cancel in
            // a difference anyway: end 1000 minus now 400 leaves 600 seconds.
            remainingTime = _modeEndTime - _currentServerTime;
            isValidMode = remainingTime > 0;
            if (isValidMode)
            {
                // Modes 1 and 2 drive the shared texts. Any other mode uses the bundle at
                // currentTargetIndex, which InsertData must already have set.
                if (currentGameMode > 0 && currentGameMode <= 2)
                {
                    countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
                }
                else
                {
                    countDownCoroutine = StartCoroutine(RemainingTimeCountDown2Coroutine());
                }
            }
            else
            {
                // A mode with no time left hides the whole thumbnail instead of showing a
                // countdown.
                gameObject.SetActive(false);
            }

        }

        public override void DetectAndSetGameMode(GameData data)
        {
            // Every bundle armature is hidden first, so only the selected one ends up visible.
            if (currentGameMode <= 2)
            {
                for (int i = 0; i < dbGameMode.Length; i++)
                {
                    dbGameMode[i].targetDBObj.gameObject.SetActive(false);
                }
                int targetIndex = 0;
                // The inner switch reads the incoming data's mode, while the outer test reads the
                // stored one. Mode 1 maps to animation and timeline index 0 and mode 2 to index 1;
                // anything else only logs a warning.
                switch (data.gameModeIndex)
                {
                    case 1:
                        {
                            PlayGameModeAnimation(targetIndex);
                            ActiveModeTimeLine(targetIndex);
                            break;
                        }
                    case 2:
                        {
                            targetIndex++;
                            PlayGameModeAnimation(targetIndex);
                            ActiveModeTimeLine(targetIndex);
                            break;
                        }
                    default:
                        {
                            Debug.LogWarning("Game mode not found! :" + data.gameModeIndex);
                            break;
                        }
                }
            }
            else
            {
                // Modes 3 and above hide the shared armature. For example, mode 3 plays
                // dbGameMode[0] and lights timeline 2.
                dbObject.gameObject.SetActive(false);
                for (int i = 0; i < dbGameMode.Length; i++)
                {
                    dbGameMode[i].targetDBObj.gameObject.SetActive(false);
                }
                PlayGameModeAnimation(currentGameMode);
                ActiveModeTimeLine(currentGameMode - 1);
            }
        }

        /// <summary>
        /// Takes 0 or 1 as an index into modes for the shared armature, or a mode number of 3 or
        /// above, which it converts to a dbGameMode index.
        /// </summary>
        private void PlayGameModeAnimation(int currentMode)
        {
            if (currentMode <= 1)
            {
                if (dBHelper == null)
                {
                    dBHelper = dbObject.GetComponentInChildren<DragonBoneUACHelper>(true);
                }
                dBHelper.PlayAnimationLoop(modes[currentMode]);
                // Under the CN locale the non-CN set for the current mode is hidden; otherwise the
                // CN set is hidden. Objects belonging to the other mode are left as they are.
                if (LocalizationManager.Instance.CurrentLocale == LocaleType.CN)
                {
                    if (currentMode == 0)
                    {
                        for (int i = 0; i < superWinObjs.Length; i++)
                        {
                            superWinObjs[i].SetActive(false);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < crazyWildObjs.Length; i++)
                        {
                            crazyWildObjs[i].SetActive(false);
                        }
                    }
                }
                else
                {
                    if (currentMode == 0)
                    {
                        for (int i = 0; i < superWinCNObjs.Length; i++)
                        {
                            superWinCNObjs[i].SetActive(false);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < crazyWildCNObjs.Length; i++)
                        {
                            crazyWildCNObjs[i].SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // Converts the mode number to a bundle index, so 3 becomes 0.
                int targetIndex = currentMode - 3;

                dbGameMode[targetIndex].targetDBObj.gameObject.SetActive(true);

                if (dBHelper == null)
                {
                    dBHelper = dbGameMode[targetIndex].targetDBObj.GetComponentInChildren<DragonBoneUACHelper>(true);
                }
                dBHelper.PlayAnimationLoop(dbGameMode[targetIndex].animationName);

                // The CN locale hides the bundle's objEN objects; any other locale hides its objCN
                // objects.
                if (LocalizationManager.Instance.CurrentLocale == LocaleType.CN)
                {
                    for (int i = 0; i < dbGameMode[targetIndex].objEN.Length; i++)
                    {
                        dbGameMode[targetIndex].objEN[i].SetActive(false);
                    }
                }
                else
                {
                    for (int i = 0; i < dbGameMode[targetIndex].objCN.Length; i++)
                    {
                        dbGameMode[targetIndex].objCN[i].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the original thumbnail under the active mode's container, keeping its world
        /// position. It then sets a uniform scale equal to its old x scale divided by the
        /// armature's x scale: 1.0 under an armature scaled 0.5 becomes 2.
        /// </summary>
        public override void ReassignThumbnailImage(Transform oriThumbnail)
        {
            float scale = 0f;
            RectTransform target = new RectTransform();
            if (currentGameMode <= 2)
            {
                target = rtDBThumbnail;
                scale = oriThumbnail.localScale.x / dbObject.GetComponent<RectTransform>().localScale.x;
            }
            else
            {
                target = dbGameMode[currentTargetIndex].targetThumbnail;
                scale = oriThumbnail.localScale.x / dbGameMode[currentTargetIndex].GetRectTransform().localScale.x;
            }

            oriThumbnail.SetParent(target, true);
            oriThumbnail.localScale = new Vector3(scale, scale, scale);

            oriThumbnail.UpdateFollowPosition(oriThumbnail);
        }

        /// <summary>
        /// For modes 3 and above, moves the mode's armature under the given transform and makes it
        /// the last sibling so it draws above the others. It then applies the scale factor in x and
        /// y to the armature's direct children; other modes use the base behaviour.
        /// </summary>
        public override void SetThumbnailParent(Transform _transform)
        {
            if (currentTargetIndex != -1)
            {
                dbGameMode[currentTargetIndex].GetRectTransform().SetParent(_transform, false);
                dbGameMode[currentTargetIndex].GetRectTransform().SetAsLastSibling();
                foreach (Transform item in dbGameMode[currentTargetIndex].GetRectTransform())
                {
                    item.localScale = new Vector3(GetScaleFactor(), GetScaleFactor(), 1f);
                }
            }
            else
            {
                base.SetThumbnailParent(_transform);
            }
        }

        /// <summary>
        /// Hides every timeline and returns each bundle armature to the handler's parent, which
        /// undoes SetThumbnailParent.
        /// </summary>
        public override void ResetAll()
        {
            base.ResetAll();
            for (int i = 0; i < cgGameModes.Length; i++)
            {
                cgGameModes[i].alpha = 0f;
            }

            for (int i = 0; i < dbGameMode.Length; i++)
            {
                dbGameMode[i].GetRectTransform().SetParent(GetParent().transform, false);
            }
        }
        #endregion

        #region Interface Protocol Method
        /// <summary>
        /// Does nothing on a locale change; the locale-specific objects are picked when the
        /// animation starts.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
        }

        /// <summary>
        /// Never claims a lobby service response.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            _resolveResult = false;
        }
        #endregion
        #region Class Method
        /// <summary>
        /// Shows a timeline by alpha only; callers pass mode - 1.
        /// </summary>
        private void ActiveModeTimeLine(int mode)
        {
            cgGameModes[mode].alpha = 1f;
        }

        private void DoConnectionTournamentGetCurrentSession()
        {
        }

        private void DoProcessData()
        {
        }

        public void DoProcessTurnoverData()
        {

        }

        private void UpdateProgressFill(int _current, int _goal)
        {
        }
        /// <summary>
        /// Countdown for modes 1 and 2. For example, 90061 seconds gives days "1" and " 01:01:01";
        /// more than 30 days still shows 30. The day count is parsed back from digits it has just
        /// formatted.
        /// </summary>
        IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                TimeSpan tSpan = TimeSpan.FromSeconds(remainingTime);
                string result = string.Empty;
                string days = string.Empty;
                result = string.Empty + string.Format(" {0}:{1}:{2}",
                    Mathf.Clamp(tSpan.Hours, 0, 24).ToString("00"),
                    Mathf.Clamp(tSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(tSpan.Seconds, 0, 60).ToString("00")
                    );
                days = string.Format("{0}",
                   Mathf.Clamp(tSpan.Days, 0, 30).ToString("0")
                   );

                for (int i = 0; i < txtHoursRemaining.Length; i++)
                {
                    if (txtHoursRemaining[i] != null)
                    {
                        txtHoursRemaining[i].text = result;
                    }
                    if (txtDayRemaining[i] != null)
                    {
                        txtDayRemaining[i].text = days;
                    }
                }
                if (int.Parse(days) > 0)
                {
                    for (int i = 0; i < txtDayRemaining.Length; i++)
                    {
                        if (txtDayRemaining[i] != null)
                        {
                            txtDayRemaining[i].text = days;
                        }
                    }
                }
                else
                {
                    // Under one day the day images and texts are hidden, and SetPadding switches
                    // the layouts to their alternate padding; it acts only on its first call.
                    for (int i = 0; i < imgDays.Length; i++)
                    {
                        if (imgDays[i] != null)
                        {
                            imgDays[i].SetActive(false);
                        }
                    }
                    for (int i = 0; i < txtDayRemaining.Length; i++)
                    {
                        if (txtDayRemaining[i] != null)
                        {
                            txtDayRemaining[i].gameObject.SetActive(false);
                        }
                    }
                    SetPadding();
                }

                // When time runs out, the global mode is set to -99, padding is applied if it was
                // not already, and the room cleans up its animated thumbnail before the coroutine
                // ends.
                if (remainingTime < 1)
                {
                    ValbeTiaGameManager.Instance.CurrentGameMode = -99;
                    SetPadding();
                    if (currentGameRoom != null)
                    {
                        currentGameRoom.CleanupGameModeAnimatedThumbnail();
                    }
                    yield break;
                }
                // The count drops by one after each waited second rather than being recomputed
                // from a clock.
                yield return waitOneSec;
                remainingTime--;
            }
        }

        /// <summary>
        /// Same countdown for modes 3 and above. It writes into the texts and images of
        /// dbGameMode[currentTargetIndex], which must be a valid index.
        /// </summary>
        IEnumerator RemainingTimeCountDown2Coroutine()
        {
            while (true)
            {
                TimeSpan tSpan = TimeSpan.FromSeconds(remainingTime);
                string result = string.Empty;
                string days = string.Empty;
                result = string.Empty + string.Format(" {0}:{1}:{2}",
                    Mathf.Clamp(tSpan.Hours, 0, 24).ToString("00"),
                    Mathf.Clamp(tSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(tSpan.Seconds, 0, 60).ToString("00")
                    );
                days = string.Format("{0}",
                   Mathf.Clamp(tSpan.Days, 0, 30).ToString("0")
                   );

                for (int i = 0; i < dbGameMode[currentTargetIndex].txtHrs.Length; i++)
                {
                    if (dbGameMode[currentTargetIndex].txtHrs[i] != null)
                    {
                        dbGameMode[currentTargetIndex].txtHrs[i].text = result;
                    }
                    if (dbGameMode[currentTargetIndex].txtDays[i] != null)
                    {
                        dbGameMode[currentTargetIndex].txtDays[i].text = result;
                    }
                }
                if (int.Parse(days) > 0)
                {
                    for (int i = 0; i < dbGameMode[currentTargetIndex].txtDays.Length; i++)
                    {
                        if (dbGameMode[currentTargetIndex].txtDays[i] != null)
                        {
                            dbGameMode[currentTargetIndex].txtDays[i].text = days;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < dbGameMode[currentTargetIndex].imgDays.Length; i++)
                    {
                        if (dbGameMode[currentTargetIndex].imgDays[i] != null)
                        {
                            dbGameMode[currentTargetIndex].imgDays[i].gameObject.SetActive(false);
                        }
                    }
                    for (int i = 0; i < dbGameMode[currentTargetIndex].txtDays.Length; i++)
                    {
                        if (dbGameMode[currentTargetIndex].txtDays[i] != null)
                        {
                            dbGameMode[currentTargetIndex].txtDays[i].gameObject.SetActive(false);
                        }
                    }
                    SetPadding();
                }

                if (remainingTime < 1)
                {
                    ValbeTiaGameManager.Instance.CurrentGameMode = -99;
                    SetPadding();
                    if (currentGameRoom != null)
                    {
                        currentGameRoom.CleanupGameModeAnimatedThumbnail();
                    }
                    yield break;
                }
                yield return waitOneSec;
                remainingTime--;
            }
        }

        /// <summary>
        /// Applies paddingPos[0] to every EN layout and paddingPos[1] to every CN layout, skipping
        /// null entries; the flag turns every later call into a no-op.
        /// </summary>
        private void SetPadding()
        {
            if (isSetPadding)
            {
                return;
            }
            isSetPadding = true;
            for (int i = 0; i < layoutEN.Length; i++)
            {
                if (layoutEN[i] != null)
                {
                    layoutEN[i].padding.left = paddingPos[0];
                }
            }
            for (int i = 0; i < layoutCN.Length; i++)
            {
                if (layoutCN[i] != null)
                {
                    layoutCN[i].padding.left = paddingPos[1];
                }
            }
        }

        /// <summary>
        /// Restores the defaults captured in Start, also only once per instance.
        /// </summary>
        private void ResetPadding()
        {
            if (isResetPadding)
            {
                return;
            }
            isResetPadding = true;
            for (int i = 0; i < layoutEN.Length; i++)
            {
                if (layoutEN[i] != null)
                {
                    layoutEN[i].padding.left = defaultPaddingPosEN;
                }
            }
            for (int i = 0; i < layoutCN.Length; i++)
            {
                if (layoutCN[i] != null)
                {
                    layoutCN[i].padding.left = defaultPaddingPosCN;
                }
            }
        }
        /// <summary>
        /// Adds the machine's UTC offset in whole seconds to a timestamp in seconds; for UTC+8 that
        /// is 28800.
        /// </summary>
        long ConvertToLocal(long serverTimeStamp)
        {
            TimeSpan timeDifference = DateTime.Now - DateTime.UtcNow;
            return serverTimeStamp + (long)timeDifference.TotalSeconds;
        }
        private void ActiveTicketTransition(float _delay, Action _onComplete = null)
        {
        }
        #endregion
    }
}
