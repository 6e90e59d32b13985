// Project class (was missing): the baccarat loading cover shown while connecting and while a scene changes.
using UnityEngine;

namespace CybeTra.Game
{
    /// <summary>
    /// Show covers the screen with the loading art; ShowChangeScene uses the scene-change art
    /// (shown while the next scene loads). Hide removes the cover.
    /// </summary>
    public class LoadingView : MonoBehaviour
    {
        [SerializeField] private GameObject loadingContent;
        [SerializeField] private GameObject changeSceneContent;

        public bool IsShowing { get; private set; }

        public void Show()
        {
            gameObject.SetActive(true);
            loadingContent.SetActive(true);
            changeSceneContent.SetActive(false);
            IsShowing = true;
        }

        public void ShowChangeScene()
        {
            gameObject.SetActive(true);
            loadingContent.SetActive(false);
            changeSceneContent.SetActive(true);
            IsShowing = true;
        }

        public void Hide()
        {
            loadingContent.SetActive(false);
            changeSceneContent.SetActive(false);
            gameObject.SetActive(false);
            IsShowing = false;
        }
    }
}
