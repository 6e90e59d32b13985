/*
 * Remembers which version of a game's thumbnail was last saved on this device, storing it in
 * PlayerPrefs under a key built from the game id, the current locale and the thumbnail size.
 * VerifyVersion records the requested version and compares it with the stored one (-1 when
 * absent). SaveThumbnailVersion later writes that recorded version, so it relies on an earlier
 * VerifyVersion call on the same instance.
 */
using System;
using UnityEngine;

namespace BriveMex.Game
{
    public class ThumbnailData
    {
        private const string KEY_THUMBNAIL = "thumbnail_";

        private int thumbnailVersion = -1;

        public Uri thumbnailDownloadUri;
        public Uri thumbnailLocalUri;
        public string fullPathFileName = string.Empty;
        public bool isLocalExist = false;
        public bool isVersionMatch = false;

        public bool VerifyVersion (string _gameId, int _version, bool _isBigThumbnail)
        {
            thumbnailVersion = _version;
            bool isMatch = thumbnailVersion == PlayerPrefs.GetInt (GetThumbKey (_gameId, _isBigThumbnail), -1);
            return isMatch;
        }

        public void SaveThumbnailVersion (string _gameId, bool _isBigThumbnail)
        {
            PlayerPrefs.SetInt (GetThumbKey (_gameId, _isBigThumbnail), thumbnailVersion);
            PlayerPrefs.Save ();
        }

        private string GetThumbKey (string _gameId, bool _isBigThumbnail)
        {
            string [] componentLocale = new string []
            {
                string.Empty,
                "_CN",
                "_EN",
            };
            // The locale id indexes the three suffixes, so it must be 0 to 2; for example game
            // "abc", locale 2 and a big thumbnail give "thumbnail_abc_EN_L".
            return KEY_THUMBNAIL + _gameId + componentLocale [ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId] + (_isBigThumbnail ? "_L" : string.Empty);
        }
    }
}
