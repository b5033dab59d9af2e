// Stand-in for the Unity engine, not Unity itself: box colliders tested as axis-aligned bounds,
// raycasts, and the enter messages of overlapping colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Finds enabled colliders on active objects, casts rays against their boxes and sends enter
	/// messages when two begin to overlap.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3()); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		/// <summary>
		/// Position plus center only: unlike Unity, the box ignores the object's scale and
		/// rotation.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Stored only; unlike Unity, nothing here moves a body by its velocity.
		/// </summary>
		public Vector3 velocity;
	}

	public class MeshRenderer : Component { }

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		internal static IEnumerable<Collider> Colliders()
		{
			return PlayerLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		/// <summary>The nearest collider on the ray within maxDistance; a collider that holds the origin is passed over.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x / length, direction.y / length, direction.z / length };
			foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				Bounds b = c.bounds;
				float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
				float enter = 0, exit = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					inside &= o[i] > lo[i] && o[i] < hi[i];
					if (Math.Abs(d[i]) < 1e-6f)
					{
						if (o[i] < lo[i] || o[i] > hi[i]) enter = float.MaxValue;
						continue;
					}
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (!inside && enter <= exit && enter < nearest)
				{
					nearest = enter;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		/// <summary>Sends OnTriggerEnter, or OnCollisionEnter when neither is a trigger, to both objects of each pair that begins to overlap.</summary>
		internal static void Simulate()
		{
			var colliders = Colliders().ToList();
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Any pair gets messages here, while Unity needs a Rigidbody on at least one
					// of them; only enter is sent, never stay or exit.
					if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
					touching.Add((a, b));
					if (s_touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						PlayerLoop.Send(a.gameObject, "OnTriggerEnter", b);
						PlayerLoop.Send(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						PlayerLoop.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						PlayerLoop.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			s_touching = touching;
		}
	}
}
