// Stand-in for the Unity engine: renderers, mesh filter, particle system and camera (state only, nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly Dictionary<string, int> s_LayerIds = new Dictionary<string, int> { { "Default", 0 } };

		Material[] m_Materials = new Material[0];
		int m_MaterialOwner;
		string m_SortingLayerName = "Default";

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here visible only means enabled and active in the hierarchy, whereas Unity's isVisible
		/// is true only while some camera actually renders the object.
		/// </summary>
		public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
		public int sortingOrder { get; set; }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;

		public string sortingLayerName
		{
			get => m_SortingLayerName;
			set
			{
				m_SortingLayerName = value ?? "Default";
				// In this stub, a name not seen before becomes a layer numbered by the count of
				// names so far (the first new one gets 1), whereas Unity has only the sorting
				// layers defined in the project.
				if (!s_LayerIds.ContainsKey(m_SortingLayerName)) s_LayerIds[m_SortingLayerName] = s_LayerIds.Count;
			}
		}
		public int sortingLayerID
		{
			get => s_LayerIds[m_SortingLayerName];
			set
			{
				m_SortingLayerName = "Default";
				foreach (var kv in s_LayerIds) if (kv.Value == value) m_SortingLayerName = kv.Key;
			}
		}

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { m_Materials = new[] { value }; m_MaterialOwner = 0; }
		}
		public Material material
		{
			get { OwnMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; m_MaterialOwner = GetInstanceID(); }
		}
		public Material[] materials
		{
			get { OwnMaterials(); return (Material[])m_Materials.Clone(); }
		}

		// The first read of material(s) gives this renderer its own copies, as in the engine (a clone made by Instantiate copies again).
		void OwnMaterials()
		{
			if (m_MaterialOwner == GetInstanceID()) return;
			m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m));
			m_MaterialOwner = GetInstanceID();
		}

		/// <summary>
		/// The block is ignored here, whereas Unity applies its values when drawing this renderer.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }

		internal virtual Bounds? LocalBounds => null;

		public Bounds bounds
		{
			get
			{
				Bounds? local = LocalBounds;
				if (local == null || transform == null) return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
				Vector3 c = local.Value.center, e = local.Value.extents;
				Vector3 min = default, max = default;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z)));
					min = i == 0 ? p : new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = i == 0 ? p : new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				var b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		internal override Bounds? LocalBounds => sprite != null ? sprite.bounds : (Bounds?)null;
	}

	public sealed class MeshRenderer : Renderer
	{
		internal override Bounds? LocalBounds => GetComponent<MeshFilter>()?.sharedMesh?.bounds;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool autodestruct { get; set; }
	}

	// Nothing is simulated: a played system counts as playing until its duration and particle lifetime have passed (looping: until stopped).
	public sealed class ParticleSystem : Component
	{
		float m_Start = Time.time;
		bool m_Playing = true;

		const float Duration = 5f;
		float m_StartLifetime = 5f;
		public bool loop { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startRotation { get; set; }
		public float emissionRate { get; set; } = 10f;
		public float playbackSpeed { get; set; } = 1f;
		/// <summary>
		/// Always 0 here, whereas Unity counts the live particles.
		/// </summary>
		public int particleCount => 0;

		float Elapsed => (Time.time - m_Start) * playbackSpeed;
		public bool isPlaying => m_Playing && (loop || Elapsed < Duration + m_StartLifetime);
		public float time => !m_Playing ? 0f : loop ? Elapsed % Duration : Math.Min(Elapsed, Duration);

		public void Play() { if (!isPlaying) { m_Start = Time.time; m_Playing = true; } }
		public void Stop() { m_Playing = false; }
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }

		public MainModule main => new MainModule(this);

		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			/// <summary>
			/// Only a constant is kept, whereas Unity's MinMaxCurve can also hold curves and random
			/// ranges.
			/// </summary>
			public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value.constant; }
			public MinMaxCurve startSpeed { get => m_System.startSpeed; set => m_System.startSpeed = value.constant; }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct Particle
		{
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public Vector3 velocity { get; set; }
		}
	}

	public sealed class Camera : Behaviour
	{
		float? m_Aspect;

		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// Fixed at Unity's default of 60 degrees, with no settable field of view here.
		/// </summary>
		const float FieldOfView = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public bool allowHDR { get; set; }

		int PixelWidth => (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width);
		public int pixelHeight => (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height);
		public float aspect { get => m_Aspect ?? (pixelHeight == 0 ? 1f : (float)PixelWidth / pixelHeight); set => m_Aspect = value; }

		/// <summary>
		/// Draws nothing here, whereas Unity renders the camera's view at once.
		/// </summary>
		public void Render() { }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float ox = (targetTexture != null ? 0f : Screen.width * rect.x), oy = (targetTexture != null ? 0f : Screen.height * rect.y);
			float nx = (p.x - ox) / PixelWidth * 2f - 1f, ny = (p.y - oy) / pixelHeight * 2f - 1f;
			float h = orthographic ? orthographicSize : p.z * (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3(nx * h * aspect, ny * h, p.z));
		}
	}
}
