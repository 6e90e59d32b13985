/*
 * Captures a single frame from a camera into a render texture. The camera is pointed at the
 * texture, then a coroutine waits until end of frame and detaches it so the camera renders to the
 * screen again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class CameraRenderTextureHelper : MonoBehaviour
	{

        #region Properties and Member
        [SerializeField] RenderTexture renderTexture = null;
        [SerializeField] Camera targetCamera = null;

        #endregion

        #region Public Function
        public void ExecuteCaptureFrame()
        {
			targetCamera.targetTexture = renderTexture;
			StartCoroutine (ResumeCamera ());
		}

		IEnumerator ResumeCamera()
        {
			// Waiting for end of frame lets this frame's render land in the texture before it is
			// detached.
			yield return new WaitForEndOfFrame ();
			targetCamera.targetTexture = null;
		}

        #endregion
	}
}
