// Stand-in for the Unity engine: colliders and Rigidbody2D (state only, no simulation).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public sealed class Rigidbody2D : Component
	{
		public float gravityScale { get; set; } = 1f;
	}
}
