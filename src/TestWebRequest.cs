/*
 * Loads an asset bundle from cache or downloads it under a version number. It logs progress every
 * physics step and logs "done" when the load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TestWebRequest : MonoBehaviour
{

    private UnityWebRequest webRequest;
    private WWW www;
    [SerializeField] private int version = 20;

    [SerializeField]
    private string downloadPath = "http://m1.slotgames.example/ios/rooms/iOS_SM_SlotRoom2000.unity3d";

    IEnumerator Start()
    {
        // Reusing the same version reads from the cache; raising it forces a fresh download.
        www = WWW.LoadFromCacheOrDownload(downloadPath, version);
        yield return www;
        Debug.Log("done");
    }

    void FixedUpdate()
    {
        Debug.Log(www.progress);
    }

}
