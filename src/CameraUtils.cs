/*
 * Perspective helpers that compute the visible height and width of a camera's view at a given z,
 * and the z where a camera must stand to see a given width.
 */
using UnityEngine;

public class CameraUtils {
    public struct CamBounds {
        public float top;
        public float bottom;
    }
    
    public static CamBounds GetCamBounds(Camera cam, float z) {
        var height = GetFrustumHeightAtZ(cam, z);
        CamBounds bounds;
        // Uses the camera's y as the centre of the view, so it assumes the camera is not tilted.
        bounds.top = cam.transform.position.y + height * 0.5f;
        bounds.bottom = cam.transform.position.y - height * 0.5f;
        return bounds;
    }
    
    public static float GetFrustumHeightAtZ(Camera cam, float z) {
        var distance = Mathf.Abs(cam.transform.position.z - z);
        // Uses the vertical field of view: 60 degrees at distance 10 gives 2 × 10 × tan 30°, about
        // 11.55.
        var frustumHeight = 2.0f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return frustumHeight;
    }
    
    public static float GetFrustumWidthAtZ(Camera cam, float z) {
        var height = GetFrustumHeightAtZ(cam, z);
        var width = height * cam.aspect;
        return width;
    }
    
    public static float GetCamZForFrustumWidthAtZ(Camera cam, float z, float width) {
        // Inverts the width formula and places the camera at that distance on the lower-z side:
        // fov 60, aspect 1 and width 11.55 give z = -10 for z = 0.
        var dist = width / (2 * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * cam.aspect);
        var targetCamZ = z - dist;
        return targetCamZ;
    }
}
