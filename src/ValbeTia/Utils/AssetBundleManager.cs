/*
 * Loads or downloads asset bundles through Unity's versioned WWW cache and keeps loaded bundles in
 * a static dictionary keyed by url plus version, shared by every instance.
 * LoadOrDownloadAssetBundle is a coroutine that skips work when a live bundle is already stored.
 * Otherwise it requests the bundle, reports failures through the game helper and stores the
 * result. Callers read a bundle with getAssetBundle and release it with a static Unload overload,
 * giving the same url and version used to load it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Utils
{
    public class AssetBundleManager
    {
        #region members
        /// <summary>
        /// The key is the url concatenated with the version and no separator; for example,
        /// "games/slot" with 3 gives "games/slot3".
        /// </summary>
        private static Dictionary<string, AssetBundleRef> loadedAssetBundleRefDictionary = new Dictionary<string, AssetBundleRef>();
        /// <summary>
        /// Request of the most recent download-type call; if it is set to null while the request
        /// runs, the coroutine stops after the request.
        /// </summary>
        public WWW downloadGameWWW;
        /// <summary>
        /// Request of the most recent load-type call.
        /// </summary>
        public WWW loadGameWWWW;
        #endregion

        #region constructors
        public AssetBundleManager()
        {
            // Creating a new manager keeps the static dictionary, so bundles loaded through any
            // earlier instance stay tracked.
            if (loadedAssetBundleRefDictionary == null)
                loadedAssetBundleRefDictionary = new Dictionary<string, AssetBundleRef>();
        }
        #endregion

        #region methods
        /// <summary>
        /// Returns null both for an unknown key and for an entry whose bundle is null.
        /// </summary>
        public AssetBundle getAssetBundle(string key)
        {
            AssetBundleRef assetBundleRef;
            if (loadedAssetBundleRefDictionary.TryGetValue(key, out assetBundleRef))
            {
                return assetBundleRef.assetBundle;
            }
            else
            {
                return null;
            }
        }

        public IEnumerator LoadOrDownloadAssetBundle(string url, int version, ActionType type = ActionType.download)
        {
            // The key is built before the protocol is added to url, so it uses the url exactly as
            // passed.
            string assetBundleKey = url + version;

            bool isContinueToLoadOrDownload = true;
            if (loadedAssetBundleRefDictionary.ContainsKey(assetBundleKey))
            {
                AssetBundle ab = getAssetBundle(assetBundleKey);
                // A stored entry with a null bundle is dropped and the bundle is fetched again; a
                // live one ends the coroutine without any request.
                if (ab == null)
                {
                    loadedAssetBundleRefDictionary.Remove(assetBundleKey);
                    UnityEngine.Debug.Log("we remove an empty reference for the loaded asset bundle here. here");
                }
                else
                {
                    isContinueToLoadOrDownload = false;
                }
            }

            if (isContinueToLoadOrDownload == true)
            {
                url = BaseConnector.AppendHttpProtocol(url);//appending the proper http protocol onto the url link here
                // The version is also added as a query string, so each version has its own cache
                // entry name; version 3 requests the url with "?3" appended.
                string urlWithString = url + "?" + version.ToString();
                string originUrl = url;
                // LoadFromCacheOrDownload returns the cached copy when this url and version are
                // already cached, and downloads it otherwise.
                WWW www = WWW.LoadFromCacheOrDownload(urlWithString, version);
                if (type == ActionType.download)
                {
                    downloadGameWWW = www;
                }
                else
                {
                    loadGameWWWW = www;
                }
                UnityEngine.Debug.Log("Version == " + version + "  || " + url);
                yield return www;
                if (type == ActionType.download)
                {
                    //let us clear up all the other versions beside the current downloaded one. 
                    if (version > 1)
                    { //Clean up the previous version other than the current version here. 
                        // For version 3 this clears the cached entries named with "?1" and "?2"
                        // appended to the url, leaving only the current one.
                        for (int i = 1; i < version; i++)
                        {
                            Caching.ClearAllCachedVersions(originUrl + "?" + i);
                        }
                    }

                    if (downloadGameWWW == null)
                        yield break; //Extra beware. If the program has gone black and reach here, we will not continue anymore. 
                }

                // an error ending with "loaded." is not treated as a failure
                if (www.error != null && !www.error.EndsWith("loaded.", StringComparison.Ordinal))
                {
                    UnityEngine.Debug.LogWarning("Issue:" + url + "\nReason::" + www.error);
                    string msg = LanguageManager.CurrentLocaleData().errorA900_APP_UnableToLoadGame;
                    string reportMsg = msg + "\n(" + type + ":" + www.error + ")";
                    AGameHelper errorHelper = (AGameHelper)AGameHelper.FindGameHelper();
                    // Failures go to the game helper with code 2900, the localized unable-to-load
                    // text, the action type and the WWW error. Nothing is stored, so a later call
                    // tries again.
                    errorHelper.ReportError(2900, reportMsg, "-");
                }
                else
                {
                    AssetBundleRef refABR = new AssetBundleRef(url, version);
                    refABR.assetBundle = www.assetBundle;
                    // This check uses the url without the version query, which may differ from the
                    // url the request was cached under.
                    bool isCachedFound = Caching.IsVersionCached(url, version);//cached
                    if (isCachedFound)
                    {
                        // Removing first replaces any entry stored under this key while the
                        // request was running, instead of Add throwing on a duplicate key.
                        loadedAssetBundleRefDictionary.Remove(assetBundleKey);
                        loadedAssetBundleRefDictionary.Add(assetBundleKey, refABR);
                        UnityEngine.Debug.Log("<color=magenta>storing</color>remove and loaded asset (key, url+version): <color=cyan>" + assetBundleKey + "</color> its assetbundle?::" + refABR.assetBundle);
                    }
                    else
                    {
                        UnityEngine.Debug.Log("<color=magenta>storing</color> loaded asset (key, url+version): <color=cyan>" + assetBundleKey + "</color> its assetbundle?::" + refABR.assetBundle);
                        loadedAssetBundleRefDictionary.Add(assetBundleKey, refABR);
                    }
                }
            }
          
            yield return null;
        }

        public static void Unload(string url, int version, bool isUnloadAllObjects)
        {
            // Same key rule as LoadOrDownloadAssetBundle: pass the url as it was passed there,
            // before any protocol was added.
            string assetBundleKey = url + version;
            AssetBundleRef assetBundleRef;
            if (loadedAssetBundleRefDictionary.TryGetValue(assetBundleKey, out assetBundleRef))
            {
                // Skips the unload call if the stored bundle is already null, as the parameterless
                // overload does.
                if (assetBundleRef.assetBundle != null)
                    assetBundleRef.assetBundle.Unload(isUnloadAllObjects);
                assetBundleRef.assetBundle = null;
                // The entry is removed even when its bundle was already null.
                loadedAssetBundleRefDictionary.Remove(assetBundleKey);
            }
        }

        /// <summary>
        /// Unloads every stored bundle with a live reference, including all objects loaded from it.
        /// </summary>
        public static void Unload()
        {
            bool isUnloadAllObjects = true;
            int over = 0;
            int totalCount = loadedAssetBundleRefDictionary.Keys.Count;
            string[] rollMapKeysString = new string[totalCount];
            // Keys are copied first because entries are removed inside the loop, and removing from
            // a Dictionary while enumerating its keys throws.
            loadedAssetBundleRefDictionary.Keys.CopyTo(rollMapKeysString, 0);
            foreach (var key in rollMapKeysString)
            {
                 UnityEngine.Debug.Log("about to unload: " + key);
                AssetBundleRef assetBundleRef;
                if (loadedAssetBundleRefDictionary.TryGetValue(key, out assetBundleRef) && assetBundleRef.assetBundle != null)
                {
                    assetBundleRef.assetBundle.Unload(isUnloadAllObjects);
                    assetBundleRef.assetBundle = null;
                    loadedAssetBundleRefDictionary.Remove(key);
                    over++;
                    UnityEngine.Debug.Log("unload.. " + over + " / " + totalCount);
                }
                else
                {
                    // Entries whose bundle is null are left in the dictionary.
                    UnityEngine.Debug.Log("skipped , as the assetbundle is null");
                }
            }
        }
        #endregion

        // referenced assetbundle (which has different WWW request; so as to have its own cache base on version and asset path.
        private class AssetBundleRef
        {
            /// <summary>
            /// Assigned after a successful request and set to null by Unload.
            /// </summary>
            public AssetBundle assetBundle;
            public int version;
            public string url;

            /// <summary>
            /// Stores the url with its protocol added and the version; the bundle is assigned
            /// afterward.
            /// </summary>
            public AssetBundleRef(string strUrlIn, int intVersionIn)
            {
                url = strUrlIn;
                version = intVersionIn;
            }
        };

        /// <summary>
        /// download also clears older cached versions and stores the request in downloadGameWWW;
        /// load stores it in loadGameWWWW.
        /// </summary>
        public enum ActionType
        {
            load,
            download
        };
    }

}
