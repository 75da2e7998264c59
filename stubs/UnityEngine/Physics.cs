// Stand-in for the engine's physics: forces add up and each fixed step turns them into velocity and
// position (no collision solving); colliders and collisions carry what the host passes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1;
		Vector3 force, torque;

		public void AddForce(Vector3 f) { force += f; }
		public void AddForceAtPosition(Vector3 f, Vector3 at)
		{
			force += f;
			torque += Vector3.Cross(at - transform.position, f);
		}

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += force / mass * dt;
				angularVelocity += torque / mass * dt;
				transform.position += velocity * dt;
				if (angularVelocity.sqrMagnitude > 0)
					transform.rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * dt) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	public static class Physics
	{
		internal static void Step(float dt)
		{
			foreach (var g in Engine.objects.ToList())
				if (!g.destroyed && g.activeInHierarchy) g.GetComponent<Rigidbody>()?.Step(dt);
		}
	}

	public class Collider : Component { public bool enabled = true; public bool isTrigger; }
	public class BoxCollider : Collider { }

	public class CharacterController : Collider
	{
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	/// <summary>What a collision passes to OnCollisionEnter: the other object and the contact points.</summary>
	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Collision(GameObject other, params ContactPoint[] contacts) { gameObject = other; this.contacts = contacts; }
	}

	public struct RaycastHit { }

	public struct LayerMask
	{
		static readonly Dictionary<string, int> names = new Dictionary<string, int>();
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>Stand-in helper: the scene declares its layer names.</summary>
		public static void Declare(string name, int layer) { names[name] = layer; }
		public static int NameToLayer(string name) { return names.TryGetValue(name, out var l) ? l : -1; }
	}
}
