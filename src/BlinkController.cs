/*
 * Reveals this object's children one at a time whenever it is enabled. The children present at
 * Awake are cached, then a coroutine hides them all and turns them back on in order, with
 * blinkInterval seconds between each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkController : MonoBehaviour
{
    public float blinkInterval = 0.1f;
    GameObject[] childArray;

    Coroutine blinkCo;

    private void Awake()
    {
        childArray = new GameObject[transform.childCount];
        for (int i = 0; i < childArray.Length; i++)
        {
            childArray[i] = transform.GetChild(i).gameObject;
        }
    }

    private void OnEnable()
    {
        blinkCo = StartCoroutine(BlinkEnumerator());
    }

    IEnumerator BlinkEnumerator()
    {
        for (int i = 0; i < childArray.Length; i++)
        {
            childArray[i].SetActive(false);
        }

        for (int i = 0; i < childArray.Length; i++)
        {
            childArray[i].SetActive(true);
            // With three children and the default 0.1, they appear at 0, 0.1 and 0.2 seconds.
            yield return new WaitForSeconds(blinkInterval);
        }
        
    }

    private void OnDisable()
    {

    }
}
