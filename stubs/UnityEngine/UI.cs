// Part of the engine's stand-in (UnityEngine.UI and the UI module): Text, Image, CanvasGroup, ScrollRect, CanvasScaler, layout groups and RectTransformUtility. They hold their values; the host prints the texts.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		float m_alpha = 1f;
		bool m_interactable = true;

		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
	}

	public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4, MiddleRight = 5 }

	public class RectOffset
	{
		public int left { get; set; }
	}

	public static class RectTransformUtility
	{
		// The screen point on the rect's plane, in the rect's local space (with no camera: an overlay canvas in screen pixels).
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			world.z = rect.position.z;
			localPoint = rect.worldToLocalMatrix.MultiplyPoint(world);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		string m_Text = "";
		TextAnchor m_alignment = TextAnchor.UpperLeft;
		bool m_bestFit;
		bool m_richText = true;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public TextAnchor alignment { get { return m_alignment; } set { m_alignment = value; } }
		public bool resizeTextForBestFit { get { return m_bestFit; } set { m_bestFit = value; } }
		public bool supportRichText { get { return m_richText; } set { m_richText = value; } }
	}

	public class Image : Graphic
	{
		Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class CanvasScaler : MonoBehaviour
	{
		Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		float m_MatchWidthOrHeight;

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public class HorizontalLayoutGroup : LayoutGroup { }

	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		Vector2 m_Velocity;

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		// Nothing is drawn, so there is no content to move: the handlers are there for the scripts to override.
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
