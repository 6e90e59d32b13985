/*
 * A singleton announcement popup. Show centres it (keeping its z), activates it, turns on the main
 * camera's BlurOptimized, and enables a transparent mask whose click calls Hide. A non-null id
 * picks the game icon sprite. Hide puts back the position saved in Awake and turns the blur off.
 * The title and description texts come from LanguageManager through ChangeLanguage.
 */
using UnityEngine;
using UtilityBox;
using ValbeTia.Utils;

public class PopUpAnnouncement : Singleton<PopUpAnnouncement>, ILanguageManager
{
    public EasyFontTextMesh txtAnnouncement;
    public EasyFontTextMesh txtDescription;
    public GameObject gameIcon;

    public GameObject goTransparentMask;

    Vector3 defaultPosition;

    void TransparentMaskClicked()
    {
        Hide();
    }

    private void Awake()
    {
        // Saved in Awake, before any Show moves the popup, so Hide can restore it.
        defaultPosition = transform.localPosition;
    }

    void Start()
    {
        LanguageManager.Register(this);
        LanguageManager.Instance.ApplyChanges();
    }

    public void Show(string id)
    {
        transform.localPosition = new Vector3(0, 0, defaultPosition.z);

        Singleton<PopUpAnnouncement>.Instance.gameObject.SetActive(true);
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
        goTransparentMask.GetComponent<tk2dUIItem>().OnClick += TransparentMaskClicked;
        goTransparentMask.SetActive(true);

        if (id != null)
        {
            // The sprite name is built from the id; for example, "900" gives "SM_SlotRoom900". A
            // null id leaves the current icon.
            string gameIconStr = "SM_SlotRoom" + id;
            gameIcon.GetComponent<tk2dSprite>().SetSprite(gameIconStr);

        }

    }

    public void Hide()
    {
        transform.localPosition = defaultPosition;

        Singleton<PopUpAnnouncement>.Instance.gameObject.SetActive(false);
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
    }

    public void ChangeLanguage(LanguageData languageData)
    {
        // Either text can be left unassigned; that text is then skipped.
        if (txtAnnouncement != null)
        {
            txtAnnouncement.Text = languageData.titleAnnouncement;
        }

        if (txtDescription != null)
        {
            txtDescription.Text = languageData.announceNewGame;
        }

    }
}
