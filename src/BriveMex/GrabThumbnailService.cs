/*
 * Downloads a game thumbnail image, saves it as a PNG under the persistent data folder and reports
 * the texture back through a callback. Constructing an instance starts the request through the
 * lobby service manager with this instance as the resolver, and the manager later calls
 * OnDataReceived with the texture. A static list of file names, shared by all instances, marks
 * downloads in flight so the same file is not requested twice at once. The static name helpers
 * build the local path a caller can check for a cached thumbnail.
 */
namespace BriveMex
{
    using System.Collections.Generic;
    using UnityEngine;
    using BriveMex.Network;

    public class GrabThumbnailService : LobbyServiceManager.IServiceDataResolver
    {
        public delegate void OnThumbnailReceived(string _id, Texture2D _tex);
        public OnThumbnailReceived OnThumbnailReceivedCallback;
        private bool isLarge;
        private string gameId = string.Empty;
        private string fileName = string.Empty;
        /// <summary>
        /// Holds file names, not game ids, of downloads in flight. An entry is added in the
        /// constructor and removed when any response reaches OnDataReceived.
        /// </summary>
        public static List<string> processingGameThumbnailId = new List<string>();

        /// <summary>
        /// Captured once when the type is first used, so both paths stay fixed for the rest of the
        /// session.
        /// </summary>
        public static string persistentDataPath = Application.persistentDataPath;
        public static string localResourcesPath = string.Concat(persistentDataPath, "/thumbnails");

        /// <summary>
        /// Service for grabbing game thumbnail to store 
        /// </summary>
        /// <param name="_gameId">Game identity</param>
        /// <param name="_uri">URI of the thumbnail</param>
        /// <param name="_onThumbnailReceived">Callback for received method</param>
        /// <param name="_ignoreDuplicate">Allow to re execute the same call, but not execute the duplicate call for the same file</param>
        public GrabThumbnailService(string _gameId, System.Uri _uri, OnThumbnailReceived _onThumbnailReceived, bool _ignoreDuplicate = false)
        {
            gameId = _gameId;
            OnThumbnailReceivedCallback = _onThumbnailReceived;

            // The file name is everything after the last slash of the URI, so a URI ending in
            // /thumbs/G12_L.png gives G12_L.png.
            fileName = _uri.OriginalString.Substring(_uri.OriginalString.LastIndexOf("/") + 1);

            // When the same file is already downloading, the constructor returns before sending
            // any request, so this instance's callback is never invoked.
            if (!_ignoreDuplicate && processingGameThumbnailId.Contains(fileName))
            {
                return;
            }

            processingGameThumbnailId.Add(fileName);

            // The folder must exist before OnDataReceived writes into it.
            if (!System.IO.Directory.Exists(localResourcesPath))
            {
                System.IO.Directory.CreateDirectory(localResourcesPath);
            }

            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionGrabThumbnail(_uri, this);
        }

        public static string GetThumbnailFullPathFileName(string _gameId, bool _islarge, int _localeId)
        {
            string _filename = GetThumbnailFileName(_gameId, _islarge, _localeId);
            string _fullPath = localResourcesPath + "/" + _filename;
            return _fullPath;
        }

        public static string GetThumbnailFileName(string _gameId, bool _islarge, int _localeId)
        {
            string _localeResolver = string.Empty;
            // Locale 0 adds nothing, 1 adds _CN and any other id adds nothing; the large flag then
            // appends _L, so G12, large, locale 1 gives G12_CN_L.png.
            if (_localeId == 0)
            {
                _localeResolver += string.Empty;
            }
            if (_localeId == 1)
            {
                _localeResolver += "_CN";
            }

            if (_islarge)
            {
                _localeResolver += "_L";
            }

            string _file = string.Concat(_gameId + _localeResolver, ".png");
            return _file;
        }

        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // Remove processing indicator
            processingGameThumbnailId.Remove(fileName);

            if (_serviceType == LobbyServiceAPI.grabThumbnail)
            {
                Texture2D _tex = (Texture2D)_response;
                _tex.filterMode = FilterMode.Bilinear;

                string _localFilePath = localResourcesPath + "/" + fileName;
                // An existing file is kept rather than overwritten, while the fresh texture is
                // still passed to the callback.
                if (!System.IO.File.Exists(_localFilePath))
                {
                    System.IO.File.WriteAllBytes(_localFilePath, _tex.EncodeToPNG());
                }

                if (OnThumbnailReceivedCallback != null)
                {
                    // The callback receives the game id given to the constructor, not the file
                    // name taken from the URI.
                    OnThumbnailReceivedCallback(gameId, _tex);
                }

                _resolveResult = true;
            }

            _resolveResult = true;
        }
    }
}
