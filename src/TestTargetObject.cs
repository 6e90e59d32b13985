/*
 * Registers with LanguageManager on Start and only logs when told to change language.
 */
using UnityEngine;
using ValbeTia.Utils;
public class TestTargetObject : MonoBehaviour,ILanguageManager {

   
    void Start()
    {
        LanguageManager.Register(this);
    }

    public void ChangeLanguage(LanguageData data)
    {
        Debug.Log("Target Change Language");
    }
}
