/*
 * Spins the loading bar 5 degrees about the back axis on each physics step and relabels its title
 * when the language changes.
 */
using UnityEngine;
using ValbeTia.Utils;

public class LoadingManager : MonoBehaviour, ILanguageManager {
    public GameObject loadingBar;
    public GameObject titleLoading;
    void Start()
    {
        LanguageManager.Register(this);
    }

    public void ChangeLanguage(LanguageData manager)
    {
        if (titleLoading!=null)
            titleLoading.GetComponent<EasyFontTextMesh>().Text = manager.titleLoading;

    }

    void FixedUpdate () {
        loadingBar.transform.Rotate (Vector3.back*5);
	}
}
