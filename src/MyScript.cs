/*
 * Logs 0 on Awake, because TryParse fails on the trailing letter and sets number to 0.
 */
using OneSDK;
using OneSDK.StarterPack;
using UnityEngine;
using ValbeTia.Net;

public class MyScript : SlotGameBehaviour
{
	void Awake()
	{
        int number = 0;
        int.TryParse("123A", out number);
        Debug.Log(number);
	}
}
