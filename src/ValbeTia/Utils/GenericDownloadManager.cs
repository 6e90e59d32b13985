/*
 * Downloads images or asset bundles through the WWW cache on request and hands each finished WWW
 * to a callback. Fetched asset bundles are kept in a list. When unloadAllWhileDestroy is set, they
 * are unloaded together with their loaded objects when the component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Networking;

namespace ValbeTia.Utils
{
    public class GenericDownloadManager : MonoBehaviour
    {
        public enum AssetType
        {
            Image,
            AssetBundle
        }

        List<AssetBundle> loadedAssetBundle;

        [SerializeField] bool unloadAllWhileDestroy = true;

        private void Awake()
        {
            loadedAssetBundle = new List<AssetBundle>();
        }

        public void RequestDownload(AssetType assetType, string url, Hash128 versionHash, System.Action<WWW> completedCallback)
        {
            StartCoroutine(DownloadAsset(assetType, url, versionHash, completedCallback));
        }

        private IEnumerator DownloadAsset(AssetType assetType, string url, Hash128 versionHash, System.Action<WWW> completedCallback)
        {
            while (!Caching.ready)
                yield return null;

            // The WWW is disposed when this block ends, right after the callback returns, so
            // callbacks must read what they need before returning. Errors also reach the callback,
            // and only a successful fetch removes other cached versions of the url.
            using (WWW www = WWW.LoadFromCacheOrDownload(url, versionHash))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    completedCallback(www);
                    yield break;
                }

                Caching.ClearOtherCachedVersions(url, versionHash);

                if (assetType == AssetType.AssetBundle)
                {
                    loadedAssetBundle.Add(www.assetBundle);
                }

                completedCallback(www);
            }
        }

        private void OnDestroy()
        {
            if (unloadAllWhileDestroy)
            {
                // Unload loaded assets
                for (int i = 0; i < loadedAssetBundle.Count; i++)
                {
                    if (loadedAssetBundle[i] != null)
                    {
                        loadedAssetBundle[i].Unload(true);
                    }
                }
            }
        }
    }
}
