/*
 * Downloads an Android APK into the persistent data folder and hands it to a native plugin for
 * installation. The constructor binds to the current Unity activity and creates the plugin object.
 * Download runs the transfer as a coroutine on a MonoBehaviour supplied by the caller, and the
 * coroutine saves the bytes and calls InstallApk once the request finishes without error.
 * DefaultDownload instead opens a URL outside the app.
 */
namespace BriveMex
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Networking;

    public class VMAppUpdater
    {
        private string targetPluginFQCN = "com.valbetia.utility.AppUpdater";

        private string downloadUrl;

        private float progress;
        public int androidOnlyDownloadProgress;
        public bool isDone;

        private string fullPath = null, fileName = null;

        private AndroidJavaClass unityPlayerClass;
        private AndroidJavaObject currentActivity;
        /// <summary>
        /// Built with the current activity in AndroidSetup; InstallApk calls install on it.
        /// </summary>
        private AndroidJavaObject ourTargetPluginJavaObject;

        public VMAppUpdater()
        {
            androidOnlyDownloadProgress = 0;
            AndroidSetup();
        }

        private void IOSSetup()
        {

        }

        private void AndroidSetup()
        {
            unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            ourTargetPluginJavaObject = new AndroidJavaObject(targetPluginFQCN, currentActivity);
        }

        public void Download(MonoBehaviour mono, string url)
        {
            androidOnlyDownloadProgress = 0;

            //Only support mobile right now
            downloadUrl = url;
            isDone = false;
            androidOnlyDownloadProgress = 100;
            // This class is not a MonoBehaviour, so the caller's component hosts the coroutine,
            // and stopping that component stops the download.
            mono.StartCoroutine(DownloadAndInstallAPK(url));
        }


        IEnumerator DownloadAndInstallAPK(string url)
        {
            // The request is sent without yielding on it, and the loop below polls it once per
            // frame instead.
            UnityWebRequest www = new UnityWebRequest(url);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SendWebRequest();
            Debug.Log("Initiating download from:\n" + url);
            while (!www.isDone)
            {
                progress = www.downloadProgress;
                // Progress runs from 0 to 1 and is scaled and truncated, so 0.456 reports 45.
                androidOnlyDownloadProgress = (int)(progress * 100);
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download failed from:\n" + url + "\n" + www.error);
                // On error the coroutine stops with isDone still false, and nothing is written or
                // installed.
                yield break;
            }
            isDone = true;
            androidOnlyDownloadProgress = 100;
            // Hot Fix for the moment
            fileName = url.Substring(url.LastIndexOf("/") + 1);
            // The file name is the last path segment with any query removed, so a URL ending in
            // /app.apk?v=2 is saved as app.apk.
            int _queryIndex = fileName.IndexOf("?");
            if (_queryIndex >= 0)
            {
                fileName = fileName.Substring(0, _queryIndex);
            }

            fullPath = Application.persistentDataPath + "/" + fileName;


            System.IO.File.WriteAllBytes(fullPath, www.downloadHandler.data);

            string message = string.Format("Android APK Download Completed!\n{0} \nReady to install...", fullPath);

            Debug.Log(message);
            //Start Installing the apk
            InstallApk();
        }
        public void InstallApk()
        {
            // The plugin's install method runs on the Android UI thread. It receives the folder as
            // a file URI and the file name saved by the coroutine, so it depends on a completed
            // download.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                Debug.Log("Executing the download method call");
                ourTargetPluginJavaObject.Call("install", "file://" + Application.persistentDataPath + "/", fileName);
            }));
        }


        public void DefaultDownload(string url)
        {
            Debug.Log("Final Url to launch: " + url);
            // The platform decides what opens the URL and handles the download from there.
            Application.OpenURL(url);
        }
    }
}
