// Project class (was missing): a thumbnail image component that fetches a game's thumbnail through BriveMex.GrabThumbnailService and shows it.
using System;
using System.IO;
using BriveMex;
using BriveMex.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Shows a game's thumbnail on its target object (its own object unless SetThumbnailObject
    /// chose another), on a RawImage there or else an Image. The file comes from the local
    /// thumbnail cache when present, otherwise from the lobby service's thumbnail folder.
    /// </summary>
    public class GrabThumbnailUtility : MonoBehaviour
    {
        private GameObject thumbnailObject;
        private string requestedGameId;
        private bool isCompleted;
        private bool isBigThumbnail;

        public bool IsBigThumbnail { get { return isBigThumbnail; } }

        public bool IsCompleted()
        {
            return isCompleted;
        }

        public void SetThumbnailObject(GameObject target)
        {
            thumbnailObject = target;
        }

        /// <summary>
        /// Requests the thumbnail of gameId in the given size and locale. version is kept by the
        /// caller's data only: the cache is keyed by file name. titleObject, when given, is shown
        /// if the thumbnail cannot be requested, so the room still reads.
        /// </summary>
        public void GrabImageFor(string gameId, int version = 0, bool isBig = false, int localeId = 0, Text titleObject = null)
        {
            requestedGameId = gameId;
            isBigThumbnail = isBig;
            isCompleted = false;

            if (ValbeTiaGameManager.mLobbyServiceManagerHandler == null)
            {
                Debug.LogWarning("GrabThumbnailUtility: no lobby service to fetch the thumbnail of " + gameId);

                if (titleObject != null)
                {
                    titleObject.gameObject.SetActive(true);
                }

                return;
            }

            string fullPath = GrabThumbnailService.GetThumbnailFullPathFileName(gameId, isBig, localeId);
            Uri uri;

            if (File.Exists(fullPath))
            {
                uri = new Uri("file://" + fullPath);
            }
            else
            {
                string baseUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.GetUrlWithServiceType(LobbyServiceAPI.grabThumbnail);
                uri = new Uri(baseUrl + GrabThumbnailService.GetThumbnailFileName(gameId, isBig, localeId));
            }

            new GrabThumbnailService(gameId, uri, OnThumbnailReceived, true);
        }

        private void OnThumbnailReceived(string gameId, Texture2D texture)
        {
            // A reply for an older request, or for a destroyed component, is dropped.
            if (this == null || gameId != requestedGameId || texture == null)
            {
                return;
            }

            GameObject target = thumbnailObject != null ? thumbnailObject : gameObject;
            RawImage rawImage = target.GetComponentInChildren<RawImage>(true);

            if (rawImage != null)
            {
                rawImage.texture = texture;
            }
            else
            {
                Image image = target.GetComponentInChildren<Image>(true);

                if (image != null)
                {
                    image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }

            isCompleted = true;
        }
    }
}
