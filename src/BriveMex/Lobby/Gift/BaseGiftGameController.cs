/*
 * Runs the network side of a gift mini-game for the concrete gift controllers. DoRequestStartGift
 * stores the lobby controller, gift and callback and posts a start request, and
 * LobbyServiceManager hands the reply back through OnDataReceived. A successful start reply
 * refreshes the session token, parses the bonus into a GiftRewardData and keeps its amount as the
 * pending reward. It then notifies the lobby controller and the caller, and calls Show(true)
 * followed by OnQuestStarted. DoRequestCompleteGift posts the completion request; its reply
 * removes the gift from the lobby list and passes the balance plus the pending reward to the
 * subclass. A non-200 status is reported as an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BriveMex.Network;
using SimpleJSON;
using System;

namespace BriveMex.Lobby.Gift
{
    //for future use (extends this base)
    public abstract class BaseGiftGameController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        #region Protected
        protected LobbyGiftController mGiftController;
        protected GiftData currentGiftData;
        protected GiftRewardData currentGiftRewardData;
        protected Transform transitionStartRef;
        #endregion

        #region Private
        /// <summary>
        /// Amount from the last start reply. It is added to the lobby balance on completion and
        /// used as the count-up target in RunUpdatePlayerBalanceAnimation.
        /// </summary>
        private double currentPendingRewards;
        private string bonusCode;
        private System.Action OnReceivedStartGiftGame;
        #endregion

        #region Unity API
        protected virtual void Awake() { }
        protected virtual void Start() { }
        #endregion
        #region Public
        /// <summary>
        /// Must run before DoRequestCompleteGift, because it sets mGiftController and
        /// currentGiftData, which the reply handlers and the completion path read.
        /// </summary>
        public void DoRequestStartGift(LobbyGiftController _giftController, Transform _giftTransitionStart, GiftData giftData, System.Action _onReceived)
        {
            mGiftController = _giftController;
            currentGiftData = giftData;
            transitionStartRef = _giftTransitionStart;
            OnReceivedStartGiftGame = _onReceived;
            RequestBonusStartAndCompleteQuest reqData = new RequestBonusStartAndCompleteQuest();
            reqData.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
            reqData.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
            reqData.code = currentGiftData.code;
            reqData.tranId = currentGiftData.tranId;

            // Sent with the gift's own code and transaction id; the reply arrives later in
            // OnDataReceived with bonusStartQuest as the service type.
            Singleton<LobbyServiceManager>.Instance.DoConnection(LobbyServiceAPI.bonusStartQuest, BestHTTP.HTTPMethods.Post, this, true, reqData);
        }

        public void DoRequestCompleteGift(GiftRewardData rewardData)
        {
            RequestBonusStartAndCompleteQuest reqData = new RequestBonusStartAndCompleteQuest();
            reqData.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
            reqData.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
            // Completion sends the master bonus code and transaction id taken from the parsed
            // start reply, not from the gift data.
            reqData.code = rewardData.bonusCode;
            reqData.tranId = rewardData.tranId;
            Singleton<LobbyServiceManager>.Instance.DoConnection(LobbyServiceAPI.bonusCompleteQuest, BestHTTP.HTTPMethods.Post, this, true, reqData);
        }
        #endregion
        #region Implementations - LobbyServiceManager.IServiceDataResolver
        /// <summary>
        /// Only details.status 200 counts as success. For example, status 500 goes to
        /// OnRequestFailed and sets _resolveResult to false. Any success sets it to true, even for
        /// a service type the switch does not handle.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            JSONNode _jsonNode = JSON.Parse((string)_response);
            JSONNode detailsJson = _jsonNode["details"];
            int status = detailsJson["status"].AsInt;
            string description = detailsJson["description"];

            if (status == 200)
            {
                switch (_serviceType)
                {
                    case LobbyServiceAPI.bonusStartQuest:
                        {
                            // Each successful reply carries a new token that replaces the stored
                            // one, so the next request is sent with it.
                            Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken = (string)detailsJson["token"];
                            GiftRewardData rewardData = ProcessQuestRewardsInfo(_jsonNode["bonus"].ToString());
                            currentPendingRewards = rewardData.rewardReceived;
                            mGiftController.OnGiftGameStarted(rewardData);
                            // Order matters here: the lobby controller and the caller are told
                            // first, then StartQuest shows the panel before the subclass fills it
                            // in.
                            if (OnReceivedStartGiftGame != null) OnReceivedStartGiftGame();
                            StartQuest(rewardData);
                            break;
                        }
                    case LobbyServiceAPI.bonusCompleteQuest:
                        {
                            Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken = (string)detailsJson["token"];
                            OnQuestCompleted();
                            break;
                        }
                    default:
                        break;
                }
                _resolveResult = true;
            }
            else
            {
                OnRequestFailed(status, description, _serviceType.ToString());
                _resolveResult = false;
            }
        }
        #endregion
        #region Implementation - GiftManager.GiftCallback
        /// <summary>
        /// This overload takes no arguments and runs on a completion reply. It calls the abstract
        /// overload with the new balance; for example, a balance of 1000 and a pending reward of
        /// 250 passes 1250.
        /// </summary>
        private void OnQuestCompleted()
        {
            //remove this quest from view
            mGiftController.RemoveQuest(currentGiftData);
            mGiftController.RepopulateItemPanelData();
            double playerBalance = mGiftController.currentPlayerBalance + currentPendingRewards;
            OnQuestCompleted(playerBalance);
        }
        #endregion
        #region Protected
        protected void MakeOverlayPlayerBalanceVisible(int option)
        {
            mGiftController.MakeOverlayPlayerBalanceVisible(option > 0);
        }

        protected void RunUpdatePlayerBalanceAnimation(float seconds)
        {
            mGiftController.OnUpdateBalanceAnimationStart(currentPendingRewards, seconds);
        }

        protected void EndUpdatePlayerBalanceAnimation()
        {
            mGiftController.OnUpdateBalanceAnimationEnd();
        }
        /// <summary>
        /// Refreshes the lobby's quest availability from its own gift list, then signals that the
        /// gift game has ended.
        /// </summary>
        protected void OnCurrentQuestCompleted()
        {
            mGiftController.OnQuestAvailable(mGiftController.giftGameDataList);
            mGiftController.OnGiftGameCompleted();
        }
        #endregion

        #region Private
        /// <summary>
        /// Reads the metadata array by position: 0 is the master code, 1 the sub code, 2 the chosen
        /// reward code, 3 the transaction id, and 4 an object of amounts keyed by code. The mapping
        /// for the master and sub code lists the set codes in display order. Each amount is copied
        /// into rewardsPool in that order, and the position of the chosen code becomes rewardIndex.
        /// For example, set codes [A, B, C] with chosen code B give rewardIndex 1 and rewardsPool
        /// [amount A, amount B, amount C]. A chosen code outside the set leaves rewardIndex at -1.
        /// </summary>
        private GiftRewardData ProcessQuestRewardsInfo(string json)
        {
            //create data object
            GiftRewardData data = new GiftRewardData();

            //parsing
            JSONNode n = JSON.Parse(json);
            JSONNode metadataJson = n["metadata"];

            string masterCode = (metadataJson[0]);
            string subCode = (metadataJson[1]);
            string code = metadataJson[2];
            int tranId = metadataJson[3].AsInt;

            JSONNode bonusJson = metadataJson[4];

            //collaterate incoming data to generate indexing
            int index = -1;
            // The master and sub code pair must exist in the mapping dictionary, or the lookup
            // throws. Rarity comes from a second mapping keyed the same way.
            string[] masterMappingSetCode = BriveMex.LobbyGiftController.BonusCodeMapping.masterBonusCodeDictionary[masterCode][subCode].m_SetCode;

            double[] set = new double[masterMappingSetCode.Length];
            for (int i = 0; i < masterMappingSetCode.Length; i++)
            {
                set[i] = bonusJson[masterMappingSetCode[i]].AsDouble;
                if (code == masterMappingSetCode[i]) index = i;
            }

            //by right the mapping should match the amount dropped from server, apply code as permanent indexing
            //put the value to the respected set of rewards data
            data.rewardReceived = bonusJson[code].AsDouble;
            data.rewardsPool = set;
            data.rewardIndex = index;
            data.rarity = GiftCodeMapping.masterBonusCodeDictionary[masterCode][subCode].m_Rarity;
            data.tranId = tranId.ToString();
            // The master code is kept as bonusCode because DoRequestCompleteGift sends it as the
            // completion code.
            data.bonusCode = masterCode;
            return data;
        }

        private void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.Log("some issue with the player daily quest");
            OnError(code, message);
        }

        private void StartQuest(GiftRewardData _data)
        {
            Show(true);
            OnQuestStarted(_data);
        }

        private void OnError(int _status, string _description)
        {
            Singleton<ValbeTiaGameManager>.Instance.ReportError(_status, _description, string.Empty);
        }
        #endregion

        #region Protected - Abstract
        /// <summary>
        /// Subclass hooks. Show(true) is called right before OnQuestStarted on every successful
        /// start reply.
        /// </summary>
        protected abstract void Show(bool display = true);
        protected abstract void OnQuestStarted(GiftRewardData rewardData);
        protected abstract void OnQuestAvailable(List<GiftData> giftDataList);
        protected abstract void OnQuestCompleted(double updatedPlayerBalance);
        #endregion
    }
}
