/*
 * Keeps the camera's aspect within fixed landscape and portrait bounds by shrinking its viewport
 * into side or top and bottom bars, and rescales every registered UI canvas to match. Canvases
 * register through SubscribeCanvas, which keeps each canvas's unscaled reference resolution in a
 * parallel list; the two static lists must stay index-aligned, so every removal deletes from both.
 * Update polls the screen size, and on a change OnAspectChanged calls ComputeCameraAspect, sets
 * the viewport, then recomputes each canvas's reference height from its stored original and
 * reapplies safe-area anchors.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Set by the main controller's Awake; while it is null, SubscribeCanvas scales against
	/// Camera.main instead.
	/// </summary>
	public static CameraController instance = null;

	/// <summary>
	/// Only a controller with this set becomes the instance, destroys a competing main camera and
	/// rescales canvases registered before it.
	/// </summary>
	public bool main = false;
	public bool forceCameraSize = false;

	public float cameraSize = 5f;
	public float cameraSize2 = 6f;

	public Camera cam = null;

	private Vector2 landscapeMinAspectRatio = new Vector2(3, 4);
	private Vector2 landscapeMaxAspectRatio = new Vector2(9, 19.5f);

	private Vector2 portraitMinAspectRatio = new Vector2(19.5f, 9);
	private Vector2 portraitLimitMinAspectRatio = new Vector2(16, 9);
	private Vector2 portraitMaxAspectRatio = new Vector2(4, 3);

	/// <summary>
	/// Clamped aspect from ComputeCameraAspect; OnAspectChanged compares it with the real screen
	/// aspect to choose between side bars and top and bottom bars.
	/// </summary>
	private float camAspect = 1;
	/// <summary>
	/// Extra height factor for very tall portrait screens; reset to 1 on each ComputeCameraAspect
	/// call and applied to every canvas reference height.
	/// </summary>
	private static float heightMultiplier = 1;
	public static List<CanvasFix> m_canvases = null;
	public static List<CanvasFix> canvases
	{
		get
		{
			if (m_canvases == null)
			{
				m_canvases = new List<CanvasFix>(10);
			}

			return m_canvases;
		}
	}

	/// <summary>
	/// Reference resolution of each canvas as captured at registration, so each rescale starts from
	/// the unscaled value instead of compounding the previous one.
	/// </summary>
	public static List<Vector2> m_canvasesRect = null;
	public static List<Vector2> canvasesRect
	{
		get
		{
			if (m_canvasesRect == null)
			{
				m_canvasesRect = new List<Vector2>(10);
			}

			return m_canvasesRect;
		}
	}

	/// <summary>
	/// Start at 0, so the first Update with a real screen size always runs OnAspectChanged.
	/// </summary>
	private int prevScreenWidth;
	private int prevScreenHeight;
	private int effectiveScreenWidth;
	private int effectiveScreenHeight;
	public static bool hasSafeArea;

	private float prevSize;

	public bool splash = false;

	public float aspect { get => camAspect; }
	/// <summary>
	/// Position from 0 to 1 of a tall portrait aspect between 9/16 and 9/19.5; keeps its last value
	/// while the aspect is not below 9/16.
	/// </summary>
	public static float afterLimitProportion = 0;
	public static bool afterLimitProportionDone = false;

	void Awake()
	{
		if (forceCameraSize)
		{
			// Computed first so afterLimitProportion is current before it picks the size between
			// cameraSize and cameraSize2.
			float newScreenAspect = (float)Screen.width / (float)Screen.height;
			ComputeCameraAspect(newScreenAspect);
			cam.orthographicSize = Mathf.Lerp(cameraSize, cameraSize2, afterLimitProportion);
		}
		
		if (main)
		{
			if (Camera.main != cam && Camera.main != null)
			{
				Destroy(Camera.main.gameObject);
			}

			instance = this;

			// Walks backwards so RemoveAt does not skip entries; entries that compare equal to
			// null, as destroyed Unity objects do, are dropped from both lists.
			for (int i = canvases.Count - 1; i >= 0 ; i--)
			{
				if (canvases[i] != null)
				{
					// Example: a stored height of 1920, heightMultiplier 1 and a viewport height
					// of 0.8 give a reference height of 1920 / 0.8 = 2400.
					canvases[i].canvasScaler.referenceResolution = new Vector2(canvases[i].canvasScaler.referenceResolution.x, heightMultiplier * canvasesRect[i].y / cam.rect.height);
					FixSafeArea(canvases[i]);
				}
				else
				{
					canvases.RemoveAt(i);
					canvasesRect.RemoveAt(i);
				}
			}
		}

		// Computed once here; Update does not recompute it.
		hasSafeArea = HaveSafeArea();
		// Runs the first resize at once so the viewport and canvases are set before the first
		// frame.
		Update();
	}

    public static void FixSafeArea(CanvasFix _canvas)
    {
        if (_canvas.safeContent == null)
            return;

        Rect safeArea = Screen.safeArea;
        
        // Converts the safe area into normalized anchors, measured from the bottom of the canvas as
        // the safe area is.
        Vector2 anchorMin = new Vector2(0, safeArea.position.y);

        // x runs from 0 to the full width, so horizontal anchors are always 0 to 1. Example:
        // canvas height 2400 and a safe area at y 100, height 2200 give vertical anchors of about
        // 0.042 to 0.958.
        Vector2 anchorMax = new Vector2(_canvas.canvas.pixelRect.width, safeArea.position.y + safeArea.size.y);
        anchorMin.x /= _canvas.canvas.pixelRect.width;
        anchorMin.y /= _canvas.canvas.pixelRect.height;
        anchorMax.x /= _canvas.canvas.pixelRect.width;
        anchorMax.y /= _canvas.canvas.pixelRect.height;

        foreach (RectTransform srf in _canvas.safeContent)
            if (srf != null)
            {
                srf.anchorMin = anchorMin;

                srf.anchorMax = anchorMax;
            }
    }

	public static void SubscribeCanvas(CanvasFix _canvas)
	{
		canvases.Add(_canvas);

		// Must be recorded at the same index as the canvas and before the resolution below is
		// overwritten.
		canvasesRect.Add(_canvas.canvasScaler.referenceResolution);

		if (instance != null)
		{
            _canvas.canvasScaler.referenceResolution = new Vector2(_canvas.canvasScaler.referenceResolution.x, heightMultiplier * _canvas.canvasScaler.referenceResolution.y / instance.cam.rect.height);
            FixSafeArea(_canvas);
		}
		else
		{
            // Without an instance no safe-area anchors are set; a later Awake of the main
            // controller recomputes height and anchors from the stored value.
            _canvas.canvasScaler.referenceResolution = new Vector2(_canvas.canvasScaler.referenceResolution.x, heightMultiplier * _canvas.canvasScaler.referenceResolution.y / Camera.main.rect.height);
        }

        // The scaler is enabled only once its reference resolution is corrected.
        _canvas.canvasScaler.enabled = true;
    }

    public static void UnsubscribeCanvas(CanvasFix _canvas)
    {
		if (canvases.Contains(_canvas))
		{
			// Taken before removal so the matching entry in canvasesRect can be dropped too.
			int index = canvases.IndexOf(_canvas);
			
			canvases.Remove(_canvas);
			canvasesRect.RemoveAt(index);
		}
    }

	void Update()
	{
		if (prevScreenWidth != Screen.width || prevScreenHeight != Screen.height)
		{
			prevScreenWidth = Screen.width;
			prevScreenHeight = Screen.height;

			// A zero side would divide by zero in OnAspectChanged; the stored size still updates,
			// so the next real size triggers it.
			if (prevScreenWidth > 0 && prevScreenHeight > 0)
				OnAspectChanged();
		}

		if (prevSize != Camera.main.orthographicSize)
		{
			prevSize = Camera.main.orthographicSize;
		}
	}

	private void OnAspectChanged()
	{
		float newScreenAspect = (float)prevScreenWidth / (float)prevScreenHeight;
		ComputeCameraAspect(newScreenAspect);
		// True when the screen is wider than the allowed aspect, so the viewport narrows with side
		// bars; otherwise it is shortened with top and bottom bars, and an equal aspect gives the
		// full rect.
		bool limit = newScreenAspect > camAspect;

		Rect rect = new Rect();

		// Example: 2400x1080 gives 2.222, clamped to 2.1667, so fix is 0.975, width 0.975 and x
		// 0.0125; 1080x2400 gives 0.45, clamped up to 0.4615, so height is 0.975 and y 0.0125.
		float fix = limit ? camAspect / newScreenAspect : newScreenAspect / camAspect;
		rect.width = limit ? fix : 1f;
		rect.height = limit ? 1f : fix;

		rect.x = limit ? (1f - fix) * 0.5f : 0;
		rect.y = limit ? 0 : (1f - fix) * 0.5f;

		effectiveScreenWidth = (int)(rect.width * prevScreenWidth);
		effectiveScreenHeight = (int)(rect.height * prevScreenHeight);

		cam.rect = rect;

		for (int i = canvases.Count - 1; i >= 0; i--)
		{
			if (canvases[i] != null)
			{
				canvases[i].canvasScaler.referenceResolution = new Vector2(canvases[i].canvasScaler.referenceResolution.x, heightMultiplier * canvasesRect[i].y / cam.rect.height);
				FixSafeArea(canvases[i]);
			}
			else
			{
				canvases.RemoveAt(i);
				canvasesRect.RemoveAt(i);
			}
		}
	}

	private void ComputeCameraAspect(float screenAspect)
	{
		// An aspect above 1 is wide; it is clamped between 4/3 and 19.5/9.
		bool landscape = screenAspect > 1;
		// Reset so a landscape or ordinary portrait aspect never keeps a multiplier left over from
		// a taller screen.
		heightMultiplier = 1;

		if(landscape)
		{
			float min = landscapeMinAspectRatio.y / landscapeMinAspectRatio.x;
			float max = landscapeMaxAspectRatio.y / landscapeMaxAspectRatio.x;

			camAspect = Mathf.Clamp(screenAspect, min, max);
		}
		else
		{
			// Portrait bounds are 9/19.5 (about 0.4615) to 3/4, and 9/16 (0.5625) marks where
			// extra height scaling starts.
			float min = portraitMinAspectRatio.y / portraitMinAspectRatio.x;
			float max = portraitMaxAspectRatio.y / portraitMaxAspectRatio.x;
			float min2 = portraitLimitMinAspectRatio.y / portraitLimitMinAspectRatio.x;

			camAspect = Mathf.Clamp(screenAspect, min, max);

			if (camAspect < (portraitLimitMinAspectRatio.y / portraitLimitMinAspectRatio.x))
			{
				// Example: camAspect 0.5 gives heightMultiplier 0.5625 / 0.5 = 1.125 and
				// afterLimitProportion (0.5 − 0.5625) / (0.4615 − 0.5625) ≈ 0.62.
				heightMultiplier = (portraitLimitMinAspectRatio.y / camAspect) / portraitLimitMinAspectRatio.x;
                afterLimitProportion = Mathf.InverseLerp(min2, min, camAspect);
				// This class never clears the flag once it is set.
				afterLimitProportionDone = true;
            }
		}

	}

	/// <summary>
	/// Compares the safe area with the screen along the long side for the Portrait and Landscape
	/// values only; any other orientation value returns false.
	/// </summary>
	public static bool HaveSafeArea()
	{
		if (Screen.orientation == ScreenOrientation.Portrait)
		{
			if (Screen.height != Screen.safeArea.height)
			{
				return true;
			}
		}
		else if (Screen.orientation == ScreenOrientation.Landscape)
		{
			if (Screen.width != Screen.safeArea.width)
			{
				return true;
			}
		}

		return false;
	}
}
