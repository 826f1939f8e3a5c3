// Part of the engine's stand-in (UnityEngine): Camera, Canvas, renderers, materials, sprites, textures and particle systems. Nothing is drawn: they hold what is set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_orthographicSize = 5f;
		Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public Rect rect { get { return m_rect; } set { m_rect = value; } }
		internal float aspect { get { return (m_rect.width * Screen.width) / (m_rect.height * Screen.height); } }

		// The first enabled camera of the scene.
		public static Camera main
		{
			get
			{
				// No tag is checked, so any active, enabled camera can be returned, unlike the
				// engine, which looks only at cameras tagged MainCamera.
				foreach (GameObject go in EngineHost.AllGameObjects())
				{
					if (!go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Orthographic: the screen point maps onto the camera's view, z is the distance in front of it.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float px = m_rect.x * Screen.width, py = m_rect.y * Screen.height;
			float pw = m_rect.width * Screen.width, ph = m_rect.height * Screen.height;
			float nx = (position.x - px) / pw * 2f - 1f;
			float ny = (position.y - py) / ph * 2f - 1f;
			var local = new Vector3(nx * m_orthographicSize * aspect, ny * m_orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Canvas : Behaviour
	{
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public void SetColor(string name, Color value) { m_colors[name] = value; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}

	public class Renderer : Component
	{
		Material m_material;
		bool m_enabled = true;
		int m_sortingOrder;
		string m_sortingLayerName = "Default";

		// The renderer's own material, made on first use, as the engine does.
		public Material material
		{
			get
			{
				if (m_material == null) m_material = new Material { name = name + " (Instance)" };
				return m_material;
			}
		}
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
		public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		Sprite m_sprite;
		Color m_color = Color.white;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
	}

	public class Sprite : Object { }

	public class Texture2D : Object { }

	public class ParticleSystem : Component
	{
		internal bool m_emissionEnabled = true;
		internal bool m_playing;

		public struct EmissionModule
		{
			readonly ParticleSystem m_system;
			internal EmissionModule(ParticleSystem system) { m_system = system; }
			public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		/// <summary>
		/// Only this system is marked playing, whereas the engine's Play also starts the child
		/// systems by default.
		/// </summary>
		public void Play() { m_playing = true; }
	}
}
