// Stands in for the Unity engine: Time, advanced by the host's frame loop (game time, no time scale).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return time; } }
		internal static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = 0f;
			frameCount = 0;
		}
	}
}
