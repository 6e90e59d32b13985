/*
 * Shows and hides a full-screen loading indicator through the static Show and Hide, which act on
 * the singleton Instance. Show uses a scene object tagged "CustomLoading" when one exists, moving
 * it into customContainer together with a logo canvas loaded from Resources. Otherwise it shows
 * the default background, title and dots. Hide deactivates the indicator and destroys whatever
 * sits in customContainer.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UtilityBox;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class LoadingIndicatorManager : Singleton<LoadingIndicatorManager>, ILanguageManager
{
    public GameObject title;
    public GameObject loadingDots;

    [Header("CustomLoading")]
    public GameObject customContainer;

    [Header("Default Set")]
    public GameObject defaultBackground;

    public GameObject defaultLoadingComponent;
    public AnimateDots animateDot;

    public GameObject[] Reel;
    public Sprite[]    fruitSprites;


	void Start () {
        LanguageManager.Register(this);
        
        // Places the custom container at local z -18 while keeping its x and y.
        customContainer.transform.localPosition = new Vector3(customContainer.transform.localPosition.x,customContainer.transform.localPosition.y, -18);
	}

    void CheckScreenSize()
    {
	    
    }

    /// <summary>
    /// Destroying customContainer's children also destroys any custom loading object and logo
    /// canvas that Show moved there.
    /// </summary>
    public static void Hide()
    {
        Instance.StopAllCoroutines();
        Instance.gameObject.SetActive(false);
        Instance.ClearExistingCustomLoading();
        Instance.CancelInvoke ("runLoop");
    }

    private void DisableBlurCameraIfExists()
    {
        var blurMainCamera = Camera.main.GetComponent<BlurOptimized>();
        if (blurMainCamera != null)
        {
            blurMainCamera.enabled = false;
        }
    }
    
	public static void Show()
	{
        Instance.DisableBlurCameraIfExists(); /// disable the blur effect here so that the scene effect will retain. 
	    Instance.gameObject.SetActive(true);
	
        GameObject customLoading = GameObject.FindGameObjectWithTag("CustomLoading");
        bool useCustomLoading = customLoading != null;
        
        Instance.defaultLoadingComponent.SetActive(!useCustomLoading);
        Instance.DisplayText();
        
        GameObject poweredLogoCanvas = null;
        if (useCustomLoading)
        {
            Instance.PrepareCustomLoading(true);
            // Detaches the custom object first if it already sits in the container, so the clear
            // below does not destroy it along with the old children.
            if (customLoading.transform.parent == Instance.customContainer.transform)
            {
                customLoading.transform.SetParent(null);
            }
            Instance.ClearExistingCustomLoading();

            GameObject temp = customLoading;
            temp.transform.SetParent(Instance.customContainer.transform);
            temp.transform.localPosition = Vector3.zero;

            // A new logo canvas is instantiated on each Show; the previous one was destroyed by
            // the clear above.
            poweredLogoCanvas = Instantiate(Resources.Load("PoweredLogoCanvas")) as GameObject;
            poweredLogoCanvas.transform.SetParent(Instance.customContainer.transform);
            poweredLogoCanvas.transform.localPosition = Vector3.zero;

            // For clone games the logo image is hidden but its canvas stays.
            if (temp.GetComponent<CloneGameLoading>() != null && temp.GetComponent<CloneGameLoading>().IsCloneGame())
            {
                poweredLogoCanvas.transform.Find("PoweredLogoImage").gameObject.SetActive(false);
            }
        }
        else
        {
            if (poweredLogoCanvas != null)
            {
                poweredLogoCanvas.SetActive (false);
            }
            
            Instance.ShowDefaultIndicator();
        }
	}

    private void DisplayText()
    {
        title.GetComponent<Text>().text = LanguageManager.CurrentLocaleData().titleLoading;
        loadingDots.SetActive(true);
        animateDot.Init(string.Empty);
    }

    private void PrepareCustomLoading(bool loadCustom = true)
    {
        // With loadCustom true, the default background and component are hidden and the title and
        // dots are scaled to zero rather than deactivated. With false, they are restored at scale
        // 1.
        defaultBackground.SetActive(!loadCustom);
        defaultLoadingComponent.SetActive(!loadCustom);
        
        if (!loadCustom)
        {
            title.transform.localScale = new Vector3(1, 1, 1);
            loadingDots.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            title.transform.localScale = new Vector3(0, 0, 0);
            loadingDots.transform.localScale = new Vector3(0, 0, 0);
        }
    }

    private void ClearExistingCustomLoading()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is visited.
        for (int i = 0; i < Instance.customContainer.transform.childCount; i++)
        {
            Destroy(Instance.customContainer.transform.GetChild(i).gameObject);
        }
    }

    private void ShowDefaultIndicator()
    {  
        PrepareCustomLoading(false);
    }
    
    public void ChangeLanguage(LanguageData manager)
    {
		title.GetComponent<Text>().text = manager.titleLoading;
    }

    private void Check()
    {
        // FindGameObjectsWithTag returns only active objects, so this deactivates every active
        // object tagged "Popup".
        GameObject[] popups = GameObject.FindGameObjectsWithTag("Popup");
        foreach (GameObject popup in popups)
        {
            popup.SetActive(false);
        }
    }
}
