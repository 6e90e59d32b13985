using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Autoload : MonoBehaviour {

    // Use this for initialization
    void Start () {
        StartCoroutine(DoNext());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Waits 3 s, then loads _AppStart by name; that scene must be in the build.
    /// </summary>
    IEnumerator DoNext()
    {
        yield return new WaitForSeconds(3.0f);
        SceneManager.LoadScene("_AppStart");
    }
    public void GoNext()
    {
        StartCoroutine(DoNext());
    }
}
