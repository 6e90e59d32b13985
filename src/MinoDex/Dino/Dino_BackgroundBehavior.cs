/*
 * Sets up the map background: it spawns the chosen prefab into the canvas, hides the loading
 * canvas and shows only the matching secondary background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_BackgroundBehavior : MonoBehaviour
    {
        public CanvasGroup canvas;
        public GameObject[] bgPrefab;
        public GameObject[] bg2;
        public GameObject canvasLoading;

        public void CreateBg(int mapId)
        {
            Debug.Log("MAP id " + mapId);
            GameObject newBg = Instantiate(bgPrefab[mapId], canvas.transform);
            newBg.transform.localPosition = Vector3.zero;
            newBg.transform.localRotation = Quaternion.identity;
            newBg.transform.localScale = Vector3.one;
            canvasLoading.SetActive(false);

            for (int i = 0; i < bg2.Length; i++)
            {
                bg2[i].SetActive(false);
            }

            // mapId is used as an index into both bgPrefab and bg2, so it must be a valid index in
            // both arrays or an IndexOutOfRangeException is thrown.
            bg2[mapId].SetActive(true);
        }
    }
}
