/*
 * Logs each entry of winningLineList two seconds apart and calls a callback after each pass.
 * Passes repeat forever unless playOnceOnly is set. StopCo halts the stored coroutine and
 * DeleteList removes the first entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestCoroutine : MonoBehaviour
{

    public List<string> winningLineList;
    public bool copyList;
    
    private Coroutine coWinLinesAnimation;
    
    public void StopCo()
    {
        Debug.Log("stopping the coroutine");
        // The handle is null until Start has run.
        if (coWinLinesAnimation != null)
        {
            StopCoroutine(this.coWinLinesAnimation);
        }
    }

    public void DeleteList()
    {
        Debug.Log("delete from the list");
        winningLineList.RemoveAt(0);
    }
    
    void Start()
    {
        System.Action callback = () => Debug.Log("we're all done");

        if (copyList)
        {
            // The field is replaced with a new list holding the same entries before the coroutine
            // receives it.
            winningLineList = new List<string>(winningLineList);
        }
        coWinLinesAnimation = StartCoroutine(this.LineSlotAnimation(winningLineList,  callback:callback));
    }

    protected IEnumerator LineSlotAnimation(List<string> winningLineList, bool playOnceOnly = false, System.Action callback = null)
    {
        do
        {
            Debug.Log("<color=red>We started a new round</color>");
            // Each entry waits 2 s, so three entries make a 6 s round before the callback fires.
            foreach (string winningLineObj in winningLineList)
            {
                Debug.Log("displaying test from here: " + winningLineObj);
                yield return new WaitForSeconds(2.0f);
            }

            if (callback != null)
                callback();
        } while (!playOnceOnly); 
    }
}
