// Missing own class (BriveMex), second part: scene bundle downloads and loads, their queue, progress and listeners,
// written from the lobby, gift and tournament callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace BriveMex
{
    public partial class StreamedContentManager
    {
        /// <summary>
        /// One queued download of all the bundle files of an asset, e.g. {downloadUrl}{roomUrl}/android_{scene}.unity3d.
        /// </summary>
        private class BundleDownload
        {
            public string id;
            public RequestType requestType;
            public string[] urls;
            /// <summary>
            /// Parsed from the version text of the asset's request details, and 0 when that text is
            /// not a number (for example "12" gives 12 and "abc" gives 0). It is passed as the
            /// cache version, so a different number means a different cached copy.
            /// </summary>
            public int version;
            /// <summary>
            /// Holds both the index of the next URL to fetch and the number of files finished so
            /// far. GetDownloadedBundleCount reports it.
            /// </summary>
            public int doneCount;
            /// <summary>
            /// The request in flight. GetDownloadProgress reads its progress and
            /// RemoveDownloadFromQueue aborts it.
            /// </summary>
            public UnityWebRequest request;
        }

        /// <summary>
        /// A first-in, first-out queue worked through by ProcessBundleQueue. Each entry is taken
        /// out before its download starts, so the entry in progress lives in currentBundle and not
        /// here.
        /// </summary>
        private List<BundleDownload> bundleQueue = new List<BundleDownload>();
        /// <summary>
        /// Null while no queued download is running. CreateDownloadSceneRequest checks this to
        /// decide whether a new ProcessBundleQueue coroutine must be started.
        /// </summary>
        private BundleDownload currentBundle;
        /// <summary>
        /// These bundles stay loaded so their scenes can be loaded by name. They are unloaded only
        /// when the next LoadSceneBundles begins.
        /// </summary>
        private List<AssetBundle> loadedSceneBundles = new List<AssetBundle>();
        /// <summary>
        /// Each asset type maps to one multicast delegate, built up by AddListener and reduced by
        /// RemoveListener.
        /// </summary>
        private Dictionary<RequestAssetType, Action> downloadStartListeners = new Dictionary<RequestAssetType, Action>();
        private Dictionary<RequestAssetType, Action> downloadCompleteListeners = new Dictionary<RequestAssetType, Action>();
        private Dictionary<RequestAssetType, Action> downloadAbortListeners = new Dictionary<RequestAssetType, Action>();

        public void AddDownloadStartListener(RequestAssetType _type, Action _listener) { AddListener(downloadStartListeners, _type, _listener); }
        public void AddDownloadCompleteListener(RequestAssetType _type, Action _listener) { AddListener(downloadCompleteListeners, _type, _listener); }
        public void AddDownloadAbortListener(RequestAssetType _type, Action _listener) { AddListener(downloadAbortListeners, _type, _listener); }
        public void RemoveDownloadStartListener(RequestAssetType _type, Action _listener) { RemoveListener(downloadStartListeners, _type, _listener); }
        public void RemoveDownloadCompleteListener(RequestAssetType _type, Action _listener) { RemoveListener(downloadCompleteListeners, _type, _listener); }
        public void RemoveDownloadAbortListener(RequestAssetType _type, Action _listener) { RemoveListener(downloadAbortListeners, _type, _listener); }

        /// <summary>
        /// Queues the download of the game's scene bundles into the cache; a game already queued or cached is left alone.
        /// </summary>
        public void CreateDownloadSceneRequest(string _gameId)
        {
            // Skips the request when nothing is missing from the cache, when the game already
            // waits in either queue, or when it is the download running now. Without these checks
            // the same files could be queued twice.
            if (!GetIsRequiredDownload(RequestType.scene, _gameId) || GetIsInDownloadQueue(RequestType.scene, _gameId) || GetIsDownloading(RequestAssetType.scene, _gameId))
            {
                return;
            }
            bundleQueue.Add(CreateBundleDownload(_gameId, RequestType.scene));
            // A running ProcessBundleQueue loop picks up the new entry by itself, so a coroutine
            // is started only when the queue is idle.
            if (currentBundle == null)
            {
                StartCoroutine(ProcessBundleQueue());
            }
        }

        /// <summary>
        /// Loads the game's scene bundles (from the cache, downloading what is missing), so that its scene can then be
        /// loaded by name; the callback gets the finished request. Bundles of an earlier game are unloaded first.
        /// </summary>
        public void CreateLoadSceneRequest(string _gameId, Action<string, RequestData> _callback)
        {
            // This load does not pass through bundleQueue and never sets currentBundle. Progress
            // and count queries therefore report nothing for it, and it can run while a queued
            // download is active.
            StartCoroutine(LoadSceneBundles(CreateBundleDownload(_gameId, RequestType.scene), _callback));
        }

        /// <summary>
        /// True while some bundle of the current version is neither cached nor fetched in this session.
        /// </summary>
        public bool GetIsRequiredDownload(RequestType _type, string _id)
        {
            // A game recorded in completedDict under its key counts as present, without asking the
            // cache.
            if (completedDict.ContainsKey(GetKey(_id, _type)))
            {
                return false;
            }
            BundleDownload bundle = CreateBundleDownload(_id, _type);
            // When there are no URLs, for example for an unknown or empty id, the loop never runs
            // and the method returns false.
            foreach (string url in bundle.urls)
            {
                // Unity matches a cached file by its URL together with the version number, so a
                // file cached under an older number still counts as missing here.
                if (!Caching.IsVersionCached(url, bundle.version))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the current version is missing but an older version of a bundle is cached.
        /// </summary>
        public bool GetIsRequiredUpdate(RequestType _type, string _id)
        {
            if (!GetIsRequiredDownload(_type, _id))
            {
                return false;
            }
            List<Hash128> versions = new List<Hash128>();
            foreach (string url in CreateBundleDownload(_id, _type).urls)
            {
                // The cache is asked by file name only, the text after the last '/'. For example
                // "a/b/android_lobby.unity3d" becomes "android_lobby.unity3d", so any older cached
                // version of that file is found.
                Caching.GetCachedVersions(url.Substring(url.LastIndexOf('/') + 1), versions);
                if (versions.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool GetIsDownloading(RequestAssetType _type, string _id)
        {
            // Compares by asset type, so a different request type that maps to the same asset type
            // also counts as downloading.
            return currentBundle != null && currentBundle.id == _id && GetAssetType(currentBundle.requestType) == _type;
        }

        public bool GetIsInDownloadQueue(RequestType _type, string _id)
        {
            // Looks in both bundleQueue and downloadQueue. The download running now is in neither
            // queue; GetIsDownloading covers that case.
            return bundleQueue.Exists(x => x.id == _id && x.requestType == _type) || downloadQueue.Exists(x => x.id == _id && x.requestType == _type);
        }

        /// <summary>
        /// Progress in percent of the bundle file being downloaded now.
        /// </summary>
        public int GetDownloadProgress(RequestAssetType _type)
        {
            // Returns 0 while idle, between two files, or when another asset type is downloading.
            if (currentBundle == null || currentBundle.request == null || GetAssetType(currentBundle.requestType) != _type)
            {
                return 0;
            }
            // Converts the 0..1 fraction into a percent. For example 0.456 × 100 = 45.6, which
            // rounds to 46. The clamp keeps the result within 0..100.
            return Mathf.Clamp(Mathf.RoundToInt(currentBundle.request.downloadProgress * 100f), 0, 100);
        }

        /// <summary>
        /// Bundle files of the current download that are finished.
        /// </summary>
        public int GetDownloadedBundleCount(RequestAssetType _assetType, RequestType _type)
        {
            // Unlike the progress query, this one also requires the exact request type to match.
            return currentBundle != null && currentBundle.requestType == _type && GetAssetType(_type) == _assetType ? currentBundle.doneCount : 0;
        }

        /// <summary>
        /// Takes a waiting download out of the queue; the one in progress is aborted.
        /// </summary>
        public void RemoveDownloadFromQueue(RequestType _type, string _id)
        {
            bundleQueue.RemoveAll(x => x.id == _id && x.requestType == _type);
            downloadQueue.RemoveAll(x => x.id == _id && x.requestType == _type);
            if (currentBundle != null && currentBundle.id == _id && currentBundle.requestType == _type && currentBundle.request != null)
            {
                // The aborted request finishes with an error. ProcessBundleQueue then stops
                // fetching the remaining files, clears currentBundle and notifies the abort
                // listeners.
                currentBundle.request.Abort();
            }
        }

        /// <summary>
        /// A locale change: locale-dependent contents take the new locale, and their fetched images are dropped so the
        /// next request fetches them again.
        /// </summary>
        public void RefreshContentData(int _localeId)
        {
            foreach (KeyValuePair<string, OperationAssetData> pair in contentDict)
            {
                // Only contents that depend on the locale and whose stored locale differs are
                // changed, so calling this again with the same locale does nothing.
                if (pair.Value.isLocaleDependent && pair.Value.localeId != _localeId)
                {
                    pair.Value.localeId = _localeId;
                    ClearContentData(pair.Key, RequestType.thumbnailTextureLarge);
                    ClearContentData(pair.Key, RequestType.thumbnailTextureSmall);
                }
            }
        }

        private BundleDownload CreateBundleDownload(string _id, RequestType _type)
        {
            BundleDownload bundle = new BundleDownload();
            bundle.id = _id;
            bundle.requestType = _type;
            bundle.urls = new string[0];
            OperationAssetData content;
            // An empty or unknown id leaves an empty URL list and version 0. Every caller then
            // treats the asset as having nothing to fetch.
            if (!string.IsNullOrEmpty(_id) && contentDict.TryGetValue(_id, out content))
            {
                RequestDetails details = content.assetData.GetRequestAssetDetails(_type);
                int.TryParse(details.version, out bundle.version);
                if (details.downloadUrls != null)
                {
                    // Empty entries are dropped, so the download loops never request an empty URL.
                    bundle.urls = Array.FindAll(details.downloadUrls, x => !string.IsNullOrEmpty(x));
                }
            }
            return bundle;
        }

        private IEnumerator ProcessBundleQueue()
        {
            while (bundleQueue.Count > 0)
            {
                // The head is taken out before the first yield, so requests arriving during the
                // download queue up behind it.
                currentBundle = bundleQueue[0];
                bundleQueue.RemoveAt(0);
                RequestAssetType assetType = GetAssetType(currentBundle.requestType);
                // Start listeners fire once per asset, before its first file, and not once per
                // file.
                NotifyListeners(downloadStartListeners, assetType);

                string error = null;
                // Files are fetched one at a time, in order, and the loop stops at the first
                // error. When all three files of a three-file asset succeed, doneCount ends at 3.
                for (; currentBundle.doneCount < currentBundle.urls.Length && error == null; currentBundle.doneCount++)
                {
                    // A CRC of 0 tells Unity to skip the checksum check. The version number
                    // selects which cached copy to use or to fill.
                    using (currentBundle.request = UnityWebRequestAssetBundle.GetAssetBundle(currentBundle.urls[currentBundle.doneCount], (uint)currentBundle.version, 0))
                    {
                        yield return currentBundle.request.SendWebRequest();
                        error = currentBundle.request.error;
                        if (error == null)
                        {
                            // Only the cached file is wanted here; the scene loads it again when the game starts.
                            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(currentBundle.request);
                            if (bundle != null) bundle.Unload(true);
                        }
                    }
                }

                // Cleared before the listeners are notified, so a listener already sees
                // GetIsDownloading as false and progress as 0.
                currentBundle = null;
                if (error == null)
                {
                    NotifyListeners(downloadCompleteListeners, assetType);
                }
                else
                {
                    Debug.LogWarning("StreamedContentManager: download failed: " + error);
                    NotifyListeners(downloadAbortListeners, assetType);
                }
            }
        }

        private IEnumerator LoadSceneBundles(BundleDownload _bundle, Action<string, RequestData> _callback)
        {
            // Unloading with true also destroys the objects that were loaded from those bundles.
            // Anything still using them from the earlier game stops working.
            foreach (AssetBundle loaded in loadedSceneBundles)
            {
                loaded.Unload(true);
            }
            loadedSceneBundles.Clear();

            RequestData request = new RequestData();
            request.id = _bundle.id;
            request.requestType = _bundle.requestType;
            request.requestAssetType = GetAssetType(_bundle.requestType);
            // Stays null when the id is not in contentDict.
            contentDict.TryGetValue(_bundle.id, out request.operationAssetData);
            request.version = _bundle.version.ToString();
            // Each file is loaded from the cache, or downloaded if missing, in URL order. The loop
            // stops at the first error.
            for (int i = 0; i < _bundle.urls.Length && request.error == null; i++)
            {
                request.url = _bundle.urls[i];
                using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(request.url, (uint)_bundle.version, 0))
                {
                    yield return www.SendWebRequest();
                    request.error = www.error;
                    if (request.error == null)
                    {
                        loadedSceneBundles.Add(DownloadHandlerAssetBundle.GetContent(www));
                    }
                }
            }
            request.isDone = true;

            // On failure the callback is never called. The error goes to
            // ValbeTiaGameManager.NotifyConnectionError instead.
            if (request.error != null)
            {
                Debug.LogWarning("StreamedContentManager: loading " + _bundle.id + " failed: " + request.error);
                ValbeTiaGameManager.Instance.NotifyConnectionError(-1, string.Empty);
                yield break;
            }
            // The callback receives the bundles as a new array in URL order, separate from the
            // internal list.
            request.result = loadedSceneBundles.ToArray();
            if (_callback != null) _callback(_bundle.id, request);
        }

        private static void AddListener(Dictionary<RequestAssetType, Action> _listeners, RequestAssetType _type, Action _listener)
        {
            Action current;
            _listeners.TryGetValue(_type, out current);
            // Combining with a missing or null entry gives just the new listener. Adding the same
            // listener twice makes it run twice.
            _listeners[_type] = current + _listener;
        }

        private static void RemoveListener(Dictionary<RequestAssetType, Action> _listeners, RequestAssetType _type, Action _listener)
        {
            Action current;
            if (_listeners.TryGetValue(_type, out current))
            {
                // Removing the last listener leaves a null value rather than removing the key.
                // NotifyListeners skips such null values.
                _listeners[_type] = current - _listener;
            }
        }

        private static void NotifyListeners(Dictionary<RequestAssetType, Action> _listeners, RequestAssetType _type)
        {
            Action listener;
            if (_listeners.TryGetValue(_type, out listener) && listener != null)
            {
                // Listeners run synchronously inside the coroutine, before it continues with the
                // next queued asset.
                listener();
            }
        }
    }
}
