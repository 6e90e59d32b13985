// Missing own class (BriveMex): the streamed-content (thumbnails, prefabs, scene bundles) manager, written from its callers.
// This part holds what the start and its manager classes call: Initialize, the content table, asset requests and the
// queue clean-up. Scene bundle downloads and their listeners are in StreamedContentManager.Download.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriveMex.Network;

namespace BriveMex
{
    /// <summary>
    /// Keeps one content entry per asset id (AddEmptyRequestContent), and fetches an entry's asset of a
    /// given RequestType on request, one download at a time, handing the result to the caller's callback.
    /// </summary>
    public partial class StreamedContentManager : Singleton<StreamedContentManager>
    {
        /// <summary>
        /// A registered asset: what it is and which locale its texts and images follow.
        /// </summary>
        public class OperationAssetData
        {
            public IStreamableAsset assetData;
            public int localeId;
            public bool isLocaleDependent;
        }

        /// <summary>
        /// One asset request and, once finished, its result (a Texture2D for texture types, the
        /// bundle's prefab for prefab types, the downloaded bytes otherwise).
        /// </summary>
        public class RequestData
        {
            public string id;
            public RequestType requestType;
            public RequestAssetType requestAssetType;
            public OperationAssetData operationAssetData;
            public string url;
            public string version;
            public float delay;
            public bool isDone;
            public string error;
            public object result;
            public Action<string, RequestData> callback;
        }

        private string downloadUrl = string.Empty;
        private string roomUrl = string.Empty;
        private string giftUrl = string.Empty;
        private string loadingUrl = string.Empty;

        private Dictionary<string, OperationAssetData> contentDict = new Dictionary<string, OperationAssetData>();
        private Dictionary<string, RequestData> completedDict = new Dictionary<string, RequestData>();
        private List<RequestData> downloadQueue = new List<RequestData>();
        private bool isDownloading;

        /// <summary>
        /// Takes the download addresses from the version reply and starts from an empty content table.
        /// Called once per version reply, so a new start drops what an older one had fetched.
        /// </summary>
        public void Initialize()
        {
            LobbyServiceManager.ServiceData serviceData = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData;
            downloadUrl = serviceData.downloadUrl ?? string.Empty;
            roomUrl = serviceData.roomUrl ?? string.Empty;
            giftUrl = serviceData.giftUrl ?? string.Empty;
            loadingUrl = serviceData.loadingUrl ?? string.Empty;

            StopAllCoroutines();
            isDownloading = false;
            downloadQueue.Clear();
            completedDict.Clear();
            contentDict.Clear();
        }

        public void AddEmptyRequestContent(IStreamableAsset _asset, int _localeId = 0, bool _isLocaleDependent = false)
        {
            if (_asset == null || string.IsNullOrEmpty(_asset.GetId()))
            {
                return;
            }

            OperationAssetData data;
            if (!contentDict.TryGetValue(_asset.GetId(), out data))
            {
                data = new OperationAssetData();
                contentDict.Add(_asset.GetId(), data);
            }
            data.assetData = _asset;
            data.localeId = _localeId;
            data.isLocaleDependent = _isLocaleDependent;
        }

        /// <summary>
        /// Queues a fetch of the asset's _type content; the callback gets the id and the finished
        /// request. An asset fetched before is handed back from memory.
        /// </summary>
        public void CreateAssetContentRequest(string _id, RequestType _type, Action<string, RequestData> _callback, float _delay = 0f, bool _isForceReload = false, bool _isPriority = false, bool _isLocaleDependent = false, bool _isSilent = false)
        {
            OperationAssetData content;
            if (string.IsNullOrEmpty(_id) || !contentDict.TryGetValue(_id, out content))
            {
                Debug.LogWarning("StreamedContentManager: no content registered for " + _id);
                return;
            }

            string key = GetKey(_id, _type);
            RequestData done;
            if (!_isForceReload && completedDict.TryGetValue(key, out done) && string.IsNullOrEmpty(done.error))
            {
                if (_callback != null) _callback(_id, done);
                return;
            }

            RequestDetails details = content.assetData.GetRequestAssetDetails(_type);
            RequestData request = new RequestData();
            request.id = _id;
            request.requestType = _type;
            request.requestAssetType = GetAssetType(_type);
            request.operationAssetData = content;
            request.version = details.version;
            request.url = GetDownloadUrl(_id, _type, details, content.localeId);
            request.delay = _delay;
            request.callback = _callback;

            if (_isPriority) downloadQueue.Insert(0, request);
            else downloadQueue.Add(request);

            if (!isDownloading)
            {
                StartCoroutine(ProcessQueue());
            }
        }

        public void ClearContentData(string _id, RequestType _type)
        {
            completedDict.Remove(GetKey(_id, _type));
        }

