// Stand-in for UnityEngine.Rigidbody: plain, keeps its velocity; forces change the velocity at
// once (by force/mass*dt or as an impulse, as the ForceMode says); nothing is simulated.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool isKinematic;
		private bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>The change a push makes: an impulse or velocity change at once, a force over one fixed step.</summary>
		private Vector3 change(Vector3 push, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return push / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return push * Time.fixedDeltaTime;
				case ForceMode.Impulse: return push / mass;
				default: return push;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			velocity += change(force, mode);
			sleeping = false;
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		/// <summary>Torque taken about a unit inertia scaled by mass.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			angularVelocity += change(torque, mode);
			sleeping = false;
		}

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
	}
}
