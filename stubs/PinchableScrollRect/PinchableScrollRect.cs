// Stand-in for the pinch-to-zoom ScrollRect script the profile photo cropper uses (not served by any registry):
// a ScrollRect whose content scale is kept between the zoom limits; pinch gestures do not exist here.
using UnityEngine;
using UnityEngine.UI;

public class PinchableScrollRect : ScrollRect
{
    Camera eventCamera;
    float minZoom = 1f;
    float maxZoom = 1f;

    public void SetCamera(Camera camera)
    {
        eventCamera = camera;
    }

    public void SetMinZoom(float min, float max)
    {
        minZoom = min;
        maxZoom = max;
        if (content != null)
        {
            float scale = Mathf.Clamp(content.localScale.x, minZoom, maxZoom);
            content.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
