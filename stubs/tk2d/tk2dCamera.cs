// Stands in for 2D Toolkit's tk2dCamera and tk2dCameraSettings: the screen extents in world units
// of the orthographic Unity Camera on the same object.
using UnityEngine;

public class tk2dCameraSettings
{
    public enum OrthographicOrigin { BottomLeft, Center }
    public OrthographicOrigin orthographicOrigin = OrthographicOrigin.Center;
}

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
    public tk2dCameraSettings CameraSettings => cameraSettings;
    /// <summary>Another tk2dCamera whose settings this one uses, or null.</summary>
    public tk2dCamera InheritConfig { get; set; }

    /// <summary>The visible rectangle in world units relative to the camera: (0, 0, w, h) with a bottom-left origin, centred on 0 otherwise.</summary>
    public Rect ScreenExtents
    {
        get
        {
            var cam = GetComponent<Camera>();
            float h = cam.orthographicSize * 2f, w = h * cam.aspect;
            var s = InheritConfig != null ? InheritConfig.CameraSettings : CameraSettings;
            return s.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft ? new Rect(0f, 0f, w, h) : new Rect(-w / 2f, -h / 2f, w, h);
        }
    }
}
