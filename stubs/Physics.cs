// Stand-in for the game engine's physics: every active object with a Rigidbody is a car-sized box
// (4.5 m along x, 2 m along z). A fixed step moves each body by its velocity; a pair that starts
// to overlap gets OnCollisionEnter on both, with the relative velocity of their actual motion.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal Vector3 lastPosition;
		internal bool seen;

		internal Vector3 Motion() { return seen ? (transform.position - lastPosition) * (1 / Time.deltaTime) : Vector3.zero; }
	}

	public class Collision {
		public Vector3 relativeVelocity;
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
	}

	public static class Physics {
		const float halfLength = 2.25f, halfWidth = 1f;
		static HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();

		static List<Rigidbody> Bodies() {
			return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList();
		}

		internal static void Step() {
			List<Rigidbody> bodies = Bodies();
			foreach (Rigidbody b in bodies) b.transform.position = b.transform.position + b.velocity * Time.deltaTime;
			HashSet<(Rigidbody, Rigidbody)> now = new HashSet<(Rigidbody, Rigidbody)>();
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					Vector3 d = bodies[i].transform.position - bodies[j].transform.position;
					if (Math.Abs(d.x) >= halfLength * 2 || Math.Abs(d.z) >= halfWidth * 2) continue;
					now.Add((bodies[i], bodies[j]));
					if (!touching.Contains((bodies[i], bodies[j]))) Hit(bodies[i], bodies[j]);
				}
			}
			touching = now;
			foreach (Rigidbody b in bodies) {
				b.lastPosition = b.transform.position;
				b.seen = true;
			}
		}

		static void Hit(Rigidbody a, Rigidbody b) {
			Vector3 relative = a.Motion() - b.Motion();
			Tell(a, relative);
			Tell(b, relative * -1);
		}

		static void Tell(Rigidbody body, Vector3 relativeVelocity) {
			foreach (MonoBehaviour behaviour in body.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				Engine.Call(behaviour, "OnCollisionEnter", new Collision { relativeVelocity = relativeVelocity });
			}
		}

		/// <summary>True when a body other than the one the ray starts in lies ahead within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			foreach (Rigidbody b in Bodies()) {
				Vector3 o = ray.origin - b.transform.position;
				if (Math.Abs(o.x) < halfLength && Math.Abs(o.z) < halfWidth) continue;
				float near = 0, far = maxDistance;
				Slab(o.x, ray.direction.x, halfLength, ref near, ref far);
				Slab(o.z, ray.direction.z, halfWidth, ref near, ref far);
				if (near <= far) return true;
			}
			return false;
		}

		static void Slab(float origin, float direction, float half, ref float near, ref float far) {
			if (Math.Abs(direction) < 1e-6f) {
				if (Math.Abs(origin) > half) near = float.PositiveInfinity;
				return;
			}
			float a = (-half - origin) / direction, b = (half - origin) / direction;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
		}
	}
}
