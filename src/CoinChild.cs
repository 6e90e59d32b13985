/*
 * Reveals a win's coins one by one, then shows the amount and fades the whole object out before
 * destroying it. WinAmountAnim hides every coin, picks a coin count from type, and starts one
 * delayed coroutine per coin plus a final one. The final coroutine sets isAlpha, which Update then
 * uses to lower the canvas alpha each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinChild : MonoBehaviour {

    public GameObject[] coinObjs;
    public GameObject amountObj;
    public Text amountTxt;

    public bool isAlpha;
    public CanvasGroup canvas;
    public float animTime = 0.2f;

    private float alpha = 1;
    public float speedAlpha = 2f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {


        // At the default speedAlpha of 2, the fade from alpha 1 takes about half a second.
        if (isAlpha)
        {
            alpha -= Time.deltaTime * speedAlpha;
            canvas.alpha = alpha;
            if(alpha <= 0)
            {
                Destroy(gameObject);
            }
        }

	}


    public void WinAmountAnim(double total,int type)
    {
        for (int i = 0; i < coinObjs.Length; i++)
            coinObjs[i].SetActive(false);


        int coinCount = 3;

        // Types 10–17 give 5 coins and 18–27 give 7, so coinObjs needs at least that many entries.
        if (type >= 10 && type <= 17)
            coinCount = 5;
        else if (type >= 18 && type <= 27)
            coinCount = 7;

        for (int i = 0; i < coinCount; i++)
        {
           if(gameObject.activeInHierarchy)
                StartCoroutine(StartAnim(i));
        }
        if (gameObject.activeInHierarchy)
            StartCoroutine(DisplayFinal(coinCount));

        // The trailing 0 keeps zero visible as "0"; for example, 1234567 shows as "1,234,567".
        amountTxt.text = total.ToString("###,###,###,##0");

    }

    IEnumerator StartAnim(int i)
    {
       

        // Coin i appears i*animTime seconds after the call, so with the defaults coin 2 appears at
        // 0.4s.
        float _animTime = animTime * i;

        yield return new WaitForSeconds(_animTime);

        coinObjs[i].SetActive(true);
    }

    IEnumerator DisplayFinal(int i)
    {

        // With 5 coins, the amount appears at 1.0s, one animTime after the last coin at 0.8s.
        float _animTime = animTime * i;

        yield return new WaitForSeconds(_animTime);

        amountObj.SetActive(true);

        isAlpha = true;
    }
}
