// Stand-in for the Unity engine's physics (Rigidbody, Collider, SphereCollider, BoxCollider,
// Collision, ContactPoint). It is not the Unity engine: each fixed step it moves the rigidbodies
// that are not kinematic with gravity and the forces added to them; a rigidbody's sphere collider
// that reaches a box collider of the scene is put back on the box's surface and loses its speed into
// it (the engine's default material: no bounce), and the rigidbody's scripts get OnCollisionEnter,
// OnCollisionStay while it keeps touching and OnCollisionExit when it leaves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		private static readonly List<Rigidbody> _bodies = new List<Rigidbody>();
		private static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);
		private Vector3 _force;
		private List<Collider> _touching = new List<Collider>();

		public Rigidbody()
		{
			_bodies.Add(this);
		}

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public bool isKinematic { get; set; }
		public float maxAngularVelocity { get; set; } = 7;

		/// <summary>Adds a force (N) that acts over the next fixed step.</summary>
		public void AddForce(Vector3 force) => _force += force;

		internal override void Copied()
		{
			_touching = new List<Collider>();
			_bodies.Add(this);
		}

		/// <summary>One fixed step of the rigidbodies in the scene.</summary>
		internal static void Simulate(float step)
		{
			_bodies.RemoveAll(body => body._destroyed);
			foreach (Rigidbody body in _bodies.Where(b => !b.isKinematic && b.gameObject.InScene && b.gameObject.activeInHierarchy).ToList())
			{
				body.Move(step);
			}
		}

		private void Move(float step)
		{
			velocity += (Gravity + _force * (1 / mass)) * step;
			_force = Vector3.zero;
			if (angularVelocity.magnitude > maxAngularVelocity)
			{
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			}
			transform.position += velocity * step;

			var contacts = new List<ContactPoint>();
			foreach (SphereCollider sphere in gameObject._components.OfType<SphereCollider>())
			{
				Vector3 scale = transform.lossyScale;
				float radius = sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
				foreach (BoxCollider box in Collider.InScene().OfType<BoxCollider>().Where(b => b.gameObject != gameObject))
				{
					if (box.Touch(transform.TransformPoint(sphere.center), radius, out Vector3 point, out Vector3 normal, out float depth))
					{
						transform.position += normal * Math.Max(depth, 0);
						float into = Vector3.Dot(velocity, normal);
						if (into < 0)
						{
							velocity -= normal * into;
						}
						contacts.Add(new ContactPoint { point = point, normal = normal, thisCollider = sphere, otherCollider = box });
					}
				}
			}

			List<Collider> touching = contacts.Select(c => c.otherCollider).Distinct().ToList();
			foreach (Collider other in touching)
			{
				Send(_touching.Contains(other) ? "OnCollisionStay" : "OnCollisionEnter", new Collision(contacts.Where(c => c.otherCollider == other).ToArray()));
			}
			foreach (Collider other in _touching.Except(touching))
			{
				Send("OnCollisionExit", new Collision(new ContactPoint[0]));
			}
			_touching = touching;
		}

		private void Send(string message, Collision collision)
		{
			foreach (MonoBehaviour behaviour in gameObject._components.OfType<MonoBehaviour>().Where(b => b._awoken && b.enabled).ToList())
			{
				behaviour.Message(message, collision);
			}
		}
	}

	public class Collider : Component
	{
		private static readonly List<Collider> _colliders = new List<Collider>();

		public Collider()
		{
			_colliders.Add(this);
		}

		internal override void Copied() => _colliders.Add(this);

		internal static IEnumerable<Collider> InScene()
		{
			_colliders.RemoveAll(collider => collider._destroyed);
			return _colliders.Where(c => c.gameObject.InScene && c.gameObject.activeInHierarchy).ToList();
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// Whether a sphere touches the box, within the engine's contact offset of 0.01: the point on the
		/// box's surface, the normal out of the box toward the sphere, and how deep the sphere is in.
		/// </summary>
		internal bool Touch(Vector3 centre, float radius, out Vector3 point, out Vector3 normal, out float depth)
		{
			Quaternion rotation = transform.rotation;
			Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Vector3 middle = transform.TransformPoint(center);
			Vector3 local = Quaternion.Inverse(rotation) * (centre - middle);
			var surface = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			Vector3 outward = local - surface;
			float distance = outward.magnitude;
			if (distance == 0)
			{
				// The centre is inside: out through the nearest face.
				Vector3 room = half - new Vector3(Math.Abs(local.x), Math.Abs(local.y), Math.Abs(local.z));
				float side = room.x <= room.y && room.x <= room.z ? local.x : room.y <= room.z ? local.y : local.z;
				outward = room.x <= room.y && room.x <= room.z ? new Vector3(side < 0 ? -1 : 1, 0, 0)
					: room.y <= room.z ? new Vector3(0, side < 0 ? -1 : 1, 0) : new Vector3(0, 0, side < 0 ? -1 : 1);
				distance = -Math.Min(room.x, Math.Min(room.y, room.z));
				surface = local - outward * distance;
			}
			point = middle + rotation * surface;
			normal = rotation * outward.normalized;
			depth = radius - distance;
			return distance < radius + 0.01f;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		internal Collision(ContactPoint[] contacts)
		{
			this.contacts = contacts;
		}

		public ContactPoint[] contacts { get; }
	}
}
