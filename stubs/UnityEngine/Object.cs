// Stands in for the Unity engine, which these machines lack: not Unity, only the members the
// game's scripts call. The scene is a plain list of root objects; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Copies a GameObject with its children into the scene as "Name(Clone)", active.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name = original.name + "(Clone)";
			GameObject.sceneObjects.Add(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			GameObject.sceneObjects.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// The scene: its root objects. The host empties it to load another scene.
		/// </summary>
		public static List<GameObject> sceneObjects = new List<GameObject>();
		public bool active = true;
		public Transform transform;
		List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = GetComponent<Transform>();
		}

		/// <summary>
		/// The scene files are not part of the project, so a missing object is made blank.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject obj in sceneObjects) {
				if (obj.name == name) {
					return obj;
				}
			}
			GameObject made = new GameObject(name);
			sceneObjects.Add(made);
			return made;
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		/// <summary>
		/// Adds a blank component when the object has none of that type.
		/// </summary>
		public T GetComponent<T>() where T : Component, new()
		{
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			T added = new T();
			added.gameObject = this;
			components.Add(added);
			return added;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (Transform child in transform.children) {
				copy.transform.children.Add(child.gameObject.Copy(copy.transform).transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		/// <summary>
		/// Degrees: x pitch, y turn about the vertical, z roll.
		/// </summary>
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>
		/// Follows a path such as "a/b", making blank children where they are missing.
		/// </summary>
		public Transform FindChild(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/')) {
				found = found.Child(part);
			}
			return found;
		}

		Transform Child(string childName)
		{
			foreach (Transform child in children) {
				if (child.gameObject.name == childName) {
					return child;
				}
			}
			Transform made = new GameObject(childName).transform;
			made.parent = this;
			children.Add(made);
			return made;
		}

		public void LookAt(Vector3 point)
		{
			LookAt(point, new Vector3(0f, 1f, 0f));
		}

		/// <summary>
		/// Turns to face the point; the stand-in keeps the roll at 0 whatever the up vector.
		/// </summary>
		public void LookAt(Vector3 point, Vector3 up)
		{
			Vector3 d = point - position;
			float flat = new Vector3(d.x, 0f, d.z).magnitude;
			float degrees = 180f / (float)System.Math.PI;
			eulerAngles = new Vector3(-(float)System.Math.Atan2(d.y, flat) * degrees, (float)System.Math.Atan2(d.x, d.z) * degrees, 0f);
		}

		public void Rotate(float x, float y, float z)
		{
			eulerAngles = eulerAngles + new Vector3(x, y, z);
		}
	}
}
