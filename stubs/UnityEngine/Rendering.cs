// Stands in for the Unity engine: cameras, renderers, materials, textures and the other drawing types. Nothing is
// drawn; they keep the values they are given, and a camera turns screen points into rays and world points back.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Depth = 3
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float farClipPlane { get; set; } = 1000f;
		public CameraClearFlags clearFlags { get; set; }

		// The enabled camera tagged MainCamera, or else the first enabled camera of an active object.
		public static Camera main
		{
			get
			{
				Camera kFirst = null;
				foreach (Object o in Engine.FindObjectsOfType(typeof(Camera)))
				{
					Camera kCamera = (Camera)o;
					if (!kCamera.enabled)
						continue;
					if (kCamera.gameObject.tag == "MainCamera")
						return kCamera;
					if (kFirst == null)
						kFirst = kCamera;
				}
				return kFirst;
			}
		}

		public void Render()
		{
		}

		// A perspective camera looking down its forward axis; fieldOfView is the vertical angle of the screen.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float fTan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 v = new Vector3((2f * position.x / Screen.width - 1f) * fTan * Screen.width / Screen.height, (2f * position.y / Screen.height - 1f) * fTan, 1f);
			return new Ray(transform.position, transform.TransformDirection(v));
		}

		// The screen point in pixels, z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float fTan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 v = transform.InverseTransformPoint(position);
			return new Vector3((v.x / (v.z * fTan * Screen.width / Screen.height) + 1f) * Screen.width * 0.5f, (v.y / (v.z * fTan) + 1f) * Screen.height * 0.5f, v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = transform.InverseTransformPoint(position);
			return new Vector3(0.5f + v.x / Screen.width, 0.5f + v.y / Screen.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.TransformPoint(new Vector3((position.x - 0.5f) * Screen.width, (position.y - 0.5f) * Screen.height, position.z));
		}
	}

	public class Renderer : Component
	{
		Material[] m_akMaterials = new Material[0];

		public bool enabled { get; set; } = true;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Material[] sharedMaterials
		{
			get { return m_akMaterials; }
			set { m_akMaterials = value ?? new Material[0]; }
		}

		public Material[] materials
		{
			get { return m_akMaterials; }
			set { m_akMaterials = value ?? new Material[0]; }
		}

		public Material sharedMaterial
		{
			get { return m_akMaterials.Length > 0 ? m_akMaterials[0] : null; }
			set { m_akMaterials = new Material[] { value }; }
		}

		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class LineRenderer : Renderer
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_dicProperties = new Dictionary<string, object>();

		internal Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }

		public bool HasProperty(string propertyName)
		{
			return m_dicProperties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_dicProperties[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			return m_dicProperties.TryGetValue(propertyName, out object kValue) && kValue is Color c ? c : Color.white;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_dicProperties[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return m_dicProperties.TryGetValue(propertyName, out object kValue) && kValue is float f ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_dicProperties[propertyName] = texture;
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
		}

		// Nothing is drawn here, so there is no GPU memory to give back.
		public void Release()
		{
		}
	}

	public sealed class Mesh : Object
	{
		public int subMeshCount { get; private set; } = 1;

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }
		public float farClipPlane { get; set; }
		public float nearClipPlane { get; set; }
		public float orthographicSize { get; set; }
		public bool orthographic { get; set; }
	}

	public class GUITexture : Behaviour
	{
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
		}

		public int fontSize { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	// Immediate-mode buttons: each OnGUI pass records the labels it draws; a button the host pressed answers true once.
	public class GUI
	{
		internal static readonly List<string> s_ltDrawn = new List<string>();
		internal static string s_strPressed;

		public static GUISkin skin { get; set; } = new GUISkin();

		public static bool Button(Rect position, string text)
		{
			s_ltDrawn.Add(text);
			if (text != s_strPressed)
				return false;
			s_strPressed = null;
			return true;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, text);
		}
	}
}
