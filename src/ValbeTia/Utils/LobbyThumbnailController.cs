/*
 * Keeps a list of thumbnail sprites and finds them by a name built from a game id, an optional
 * "_CN" locale suffix and an optional "_L" large-size suffix. GetThumbnail tries the full name,
 * then for non-English locales the id without the locale suffix, then the "unknown" sprite.
 * GetBlankThumbnail and GetLocalizedThumbnailSet are wrappers over it. DoSorting orders the list
 * with SpriteNameFirst, which ranks names by the part before their first underscore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Utils
{
    public class LobbyThumbnailController : MonoBehaviour
    {
        #region CONSTANT STRING
        public class SpriteNameFirst : Comparer<Sprite>
        {
            /// <summary>
            /// Takes the text before the first underscore; an underscore at index 0 leaves the
            /// whole name. Non-numeric prefixes sort before numeric ones, and numeric ones sort by
            /// value, e.g. "abc" &lt; "9_b" &lt; "10_a".
            /// </summary>
            public override int Compare(Sprite x, Sprite y)
            {
                int firstDelimiterIndex = x.name.IndexOf("_");
                string xNew = firstDelimiterIndex > 0 ? x.name.Substring(0, firstDelimiterIndex) : x.name;
                int secondDelimiterIndex = y.name.IndexOf("_");
                string yNew = secondDelimiterIndex > 0 ? y.name.Substring(0, secondDelimiterIndex) : y.name;

                int i1;
                int i2;
                bool isxNumber = int.TryParse(xNew, out i1);
                bool isyNumber = int.TryParse(yNew, out i2);
                if (isxNumber && !isyNumber)
                    return 1;
                if (!isxNumber && isyNumber)
                    return -1;
                if (isxNumber && isyNumber)
                {
                    if (i1 > i2)
                        return 1;
                    if (i1 < i2)
                        return -1;
                }
                // Reached when both prefixes are non-numeric or equal numbers, e.g. "5_a" and
                // "5_b", and compares the full names by character code.
                return string.Compare(x.name, y.name, StringComparison.Ordinal);
            }
        }
        public const string LONG_THUMB = "_L";
        public const string UNKNOWN = "unknown";

        #endregion

        #region PUBLIC VARS
        public List<Sprite> thumbnailCollection = new List<Sprite>();
        #endregion

        #region PUBLIC FUNCTION
        public void DoSorting()
        {
            Debug.Log("sort the item in the list according to the names");
            thumbnailCollection.Sort(new SpriteNameFirst());
        }

        public void LoadAllByDefault()
        {
            Resources.LoadAll<Sprite>("Need to Update to Correct Path here!");
        }

        public Sprite GetBlankThumbnail(bool useBigOne = false)
        {
            return GetThumbnail(UNKNOWN,useBigOne,LocaleCode.EN);
        }

        public Sprite[] GetLocalizedThumbnailSet(string gameId,bool useBigOne = false)
        {
            // Index 0 holds the English thumbnail and index 1 the Chinese one; either can be null
            // if nothing matches.
            Sprite[] returnedSprites =
            {
                GetThumbnail(gameId, useBigOne, LocaleCode.EN),
                GetThumbnail(gameId, useBigOne, LocaleCode.CN)
            };
            return returnedSprites;
        }

        public Texture2D GetLocalizedThumbnailTexture(string gameId,int version,bool useBigOne = false)
        {
            return null;
        }

        public Sprite GetThumbnail(string gameId,bool useBigOne = false,LocaleCode locale = LocaleCode.EN)
        {
            // EN gets no suffix; every other locale gets "_CN".
            string gameLocalizedID = locale == LocaleCode.EN ? null : "_CN";
            string tempBeforeChange = gameId;

            if (!string.IsNullOrEmpty(gameLocalizedID))
                gameId += gameLocalizedID;

            // For example "slot1" in CN with useBigOne becomes "slot1_CN_L"; an id already ending
            // in "_L" is not extended again.
            if (!gameId.EndsWith(LONG_THUMB) && useBigOne)
                gameId += LONG_THUMB;

            // List.Find returns the first sprite with exactly this name, or null.
            Sprite retSprite = thumbnailCollection.Find(x =>
            {
                return x.name == gameId;
            });
            
            // if the current lang es not set, then also get the non langid one.
            if (retSprite == null)
            {
                // For non-English this retries the bare id, e.g. "slot1_L". For English the full
                // name has already failed, so it goes straight to "unknown".
                string gameIdBlank = gameLocalizedID != null ? tempBeforeChange : UNKNOWN;

                if (!gameIdBlank.EndsWith(LONG_THUMB) && useBigOne)
                    gameIdBlank = gameIdBlank + LONG_THUMB;

                retSprite = thumbnailCollection.Find(x =>
                {
                    return x.name == gameIdBlank;
                });

                if(retSprite == null)
                {
                    Debug.Log("NOT FOUND, doing another recursive search.");
                }
            }
            
            // return unknown as deafult.

            if(retSprite == null)
            {
                string unknownSpriteName = string.Empty;

                // Gives "unknown_L" for large thumbnails and "unknown" otherwise; if neither is in
                // the list, the method returns null.
                unknownSpriteName = UNKNOWN + (useBigOne ? LONG_THUMB : string.Empty);

                return thumbnailCollection.Find(x =>
                {
                    return x.name == unknownSpriteName;
                });
            }
            else
            {
                return retSprite;
            }
        }

        #endregion
    }
}