        public void RemoveAllDownloadFromQueue(RequestAssetType _assetType)
        {
            downloadQueue.RemoveAll(x => x.requestAssetType == _assetType);
        }

        public static Texture2D HandleRequestTextureData(RequestData _data)
        {
            return _data == null ? null : _data.result as Texture2D;
        }

        public static GameObject HandleRequestPrefabData(RequestData _data)
        {
            return _data == null ? null : _data.result as GameObject;
        }

        private IEnumerator ProcessQueue()
        {
            isDownloading = true;
            while (downloadQueue.Count > 0)
            {
                RequestData request = downloadQueue[0];
                downloadQueue.RemoveAt(0);

                if (request.delay > 0f)
                {
                    yield return new WaitForSeconds(request.delay);
                }

                if (string.IsNullOrEmpty(request.url))
                {
                    request.error = "no url";
                }
                else
                {
                    WWW www = new WWW(request.url);
                    yield return www;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        request.error = www.error;
                    }
                    else if (request.requestAssetType == RequestAssetType.texture)
                    {
                        request.result = www.texture;
                    }
                    else if (request.requestAssetType == RequestAssetType.prefab)
                    {
                        request.result = LoadBundlePrefab(www.bytes, request.id);
                        if (request.result == null) request.error = "no prefab in " + request.url;
                    }
                    else
                    {
                        request.result = www.bytes;
                    }
                }

                request.isDone = true;
                if (string.IsNullOrEmpty(request.error))
                {
                    completedDict[GetKey(request.id, request.requestType)] = request;
                }
                else
                {
                    Debug.LogWarning("StreamedContentManager: " + request.id + " " + request.requestType + " failed: " + request.error);
                }

                if (request.callback != null)
                {
                    request.callback(request.id, request);
                }
            }
            isDownloading = false;
        }

        /// <summary>
        /// A prefab bundle holds the prefab: the first asset it names (else one named after the id).
        /// </summary>
        private static GameObject LoadBundlePrefab(byte[] _bytes, string _id)
        {
            AssetBundle bundle = AssetBundle.LoadFromMemory(_bytes);
            if (bundle == null)
            {
                return null;
            }
            string[] names = bundle.GetAllAssetNames();
            GameObject prefab = bundle.LoadAsset<GameObject>(names.Length > 0 ? names[0] : _id);
            bundle.Unload(false);
            return prefab;
        }

        /// <summary>
        /// An asset that names its own url keeps it; otherwise the url is built under the download
        /// server, in the folder of its kind, e.g. {downloadUrl}{roomUrl}/android_{id}.unity3d or
        /// {downloadUrl}/thumbnails/{id}_L.png.
        /// </summary>
        private string GetDownloadUrl(string _id, RequestType _type, RequestDetails _details, int _localeId)
        {
            if (_details.downloadUrls != null && _details.downloadUrls.Length > 0 && !string.IsNullOrEmpty(_details.downloadUrls[0]))
            {
                string url = _details.downloadUrls[0];
                return url.StartsWith("http", StringComparison.Ordinal) || url.StartsWith("file", StringComparison.Ordinal) ? url : downloadUrl + url;
            }

            string bundleName = "/" + Configuration.Platform_Prefix + "_" + _id + ".unity3d";
            switch (_type)
            {
                case RequestType.scene:
                    return downloadUrl + roomUrl + bundleName;
                case RequestType.giftGamePrefab:
                    return downloadUrl + giftUrl + bundleName;
                case RequestType.loadingAssetPrefab:
                    return downloadUrl + loadingUrl + bundleName;
                case RequestType.thumbnailAnimatedPrefab:
                    // The animated tile beside the thumbnails, named as GameData.AnimatedThumbnail.DownloadFileName: at_{id}.unity3d.
                    return downloadUrl + "/thumbnails/at_" + _id + ".unity3d";
                case RequestType.thumbnailTextureLarge:
                case RequestType.thumbnailTextureSmall:
                    // The download server's thumbnails folder, as GrabThumbnailService names the files: {id}[_CN][_L].png.
                    return downloadUrl + "/thumbnails/" + GrabThumbnailService.GetThumbnailFileName(_id, _type == RequestType.thumbnailTextureLarge, _localeId);
                default:
                    return string.Empty;
            }
        }

        private static RequestAssetType GetAssetType(RequestType _type)
        {
            switch (_type)
            {
                case RequestType.thumbnailTextureLarge:
                case RequestType.thumbnailTextureSmall:
                case RequestType.profileAvatar:
                case RequestType.specialEventImage:
                    return RequestAssetType.texture;
                case RequestType.scene:
                    return RequestAssetType.scene;
                default:
                    return RequestAssetType.prefab;
            }
        }

        private static string GetKey(string _id, RequestType _type)
        {
            return _id + "|" + (int)_type;
        }
    }
}
