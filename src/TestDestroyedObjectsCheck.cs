using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
public class TestDestroyedObjectsCheck : MonoBehaviour
{

    [SerializeField]
    private GameObject testTargetGameObject;

    /// <summary>
    /// Held through the interface, so == null is a plain reference test that cannot see Unity's
    /// destroyed state.
    /// </summary>
    private ILanguageManager iLanguageSupport;
	void Start () {
        iLanguageSupport = testTargetGameObject.GetComponent<TestTargetObject>();
        // Destroy takes effect at the end of the frame; the coroutine checks 3 s later.
        Destroy(testTargetGameObject);
        Debug.Log("testTargetGameObject has been destroyed");
        StartCoroutine(CheckIfTheObjectStillThere());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator CheckIfTheObjectStillThere()
    {
        yield return new WaitForSeconds(3.0f);
        // Equals(null) reaches UnityEngine.Object's override, which reports true once the object
        // is destroyed.
        Debug.Log("if the target is null?" + (iLanguageSupport == null));
        Debug.Log("if the target is null?" + iLanguageSupport.Equals(null));
        //Object are not explicitly destroyed unless Destroy is called on them, even if there are no references left to them. 
        //The usual memory management rules apply, all resources retained by the runtime for the object are released. 
        //Accessing a variable that holds the object after Destroy has been called on it - will still give you back the null object reference. 
        //You can test if an object has been destroyed by comparing it with null reference.

        if (!iLanguageSupport.Equals(null))
        {
            // Runs only while the component still exists.
            testTargetGameObject.GetComponent<TestTargetObject>().ChangeLanguage(LanguageManager.CurrentLocaleData());
        }
    }
}
