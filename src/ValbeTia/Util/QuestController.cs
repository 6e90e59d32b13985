/*
 * Base for quest UIs that start and claim lobby bonuses. AssignBonusCode fixes which code this
 * controller accepts. StartQuest sends a start request, and the reply is parsed into reward data
 * and returned through the quest manager to OnQuestStartedCallback. CompleteQuest sends the claim,
 * and a successful reply removes the quest and passes an updated balance to OnQuestCompleted. Both
 * replies come back to OnDataReceived as this object is the resolver. Only status 200 counts as
 * success; any other status goes to OnError.
 */
namespace ValbeTia.Util
{
    using BestHTTP;
    using SimpleJSON;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using BriveMex;
    using BriveMex.Network;

    public abstract class QuestController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// Set only in StartQuest and CompleteQuest, so OnDataReceived and OnError depend on one of
        /// them having run first.
        /// </summary>
        private ValbeTiaGameManager gameHelper;
        /// <summary>
        /// Stored by StartQuest and removed by DoQuestCompleted, so completion removes whichever
        /// quest was started last.
        /// </summary>
        private MiniQuestData currentQuestData;
        [HeaderAttribute("First QuestData & QuestRewards data"), SerializeField]
        protected MiniQuestData mQuestData;
        [SerializeField]
        protected LobbyGiftController.MiniQuestRewardData mQuestRewardData;
        /// <summary>
        /// The reward amount from the last start reply; it is added to the balance on completion
        /// and used by the balance animation.
        /// </summary>
        private double currentPendingRewards;
        [HideInInspector]
        public LobbyGiftController questManager;
        private string bonusCode;

        protected QuestController()
        {
        }

        protected virtual void Awake()
        {
            // Clears both inspector-assigned values at runtime; an override that skips base.Awake
            // keeps them.
            this.mQuestData = null;
            this.mQuestRewardData = null;
        }

        public void AssignBonusCode(string bonusCode)
        {
            this.bonusCode = bonusCode;
        }

        public void CompleteQuest(LobbyGiftController.MiniQuestRewardData questData)
        {
            this.gameHelper = Singleton<ValbeTiaGameManager>.Instance;
            RequestBonusStartAndCompleteQuest dataRequest = new RequestBonusStartAndCompleteQuest
            {
                token = this.gameHelper.lobbyServiceToken,
                opId = this.gameHelper.loginData.operatorId,
                code = questData.bonusCode,
                tranId = questData.tranId
            };
            // The request's code and tranId come from the reward data passed in, not from
            // currentQuestData.
            Singleton<LobbyServiceManager>.Instance.DoConnection(BriveMex.Network.LobbyServiceAPI.bonusCompleteQuest, HTTPMethods.Post, this, true, dataRequest);
        }

        public void CurrentQuestCompleted()
        {
            Debug.Log("Current Quest Completed");
            this.questManager.OnQuestAvailable(this.questManager.questMgrGameList);
            this.questManager.OnCurrentQuestCompleted();
        }

        public virtual void DoQuestCompleted()
        {
            this.questManager.RemoveQuest(this.currentQuestData);
            this.mQuestData = null;
            // The new balance is the manager's current balance plus the pending reward, for
            // example 1000 + 25 = 1025. It is computed before the panel data is repopulated.
            double balance = this.questManager.currentPlayerBalance + this.currentPendingRewards;
            this.questManager.RepopulateItemPanelData();
            this.OnQuestCompleted(balance);
        }

        public string GetBonusCode()
        {
            return this.bonusCode;
        }

        public void OnDataReceived(BriveMex.Network.LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            string json = (string) _response;
            JSONNode root = JSON.Parse(json);
            JSONNode details = root["details"];
            // Success is decided by details.status alone, and description is used only on failure.
            int status = details["status"].AsInt;
            string description = (string) details["description"];
            if (status == 200)
            {
                switch (_serviceType)
                {
                    case BriveMex.Network.LobbyServiceAPI.bonusStartQuest:
                    {
                        // Each successful reply replaces the service token used by the next
                        // request.
                        this.gameHelper.lobbyServiceToken = (string) details["token"];
                        LobbyGiftController.MiniQuestRewardData data = this.ProcessQuestRewardsInfo(root["bonus"].ToString());
                        this.currentPendingRewards = data.rewardReceived;
                        // OnQuestStartedCallback runs only if the manager invokes the action it is
                        // given.
                        this.questManager.NotifyItemPanelQuestDataRetreived(new Action<LobbyGiftController.MiniQuestRewardData>(this.OnQuestStartedCallback), data);
                        break;
                    }
                    case BriveMex.Network.LobbyServiceAPI.bonusCompleteQuest:
                        this.gameHelper.lobbyServiceToken = (string) details["token"];
                        this.DoQuestCompleted();
                        break;
                }
                // A 200 reply for any other service type changes nothing but still reports
                // resolved.
                _resolveResult = true;
            }
            else
            {
                this.OnRequestFailed(status, description, _serviceType.ToString());
                _resolveResult = false;
            }
        }

