using UnityEngine;
using GameImpl = MinoDex.Dino2.GameImpl;

/// <summary>
/// Shows the English or Chinese object to match GameImpl.LANGUAGECODE whenever this object is
/// enabled: 0 means English, any other value means Chinese.
/// </summary>
public class ChangeLanguage : MonoBehaviour
{
    public GameObject enObj;
    public GameObject cnObj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        if (GameImpl.LANGUAGECODE == 0)
        {
            if (enObj != null)
                enObj.SetActive(true);

            if (cnObj != null)
                cnObj.SetActive(false);
        }
        else
        {
            if (enObj != null)
                enObj.SetActive(false);

            if (cnObj != null)
                cnObj.SetActive(true);
        }
    }
}
