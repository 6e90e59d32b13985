using System.Collections.Generic;

namespace BriveMex.Lobby.Gift
{
    /// <summary>
    /// Stack up quest base groupped by name
    /// and ready to be skin replaced 
    /// </summary>
    public class GiftGameData
    {
        /// <summary>
        /// Parent referral use for group up
        /// </summary>
        public string key;
        /// <summary>
        /// Grouping key. A group holds all gifts sharing this code, and key is the first gift's
        /// name.
        /// </summary>
        public string bonusCode;
        public List<GiftData> miniQuestDataList;
    }
}
