/*
 * Each frame, maps the screen's width-to-height ratio onto an orthographic camera size. It also
 * switches the canvas scaler between width and height matching.
 */
using UnityEngine;
using UnityEngine.UI;


public class AspectRatioCorrector : MonoBehaviour {

    public Camera cam;
    public float referenceSize;
    public float inflexSize;

    public int startingWidth;
    public int startingLength;

    public int inflexWidth;
    public int inflexLength;

    public CanvasScaler canvasScaler;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        
        float aspect = (float)Screen.width / (float)Screen.height;
        float min_aspect = (float)startingWidth / (float)startingLength;
        float max_aspect = (float)inflexWidth / (float)inflexLength;
        float value = Mathf.Clamp(aspect, min_aspect, max_aspect);

        // h is 0 at the starting ratio and 1 at the inflex ratio, and it is not clamped here.
        // Mathf.Lerp clamps it to 0..1 instead. For example, min 0.5, max 0.75 and aspect 0.625
        // give h 0.5, a size halfway between the two.
        float h = (aspect - min_aspect) / (max_aspect - min_aspect);

        float new_orthographicSize = Mathf.Lerp(referenceSize, inflexSize, h);

        if (cam.orthographicSize != new_orthographicSize) {

            // At exactly the inflex ratio neither branch runs, so the previous match value stays.
            if (aspect > max_aspect) {
                canvasScaler.matchWidthOrHeight = 1f;
            } else if (aspect < max_aspect) {
                canvasScaler.matchWidthOrHeight = 0.0f;
            }

            cam.orthographicSize = new_orthographicSize;
        }

    }
}
