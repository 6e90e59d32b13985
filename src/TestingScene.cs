/*
 * Works as a splash screen. In Awake it shows a DEV or UAT label sprite, or hides the label for
 * PROD, and writes a version string. Three seconds after Start it loads the _AppStart scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia;

public class TestingScene : MonoBehaviour {

    public Text des;

    [SerializeField]
    private GameObject environment;

    [SerializeField]
    private Text textVersion;
    public Sprite devLabel, uatLabel;
    void Start () {
        StartCoroutine(LoadToStart());
	}

    IEnumerator LoadToStart()
    {
        yield return new WaitForSeconds(3.0f);
        des.text = "Loading To Start";
        SceneManager.LoadScene("_AppStart");
    }

    void Awake()
    {
        ShowEnvironment();
        ShowVersion();
    }

    private void ShowEnvironment()
    {
        // Any environment other than these three leaves the label as it is in the scene.
        switch (Configuration.CurrentEnvironment)
        {
            case Configuration.Environment.DEV:
                environment.GetComponent<Image>().sprite = devLabel;
                break;
            case Configuration.Environment.UAT:
                environment.GetComponent<Image>().sprite = uatLabel;
                break;
            case Configuration.Environment.PROD:
                environment.SetActive(false);
                break;
        }
    }

    void ShowVersion()
    {
        string format = "Version {0}.{1}";
        // Produces "Version 3.8.720".
        textVersion.text = string.Format(format, "3.8", 720);
    }
}
