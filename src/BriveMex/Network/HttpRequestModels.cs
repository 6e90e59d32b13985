/*
 * Plain data classes with public fields, in the shape Unity's JsonUtility reads and writes. The
 * Request* classes suit the post-parameter object that LobbyServiceManager turns into a JSON POST
 * body, and each field name becomes a JSON key exactly as written. The Response* classes are
 * marked Serializable so JsonUtility can fill them when they are nested inside another response.
 * ResponseDetail, with its status and token, is shared by several of the larger responses.
 */
using System;
using UnityEngine;

namespace BriveMex.Network
{
public class RequestFavourite
{
    public string token;
    public string opId;
    public string clientType;
    public string favourites;
}

public class RequestFakeOpLogin
{
    /// <summary>
    /// These fields are capitalised, unlike those in the other request classes, and JsonUtility
    /// copies names as they are, so the JSON keys for this body start with capitals.
    /// </summary>
    public string ProtocolVersion;
    public string SlotId;
    public int Client;
    public string LoginId;
    public int OPId;
}

public class RequestBonusStartAndCompleteQuest
{
    public string token;
    public string opId;
    public string code;
    public string tranId;
}

public class RequestLogout
{
    public string token;
    public string opId;
    public string clientType;
}

public class RequestCashout
{
    public string token;
    public string opId;
    public string clientType;
}

public class RequestUploadProfileImg
{
    public string token;
    public string opId;
    public string clientType;
    public string img;
}

public class RequestUpdatePlayerProfile
{
    public string token;
    public string clientType;
    public string opId;
    public int updAction;
    public string pMsg;
    public string displayName;
}

/// <summary>
/// JsonUtility fills nested objects only when their type is Serializable; without this attribute,
/// details inside ResponseServiceStatus, ResponsePlayerInfo and the other wrappers would stay null.
/// </summary>
[System.Serializable]
public class ResponseDetail
{
    public string description;
    public string description_cn;
    //status : 1 -> register-short-login modal
    //       : 2 -> login failure
    //       : 0 ->success
    public int status;
    public string token;
}

[System.Serializable]
public class ResponseMaintenance
{
    public bool isMaintenance;
    public bool secondaryNameMaintenance;
    public string serverMessage;
}

[System.Serializable]
public class ResponseServiceStatus
{
    public ResponseDetail details;
    /// <summary>
    /// An array, so the server can send several maintenance entries; an absent or empty JSON array
    /// gives an empty or null array here.
    /// </summary>
    public ResponseMaintenance[] maintenance;
}

[System.Serializable]
public class ResponsePlayer
{
    public double coinsBalance;
    public float coinsRate;
    public string currency;
    public string displayName;
    public double fundBalance;
    public bool hasCreatedShortLogin;
    public bool isAgent;
    public bool isPendingDisplayName;
    public string operatorId;
    public string playerId;
    public string pImgUrl;
    public string pMsg;
};

[System.Serializable]
public class ResponseBonus
{
    public int bonusType;  // 1 = surge bonus, 2 = QuestBonus
    public long currTS;
    public long expTS;
    public string code;
    public string set;
    public string tranId; // for quest bonus only
    public string name;
    public string expiryDT;
    public int expireInMinutes;
    public int messageId;
}

[System.Serializable]
public class ResponsePlayerInfo
{
    public ResponseBonus[] bonus;

    public ResponseDetail details;
    public ResponsePlayer player;
}

[System.Serializable]
public class ResponseUploadProfileImg
{
    public ResponseDetail details;
    public ResponsePlayer profile;
}

[System.Serializable]
public class ResponseUpdatePlayerProfile
{
    public ResponseDetail details;
}
}
