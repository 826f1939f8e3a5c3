using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A canvas that CameraController rescales with the camera's viewport; safeContent is fitted to
/// the screen's safe area.
/// </summary>
public class CanvasFix : MonoBehaviour
{
    public Canvas canvas;
    public CanvasScaler canvasScaler;
    public RectTransform[] safeContent;

    void Awake()
    {
        CameraController.SubscribeCanvas(this);
    }

    void OnDestroy()
    {
        CameraController.UnsubscribeCanvas(this);
    }
}
