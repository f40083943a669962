// Stand-in for the Unity engine's scene objects (not the engine): only what PlaneScript calls, and
// what the player needs to build scene 0. Nothing is rendered: meshes and textures hold what they get.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class GameObject
	{
		public Transform transform = new Transform();
		readonly List<Component> components = new List<Component>();
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {}

	public class Transform
	{
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation.Rotate(new Vector3(0, 0, 1));
		public Vector3 up => rotation.Rotate(new Vector3(0, 1, 0));
	}

	public class Mesh
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		public void RecalculateNormals() {} // normals are a renderer's: nothing to do here
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Texture2D mainTexture;
	}

	public class Texture2D
	{
		public string name;
	}

	public static class Resources
	{
		// A texture named after the path when Resources/<path>.png is beside the program, else null.
		public static object Load(string path, System.Type systemTypeInstance)
		{
			string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture2D { name = path } : null;
		}
	}

	// A perspective camera at position, looking along +Z, with the engine's matrices: camera space
	// looks down -Z, and the projection maps the near and far planes to depths -1 and 1.
	public class Camera
	{
		public static Camera main;
		public Matrix4x4 worldToCameraMatrix, projectionMatrix;
		public Camera(Vector3 position, float fieldOfView, float near, float far)
		{
			worldToCameraMatrix.m = N.Matrix4x4.CreateTranslation(-position.Numerics) * N.Matrix4x4.CreateScale(1, 1, -1);
			float f = 1 / System.MathF.Tan(fieldOfView * System.MathF.PI / 360);
			projectionMatrix.m = new N.Matrix4x4(
				f * Screen.height / Screen.width, 0, 0, 0,
				0, f, 0, 0,
				0, 0, (far + near) / (near - far), -1,
				0, 0, 2 * far * near / (near - far), 0);
		}
	}
}
