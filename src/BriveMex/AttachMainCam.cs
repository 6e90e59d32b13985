/*
 * Points the Canvas on this object at the first Camera found in the scene when AttachCam is
 * called; nothing changes if either is missing or if Start has not run yet.
 */
using UnityEngine;

namespace BriveMex
{
    public class AttachMainCam : MonoBehaviour
    {
        Camera cam;
        Canvas canvasLoading;

        void Awake()
        {
        }

        void Start()
        {
            canvasLoading = GetComponent<Canvas>();
        }

        public void AttachCam()
        {
            cam = FindObjectOfType<Camera>();
            if (cam != null && canvasLoading != null)
            {
                canvasLoading.worldCamera = cam;
            }
        }
    }
}
