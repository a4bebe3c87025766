// Part of the stand-in for the Unity engine: colliders, rigid bodies, rays and layers (rays hit colliders' boxes; no motion is simulated).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		// World-space box of an unrotated collider.
		public override Bounds bounds
		{
			get
			{
				Vector3 a = transform.TransformPoint(center - size * 0.5f), b = transform.TransformPoint(center + size * 0.5f);
				return new Bounds((a + b) * 0.5f, new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), Mathf.Abs(b.z - a.z)));
			}
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
			{
				velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		// The enabled colliders of active objects whose box the ray crosses within distance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in Engine.objects.Where(o => o.activeInHierarchy))
				foreach (Collider c in g.GetComponentsInChildren<Collider>().Where(c => c.gameObject == g && c.enabled))
					if (Cross(ray, c.bounds, out float d) && d <= distance)
						hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d });
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// Where a ray enters a box (0 when it starts inside), by the slabs of its three axes.
		static bool Cross(Ray ray, Bounds box, out float near)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { box.min.x, box.min.y, box.min.z }, size = { box.size.x, box.size.y, box.size.z };
			near = 0f;
			float far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (o[i] < lo[i] || o[i] > lo[i] + size[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (lo[i] + size[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Village", "Mansion", "3d" };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(layers, layerName);
	}
}
