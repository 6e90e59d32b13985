/*
 * Login request bodies with public fields, in the shape JsonUtility serialises into JSON POST
 * payloads.
 */
using UnityEngine;

namespace BriveMex.Network
{
public class RequestPlayerLogin
{
    public string  playerLoginId;
                  
    public string  playerPassword;

    public string appKey;
}

public class RequestGameLogin
{
    public string token;

    public string gameId;

    public int clientType;

    public string opId;

    public string lang;

    public bool isNativeClient;
}
}
