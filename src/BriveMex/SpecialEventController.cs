/*
 * Fetches the special-event list from the lobby service and turns each event into a node in the
 * lobby. Each event with an asset path is registered with the streamed content manager, which
 * downloads an image or an asset bundle and then calls back here. Every callback first checks that
 * the lobby scene is still active, then builds a node. Background events are placed in the theme
 * decoration holder, and the others go into the event list. A per-event read flag is kept in
 * PlayerPrefs under "SpecialEvent/" plus the event id; a node shows as unread until the player
 * triggers it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using BriveMex.Network;

namespace BriveMex
{
    public class SpecialEventController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        [SerializeField] GameObject themeDecorationHolder;
        [SerializeField] GameObject thumbnailButtonContainer;
        [SerializeField] SpecialEventNode eventNodePrefab;
        [SerializeField] SpecialEventListController eventListController;

        List<SpecialEventData> specialEventDataList;
        List<SpecialEventNode> specialEventNodeList = new List<SpecialEventNode>();

        /// <summary>
        /// Start date of the last list node built. Nodes are built in callback order, so each new
        /// node is compared with whichever list node was built just before it. The initial -1 keeps
        /// the first node from being flagged as earlier.
        /// </summary>
        int previousNodeStartDate = -1;

        private void Start()
        {
            // The response comes back through OnDataReceived on this object.
            LobbyServiceManager.Instance.DoConnection(LobbyServiceAPI.specialEvent, BestHTTP.HTTPMethods.Get, this);            
        }

        #region LobbyServiceManager.IServiceDataResolver 
        /// <summary>
        /// Only special-event responses are handled. The response is parsed into event data and
        /// processed at once.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            if (_serviceType == LobbyServiceAPI.specialEvent)
            {
                ProcessSpecialEventData(SpecialEventData.CreateSpecialEventData((string)_response));
                _resolveResult = true;
            }
            else
                _resolveResult = false;
        }
        #endregion

        /// <summary>
        /// The list is kept in a field. Each event with a non-empty asset path is registered as
        /// empty request content, and a download is then requested with the callback that matches
        /// its asset type. An event whose type is neither image nor asset bundle is registered but
        /// gets no request, so no node is ever built for it.
        /// </summary>
        private void ProcessSpecialEventData(List<SpecialEventData> eventDatas)
        {
            specialEventDataList = eventDatas;

            for (int i = 0; i < specialEventDataList.Count; i++)
            {
                SpecialEventData data = specialEventDataList[i];

                string getAssetUrl = LobbyServiceManager.Instance.serviceData.downloadUrl 
                    + data.assetPath;

                // Events with no asset path are logged and skipped before registration, so no node
                // is built for them.
                if (data.assetPath == string.Empty)
                {
                    Debug.LogError("empty asset url detected!");
                    continue;
                }

                ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(data);

                if (data.assetType == AssetType.Image)
                {
                    ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(data.id, RequestType.specialEventImage, HandleImageNodeGeneration);
                }
                else if (data.assetType == AssetType.AssetBundle)
                {
                    ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(data.id, RequestType.specialEventPrefab, HandleAssetBundleNodeGeneration);
                }
            }
        }

        /// <summary>
        /// Builds a node from the downloaded bundle's prefab.
        /// </summary>
        private void HandleAssetBundleNodeGeneration(string _id, StreamedContentManager.RequestData _data)
        {
            // always check current scene, we don't want code from previous scene to be called 
            if (this == null || SceneManager.GetActiveScene() != SceneManager.GetSceneByBuildIndex(ValbeTiaGameManager.Instance.GetLobbySceneID()))
                return;

            GameObject result = StreamedContentManager.HandleRequestPrefabData(_data);
            // A failed load falls back to the shared node prefab and passes false to GenerateNode.
            SpecialEventNode prefab = result != null ? result.GetComponent<SpecialEventNode>() : eventNodePrefab;

            GenerateNode((_data.operationAssetData.assetData as SpecialEventData), prefab, result != null);
        }

        /// <summary>
        /// The node is always built from the shared prefab. When the texture failed to load, the
        /// node is still created with isDownloaded false, and SetImage receives the null texture.
        /// </summary>
        private void HandleImageNodeGeneration(string _id, StreamedContentManager.RequestData _data)
        {
            // always check current scene, we don't want code from previous scene to be called 
            if (this == null || SceneManager.GetActiveScene() != SceneManager.GetSceneByBuildIndex(ValbeTiaGameManager.Instance.GetLobbySceneID()))
                return;

            Texture2D texture = StreamedContentManager.HandleRequestTextureData(_data);
            SpecialEventNode node = GenerateNode(_data.operationAssetData.assetData as SpecialEventData, eventNodePrefab, texture != null);
            node.SetImage(texture);
        }

        /// <summary>
        /// Background events are parented under the theme holder with zero position and unit scale,
        /// and they never touch the stored read state. List events go to the list controller with a
        /// flag that is true when their start date is earlier than the previous list node's. For
        /// example, a previous date of 20 followed by 15 passes true. Each node is set up as unread
        /// unless its stored flag is 1, and it calls OnNodeTriggered when activated.
        /// </summary>
        private SpecialEventNode GenerateNode(SpecialEventData eventData, SpecialEventNode nodePrefab, bool isDownloaded)
        {
            SpecialEventNode node = Instantiate(nodePrefab).GetComponent<SpecialEventNode>();
            specialEventNodeList.Add(node);

            if (eventData.executeType == ExecuteType.LoadEventBg)
            {
                node.transform.SetParent(themeDecorationHolder.transform);
                node.transform.localPosition = Vector3.zero;
                node.transform.localScale = Vector3.one;

                node.Setup(eventData, !CheckNodeIsReaded(eventData.id), OnNodeTriggered);
            }
            else
            {
                node.Setup(eventData, !CheckNodeIsReaded(eventData.id), OnNodeTriggered);
                eventListController.InsertEvent(node, (eventData.startDate < previousNodeStartDate));

                previousNodeStartDate = eventData.startDate;

                // The HasKey check keeps an existing read flag of 1 from being overwritten, and it
                // skips events whose download failed.
                if (isDownloaded && !PlayerPrefs.HasKey("SpecialEvent/" + eventData.id))
                {
                    // A downloaded list node with no stored read state is recorded as unread.
                    SetNodeReaded(eventData.id, false);
                }
            }

            return node;
        }

        /// <summary>
        /// A game-room event opens the game whose id is executeParam as an HTML5 game in the app,
        /// through the lobby controller found in the scene. A website event opens executeParam as a
        /// URL. Any event type is then stored as read.
        /// </summary>
        private void OnNodeTriggered(SpecialEventData eventData)
        {
            if (eventData.executeType == ExecuteType.LoadGameRoom)
            {
                // trigger the load game room function
                GameData game = new GameData();
                game.gameId = eventData.executeParam;
                game.type = GameData.Type.HTML5;
                game.webContentHandle = GameData.WebContentHandling.OpenInApp;

                FindObjectOfType<AppLobbyController>().TriggerDoGameLogin(game);
            }
            else if(eventData.executeType == ExecuteType.LoadWebsite)
            {
                Application.OpenURL(eventData.executeParam);
            }

            // finally mark the event as readed
            SetNodeReaded(eventData.id, true);
        }

        /// <summary>
        /// A missing key gives the default 0, so an event never seen before counts as unread. The
        /// "SpecialEvent/" prefix must stay the same here, in SetNodeReaded and in the HasKey
        /// check.
        /// </summary>
        private bool CheckNodeIsReaded(string nodeKey)
        {
            int readed = PlayerPrefs.GetInt("SpecialEvent/" + nodeKey, 0);
            return readed == 0 ? false : true;
        }

        private void SetNodeReaded(string nodeKey, bool readed)
        {
            PlayerPrefs.SetInt("SpecialEvent/" + nodeKey, readed ? 1 : 0);
        }
    }
}
