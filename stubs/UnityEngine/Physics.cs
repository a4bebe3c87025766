// Part of the stand-in for the Unity engine: colliders, rigid bodies, rays, triggers and layers (boxes only; see Step and RaycastAll).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// The object's tag, as the engine's Component.tag (so a view can tag the object its collider is on).
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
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
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// One step of the frame loop: non-kinematic rigid bodies move by their velocity (no gravity, no collisions); then each pair of
		// enabled colliders of active objects whose boxes start to overlap, one a trigger and one on an object with a Rigidbody, gets
		// OnTriggerEnter(the other collider) sent to both objects.
		internal static void Step(float time)
		{
			GameObject[] live = Engine.objects.Where(o => o.activeInHierarchy).ToArray();
			Rigidbody[] bodies = live.SelectMany(g => g.components.OfType<Rigidbody>()).ToArray();
			foreach (Rigidbody r in bodies.Where(r => !r.isKinematic))
				r.transform.position += r.velocity * time;
			Collider[] all = bodies.Length == 0 ? new Collider[0] : live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in all.Where(c => c.GetComponent<Rigidbody>() != null))
				foreach (Collider b in all)
					if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && !now.Contains((b, a)) && Overlap(a.bounds, b.bounds))
						now.Add((a, b));
			foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToArray())
			{
				a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
			}
			touching = now;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) * 2f <= a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2f <= a.size.y + b.size.y
				&& Math.Abs(a.center.z - b.center.z) * 2f <= a.size.z + b.size.z;
		}

		// The enabled colliders of active objects whose box the ray crosses within distance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in Engine.objects.Where(o => o.activeInHierarchy))
				foreach (Collider c in g.components.OfType<Collider>().Where(c => c.enabled))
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
