/*
 * Caches profile textures under a key the caller chooses and fetches missing ones over HTTP with
 * UnityWebRequestTexture. Setup must run first: it stores the base URL and the MonoBehaviour whose
 * coroutines carry the downloads, and creates the cache. A download records a null placeholder
 * under its key at once, so GetProfilePic returns null until the texture arrives and repeat
 * requests for that key are dropped.
 */
namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Networking;

    public class ProfilePicDownloadHandler
    {
        MonoBehaviour monoAuthority;
        Dictionary<string, Texture> textureDictionary;
        string baseUrl;
        public void Setup(string baseUrl, MonoBehaviour monoAuthority)
        {
            this.baseUrl = baseUrl;
            this.monoAuthority = monoAuthority;
            textureDictionary = new Dictionary<string, Texture>();
        }

        public Texture GetProfilePic(string key)
        {
            if (textureDictionary.ContainsKey(key))
                return textureDictionary[key];
            return null;
        }

        public void DownloadProfilePic(string key, string url, Action<string, Texture> callback, bool appendBaseUrl = true)
        {
            if (string.IsNullOrEmpty(url))
                return;

            if (textureDictionary.ContainsKey(key))
                return;
            else
                textureDictionary.Add(key, null);

            monoAuthority.StartCoroutine(
                ExecuteDownload(key, appendBaseUrl ? baseUrl + url : url, callback)
            );
        }

        public void CleanUp()
        {
            if (textureDictionary == null)
                return;

            foreach (var t in textureDictionary)
            {
                UnityEngine.Object.Destroy(t.Value);
            }
        }

        IEnumerator ExecuteDownload(string key, string url, Action<string, Texture> callback)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            yield return www.SendWebRequest();

            // On failure only the error is logged: the callback is not called and the null
            // placeholder stays, so later requests for that key start no new download.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                var profileTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                // The cached entry is filled only if the key is still present; the callback then
                // gets the same texture.
                if (textureDictionary.ContainsKey(key))
                    textureDictionary[key] = profileTexture;

                callback(key, profileTexture);
            }
        }
    }
}
