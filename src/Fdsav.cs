/*
 * On Awake, sets the serialized UniWebView to open links in the external browser, loads a fixed
 * web page and shows it; webview must be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Fdsav : MonoBehaviour
{
    [SerializeField] private UniWebView webview;

    void Awake()
    {
        webview.SetOpenLinksInExternalBrowser(true);
        webview.Load("https://w1.webview.example/web/webviewtest2");
        webview.Show();
    }

    // Update is called once per frame
    void Update()
    {
     
    }
}
