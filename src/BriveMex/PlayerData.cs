/*
 * Serializable local record of the logged-in player, filled from a player info response. As a
 * streamable asset, its player id and profile image URL identify the avatar to fetch.
 */
using UnityEngine;
using BriveMex.Network;

namespace BriveMex
{
    // for local storage player id
    [System.Serializable]
    public class PlayerData : IStreamableAsset
    {
        public string playerName;
        public string playerId;
        public string playerPassword;
        public float coinRate;
        public double fundBalance;
        public double coinBalance;
        public string currency;
        public string operatorId;
        public string secondaryLoginId;
        public string profileImgUrl;
        public string profileStatus;
        public bool isPendingDisplayName;

        /// <summary>
        /// Overwrites only the fields the response carries. The password and secondary login id
        /// keep their current values.
        /// </summary>
        public void CopyFromResponseData(ResponsePlayerInfo _response)
        {
            playerName = _response.player.displayName;
            playerId = _response.player.playerId;
            coinRate = _response.player.coinsRate;
            fundBalance = _response.player.fundBalance;
            coinBalance = _response.player.coinsBalance;
            currency = _response.player.currency;
            operatorId = _response.player.operatorId;

            profileImgUrl = _response.player.pImgUrl;
            profileStatus = _response.player.pMsg;
            isPendingDisplayName = _response.player.isPendingDisplayName;
        }

        public string GetId()
        {
            return playerId;
        }

        public RequestType GetRequestType()
        {
            return RequestType.profileAvatar;
        }

        /// <summary>
        /// The requested type is ignored. The details always pair an empty string with the stored
        /// profile image URL.
        /// </summary>
        public RequestDetails GetRequestAssetDetails(RequestType _type)
        {
            return new RequestDetails(string.Empty, profileImgUrl);
        }
    }
}
