// Part of the engine's stand-in (UnityEngine.EventSystems): EventSystem, PointerEventData and the drag/click handler interfaces.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }
	}

	public class PointerEventData
	{
		public enum InputButton { Left = 0 }

		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }
		// Set by the host (in the engine, the camera of the raycast that the press hit).
		public Camera pressEventCamera { get; set; }
	}
}
