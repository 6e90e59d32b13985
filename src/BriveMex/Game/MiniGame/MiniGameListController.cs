/*
 * Builds the list of mini-game thumbnails and acts as the parent that other mini-game UI looks up.
 * Identify registers this object's RectTransform with the game manager, or hides the object when
 * mini-games are off. InitMiniGameList then spawns one downloader per game into the radial menu.
 * GetRoom lets callers find a spawned downloader by game id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Game.MiniGame;

namespace BriveMex.Game.MiniGame
{
    public class MiniGameListController : MonoBehaviour
    {
        [SerializeField]
        private GameObject          thumbnailPrefab = null;
        [SerializeField]
        private RadialMenuController miniGameMenu   = null;

        private BaseGameListController      gameListController   = null;
        private List<GameData>          gameDataList        = null;
        private MiniGameRoomDownloader[]    downloaderList      = null;
             
        /// <summary>
        /// Does nothing when the manager is not alive. When it is, the registered RectTransform is
        /// what MiniGameRoom reads to attach itself under a thumbnail.
        /// </summary>
        public void Identify()
        {
            if (ValbeTiaGameManager.IsAlive)
            {
                if (ValbeTiaGameManager.Instance.IsMiniGameAvailable)
                {
                    ValbeTiaGameManager.mLobbyProxyConnManager.ConnectProxy();
                    ValbeTiaGameManager.Instance.MiniGameButtonParent = GetComponent<RectTransform>();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void RemoveIdentity()
        {
            // Clears the registration only when Identify could have set it, and leaves the
            // manager's value alone otherwise.
            if (ValbeTiaGameManager.IsAlive && ValbeTiaGameManager.Instance.IsMiniGameAvailable)
            {
                ValbeTiaGameManager.Instance.MiniGameButtonParent = null;
            }
        }

        public void InitMiniGameList(BaseGameListController _gameListController, List<GameData> _miniGameList)
        {
            gameListController      = _gameListController;
            // Copies the caller's list, so later changes to it cannot shift the indices used by
            // the menu.
            gameDataList            = new List<GameData>(_miniGameList);
            downloaderList          = new MiniGameRoomDownloader[gameDataList.Count];

            miniGameMenu.InitRadialMenu(gameDataList.Count);

            for (int i = 0; i < gameDataList.Count; i++)
            {
                // The prefab must carry a MiniGameRoomDownloader, because its component is used
                // right away with no null check.
                GameObject go   = Instantiate(thumbnailPrefab, transform);

                downloaderList[i]   = go.GetComponent<MiniGameRoomDownloader>();
                downloaderList[i].Init(gameListController, gameDataList[i]);
                miniGameMenu.AddItem(i, downloaderList[i].gameObject);
            }
        }

        public void DoGameRoomClicked(GameAssetState _assetState, GameData _currentGameData)
        {
        }

        /// <summary>
        /// Scans in order and returns the first downloader whose RoomId equals the id, or null.
        /// downloaderList stays null until InitMiniGameList runs.
        /// </summary>
        public MiniGameRoomDownloader GetRoom(string _id)
        {
            for (int i = 0; i < downloaderList.Length; i++)
            {
                if (downloaderList[i].RoomId == _id)
                {
                    return downloaderList[i];
                }
            }

            return null;
        }
    }
}
