// Stand-in for the Unity engine (UnityEngine): plain rigid-body physics with box colliders. A body is
// the point at its object's position. Not the engine; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>A box around the object's position, turned with it.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal Vector3 ToLocal(Vector3 point)
		{
			return Quaternion.Inverse(transform.rotation) * (point - transform.position) - center;
		}

		internal bool Contains(Vector3 point)
		{
			Vector3 p = ToLocal(point);
			return Mathf.Abs(p.x) <= size.x / 2f && Mathf.Abs(p.y) <= size.y / 2f && Mathf.Abs(p.z) <= size.z / 2f;
		}

		/// <summary>The point moved up onto the box's top face.</summary>
		internal Vector3 OnTop(Vector3 point)
		{
			Vector3 p = ToLocal(point);
			p.y = size.y / 2f;
			return transform.rotation * (p + center) + transform.position;
		}
	}

	public sealed class Collision
	{
		/// <summary>The body's momentum as it struck.</summary>
		public Vector3 impactForceSum;
	}

	/// <summary>
	/// Gravity, forces and torques, and angular drag, integrated each fixed step for bodies that
	/// are not kinematic. Entering a trigger box sends OnTriggerEnter; entering a solid box sends
	/// OnCollisionEnter once, and the body then rests on its top.
	/// </summary>
	public sealed class Rigidbody : Component
	{
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		bool kinematic;
		Vector3 force;
		Vector3 torque;
		List<BoxCollider> inside = new List<BoxCollider>();

		Vector3 velocity;
		/// <summary>Radians per second about each world axis.</summary>
		Vector3 angularVelocity;
		const float mass = 1f;
		public float angularDrag = 0.05f;
		/// <summary>Resistance to turning about each of the body's own axes.</summary>
		public Vector3 inertiaTensor = Vector3.one;

		/// <summary>A kinematic body is moved only by its transform, and stops.</summary>
		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				kinematic = value;
				if (value)
				{
					velocity = Vector3.zero;
					angularVelocity = Vector3.zero;
				}
			}
		}

		/// <summary>A body whose object is switched off is not simulated, and forces on it are lost.</summary>
		public void AddRelativeForce(Vector3 relativeForce)
		{
			if (gameObject.activeInHierarchy)
				force += transform.rotation * relativeForce;
		}

		public void AddRelativeTorque(Vector3 relativeTorque)
		{
			if (gameObject.activeInHierarchy)
				torque += relativeTorque;
		}

		internal override Component Clone()
		{
			Rigidbody copy = (Rigidbody)base.Clone();
			copy.inside = new List<BoxCollider>();
			return copy;
		}

		internal static void Simulate(float dt)
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is BoxCollider)
						boxes.Add((BoxCollider)c);
					else if (c is Rigidbody)
						bodies.Add((Rigidbody)c);
				}
			}
			foreach (Rigidbody body in bodies)
				body.Step(dt, boxes);
		}

		void Step(float dt, List<BoxCollider> boxes)
		{
			if (!kinematic)
			{
				velocity += (gravity + force / mass) * dt;
				Quaternion r = transform.rotation;
				Vector3 local = Quaternion.Inverse(r) * torque;
				angularVelocity += r * new Vector3(local.x / inertiaTensor.x, local.y / inertiaTensor.y, local.z / inertiaTensor.z) * dt;
				angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
				transform.position += velocity * dt;
				float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (turn > 0f)
					transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * r;
			}
			force = Vector3.zero;
			torque = Vector3.zero;

			foreach (BoxCollider box in boxes)
			{
				if (box.transform == transform || IsBelow(box.transform))
					continue;
				bool wasInside = inside.Contains(box);
				bool isInside = box.Contains(transform.position);
				if (isInside && !wasInside)
					inside.Add(box);
				else if (!isInside && wasInside)
					inside.Remove(box);
				if (!isInside || box.isTrigger)
				{
					if (isInside && !wasInside)
						SendToScripts("OnTriggerEnter", box);
					continue;
				}
				if (kinematic)
					continue;
				Collision collision = new Collision();
				collision.impactForceSum = velocity * mass;
				transform.position = box.OnTop(transform.position);
				velocity = Vector3.zero;
				angularVelocity = Vector3.zero;
				if (!wasInside)
					SendToScripts("OnCollisionEnter", collision);
			}
		}

		bool IsBelow(Transform other)
		{
			for (Transform t = other.parent; t != null; t = t.parent)
				if (t == transform)
					return true;
			return false;
		}

		void SendToScripts(string message, object arg)
		{
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour && PlayerLoop.Live((MonoBehaviour)c))
					PlayerLoop.Send((MonoBehaviour)c, message, arg);
		}
	}
}
