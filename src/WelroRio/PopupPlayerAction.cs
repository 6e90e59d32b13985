/*
 * Displays one player's action as a popup showing an avatar, a shortened name, an icon chosen by
 * action type and a DragonBones pop-out animation. AssignActionInfo maps the first matching flag
 * to an index into actionTypes. UpdateActionImage then makes the popup visible, fills in the
 * player fields, requests the avatar and plays the animation once. When the armature reports that
 * the dbAnimation animation has completed, the handler hides the popup again through the
 * CanvasGroup. Start has to run before AssignActionInfo, because it caches the CanvasGroup and the
 * default avatar texture and registers the completion listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace WelroRio
{
    public class PopupPlayerAction : MonoBehaviour
    {
        [HeaderAttribute("Action info")]
        [SerializeField] private RawImage imgPlayerAvatar;
        [SerializeField] private Text txtPlayerName;
        [SerializeField] private Image imgActionType;

        [SerializeField] private UnityArmatureComponent dbAction;
        /// <summary>
        /// Icons indexed by action: 0 BigWin, 1 MegaWin, 2 SuperWin, 3 UltraWin, 4 FreeSpin, 5
        /// Bonus, so the array needs at least six entries.
        /// </summary>
        [SerializeField] private Sprite[] actionTypes;

        /// <summary>
        /// Name of the animation played on show; completion events for any other animation name do
        /// not hide the popup.
        /// </summary>
        [SerializeField] private string dbAnimation = "player_pop_out";
        [SerializeField] private float nextActionSecs = 0.5f;
        /// <summary>
        /// Cached in Start from this GameObject; Show and Hide act on it, so the object needs a
        /// CanvasGroup component.
        /// </summary>
        private CanvasGroup cgObject;

        /// <summary>
        /// Avatar texture assigned in the editor, restored whenever a player has no avatar URL.
        /// </summary>
        private Texture defaultAvatarTex;
        private Coroutine coCallAction;
        private LeaderboardData _leaderboardData;
        private TournamentRoomData _tournamentData;

        /// <summary>
        /// Looked up on the first play, searching inactive children as well, and reused afterwards.
        /// </summary>
        private DragonBoneUACHelper dBHelper;

        private void Start()
        {
            if (imgPlayerAvatar != null)
            {
                // Captured before any player data can overwrite the texture.
                defaultAvatarTex = imgPlayerAvatar.texture;
            }

            cgObject = GetComponent<CanvasGroup>();
            // The popup starts hidden until the first action is assigned.
            HideAction();
            dbAction.AddDBEventListener(EventObject.COMPLETE, AnimationHandler);
        }

        private void OnDestroy()
        {
            // Mirrors the registration in Start, so the armature stops calling back into this
            // component once it is destroyed.
            dbAction.RemoveDBEventListener(EventObject.COMPLETE, AnimationHandler);
        }

        /// <summary>
        /// Checks flags in a fixed priority, so a player with both BigWin and Bonus gets the BigWin
        /// icon; if none of the six flags is set, nothing is shown or changed.
        /// </summary>
        public void AssignActionInfo(PlayerData _data)
        {
            var mAction = _data.PlayerActionType;
                        
            if (HasFlag(mAction, TournamentPlayerActionType.BigWin))
            {
                UpdateActionImage(_data, 0);
            }
            else if (HasFlag(mAction, TournamentPlayerActionType.MegaWin))
            {
                UpdateActionImage(_data, 1);
            }
            else if (HasFlag(mAction, TournamentPlayerActionType.SuperWin))
            {
                UpdateActionImage(_data, 2);
            }
            else if (HasFlag(mAction, TournamentPlayerActionType.UltraWin))
            {
                UpdateActionImage(_data, 3);
            }
            else if (HasFlag(mAction, TournamentPlayerActionType.FreeSpin))
            {
                UpdateActionImage(_data, 4);
            }
            else if (HasFlag(mAction, TournamentPlayerActionType.Bonus))
            {
                UpdateActionImage(_data, 5);
            }
        }

        public void HideAction()
        {
            Hide();
        }

        #region PRIVATE_FUNC_BLOCK
        /// <summary>
        /// Only the COMPLETE event is handled; matching the animation name keeps other animations
        /// on the same armature from hiding the popup.
        /// </summary>
        private void AnimationHandler(string eventName, EventObject _onTriggerEvent)
        {
            EventObject eventData = _onTriggerEvent;
            switch (eventName)
            {
                case EventObject.COMPLETE:
                    {
                        if (eventData.animationState.name == dbAnimation)
                        {
                            HideAction();
                        }
                    }
                    break;
            }
        }

        private void PlayAnimation()
        {
            if (dBHelper == null)
            {
                dBHelper = dbAction.GetComponentInChildren<DragonBoneUACHelper>(true);
            }

            // Played once, so a COMPLETE event follows and AnimationHandler hides the popup again.
            dBHelper.PlayAnimationOnce(dbAnimation);
        }

        public void Show()
        {
            // Show restores only the alpha; interactable and blocksRaycasts stay false after Hide,
            // so the popup remains display-only.
            cgObject.alpha = 1;
        }

        public void Hide()
        {
            cgObject.alpha = 0;
            cgObject.interactable = false;
            cgObject.blocksRaycasts = false;
        }

        private void UpdateActionImage(PlayerData _data, int index = 0)
        {
            Show();

            UpdatePlayerAvatar(_data.AvatarUrl);
            UpdatePlayerName(_data.DisplayName);
            // overrideSprite is drawn in place of the Image's base sprite, which itself is left
            // unchanged.
            imgActionType.overrideSprite = actionTypes[index];
            PlayAnimation();
        }

        private void UpdatePlayerName(string _name)
        {
            if (txtPlayerName != null)
            {
                txtPlayerName.text = TournamentHelpers.GetSimplifiedString(_name, 8);
            }
        }

        private void UpdatePlayerAvatar(string _url)
        {
            if (imgPlayerAvatar != null)
            {
                if (!string.IsNullOrEmpty(_url))
                {
                    // The relative URL serves both as the request id and as the path appended to
                    // the avatar base URL.
                    UpdateProfilePictureFromServer(_url, _url);
                }
                else
                {
                    // A null or empty URL falls back to the cached default texture.
                    imgPlayerAvatar.texture = defaultAvatarTex;
                }
            }
        }

        private void UpdateProfilePictureFromServer(string _id, string _url)
        {
            var mPlayerAvatarData = new BriveMex.PlayerData();
            mPlayerAvatarData.playerId = _id;
            // The full URL is the login data's avatarBaseUrl followed by the relative path, so
            // resolvedLoginData must already be set by the login reply.
            mPlayerAvatarData.profileImgUrl = TournamentGameManager.Instance.resolvedLoginData.avatarBaseUrl + _url;
            // An empty entry is registered first and the request is then created for the same
            // playerId; the texture is delivered to OnAvatarTextureReceived.
            TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(mPlayerAvatarData);
            TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(mPlayerAvatarData.playerId, BriveMex.RequestType.profileAvatar, OnAvatarTextureReceived);            //dynamic create
        }

        private void OnAvatarTextureReceived(string _gameId, BriveMex.StreamedContentManager.RequestData _data)
        {
            Texture2D mAvatarTexture = BriveMex.StreamedContentManager.HandleRequestTextureData(_data);
            imgPlayerAvatar.texture = mAvatarTexture;
        }

        IEnumerator PlayNextAction(System.Action nexAction)
        {
            yield return new WaitForSeconds(nextActionSecs);
            nexAction();
        }

        private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
        {
            return (_playerAction & _targetAction) == _targetAction;
        }

        #endregion
    }

}