        public virtual void OnError(int status, string description)
        {
            this.gameHelper.ReportError(status, description, string.Empty);
        }

        public abstract void OnQuestAvailable(List<MiniQuestData> miniQuestDataList);
        public abstract void OnQuestCompleted(double updatedPlayerBalance);
        public void OnQuestStartedCallback(LobbyGiftController.MiniQuestRewardData data)
        {
            // Shows the panel before the subclass handles the start data.
            this.Show(true);
            this.OnQuestStarted(data);
        }

        public abstract void OnQuestStarted(LobbyGiftController.MiniQuestRewardData questRewardData);
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.Log("some issue with the player daily quest");
            this.OnError(code, message);
        }

        private LobbyGiftController.MiniQuestRewardData ProcessQuestRewardsInfo(string json)
        {
            Debug.Log(json);
            LobbyGiftController.MiniQuestRewardData data = new LobbyGiftController.MiniQuestRewardData();
            JSONNode root = JSON.Parse(json);
            JSONNode metadata = root["metadata"];
            // The metadata array is read by position: 0 bonus code, 1 set key, 2 the awarded code,
            // 3 the transaction id as an int, 4 an object of amounts keyed by code.
            string questBonusCode = (string) metadata[0];
            string setCode = (string) metadata[1];
            string rewardKey = (string) metadata[2];
            int tranId = metadata[3].AsInt;
            JSONNode rewards = metadata[4];
            Debug.Log($"bonusCode & setCode {questBonusCode}, {setCode}");
            int rewardIndex = -1;
            // Both dictionary lookups throw KeyNotFoundException if the reply's bonus code or set
            // key is not in the table.
            string[] setCodes = LobbyGiftController.BonusCodeMapping.masterBonusCodeDictionary[questBonusCode][setCode].m_SetCode;
            double[] rewardsPool = new double[setCodes.Length];
            // rewardsPool keeps the table's code order. Example: with four codes where the awarded
            // key equals the third, rewardIndex is 2 and rewardsPool[2] is that amount. If no code
            // matches, rewardIndex stays -1.
            for (int i = 0; i < setCodes.Length; i++)
            {
                rewardsPool[i] = rewards[setCodes[i]].AsDouble;
                if (rewardKey == setCodes[i])
                {
                    rewardIndex = i;
                }
            }
            // Read straight from the reply by key, whether or not the key appears in the set list.
            data.rewardReceived = rewards[rewardKey].AsDouble;
            data.rewardsPool = rewardsPool;
            data.rewardIndex = rewardIndex;
            data.rarity = BriveMex.LobbyGiftController.BonusCodeMapping.masterBonusCodeDictionary[questBonusCode][setCode].m_Rarity;
            data.tranId = tranId.ToString();
            data.bonusCode = questBonusCode;
            Debug.Log("rewardReceived: " + data.rewardReceived + " rewardIndex: " + rewardIndex);
            return data;
        }

        protected void MakeOverlayPlayerBalanceVisible(int option)
        {
            // Any positive option shows the overlay; zero or a negative value hides it.
            this.questManager.MakeOverlayPlayerBalanceVisible(option > 0);
        }

        protected void RunUpdatePlayerBalanceAnimation(float seconds)
        {
            Debug.Log("run the tween animation");
            this.questManager.RunUpdateBalanceAnimation(this.currentPendingRewards, seconds);
        }

        protected void EndUpdatePlayerBalanceAnimation()
        {
            this.questManager.EndUpdateBalanceAnimation();
        }

        public void StartQuest(MiniQuestData miniQuestData)
        {
            this.gameHelper = Singleton<ValbeTiaGameManager>.Instance;
            // A quest whose code differs from the assigned bonus code is logged and dropped, and
            // no request is sent.
            if (miniQuestData.code != this.bonusCode)
            {
                Debug.LogError("On QuestController, received start quest request from data with incompitable bonus code");
            }
            else
            {
                this.currentQuestData = miniQuestData;
                RequestBonusStartAndCompleteQuest dataRequest = new RequestBonusStartAndCompleteQuest
                {
                    token = this.gameHelper.lobbyServiceToken,
                    opId = this.gameHelper.loginData.operatorId,
                    code = miniQuestData.code,
                    tranId = miniQuestData.tranId
                };
                Singleton<LobbyServiceManager>.Instance.DoConnection(BriveMex.Network.LobbyServiceAPI.bonusStartQuest, HTTPMethods.Post, this, true, dataRequest);
            }
        }

        public abstract void Show(bool display = true);
    }
}
