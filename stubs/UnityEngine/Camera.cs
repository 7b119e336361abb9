// Stand-in for the Unity engine's cameras and physics queries: orthographic cameras looking along +z,
// and rays that hit the colliders whose bounds they cross.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 rel = position - transform.position;
			return new Vector3(rel.x / (2 * orthographicSize * aspect) + 0.5f, rel.y / (2 * orthographicSize) + 0.5f, rel.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));
			return new Ray(origin, Vector3.forward);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Unity gives a collider's bounds from its shape; a plain Collider here has zero size, so
		/// a ray hits it only when it passes exactly through its x and y.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>
		/// The colliders on active objects that a ray along the view axis crosses, nearest first.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled) continue;
				Bounds b = c.bounds;
				if (ray.origin.x < b.min.x || ray.origin.x > b.max.x || ray.origin.y < b.min.y || ray.origin.y > b.max.y || b.max.z < ray.origin.z) continue;
				hits.Add(new RaycastHit { collider = c, distance = Mathf.Max(0, b.min.z - ray.origin.z) });
			}
			// Unity returns these hits in no set order; this stub sorts them by distance.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
