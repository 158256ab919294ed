// Stand-in for the Unity engine: Random (a deterministic xorshift generator of its own).
namespace UnityEngine
{
	public static class Random
	{
		static uint s_State = 0x9E3779B9u;

		internal static void Reset() { s_State = 0x9E3779B9u; }

		static uint Next()
		{
			uint x = s_State;
			x ^= x << 13; x ^= x >> 17; x ^= x << 5;
			return s_State = x;
		}

		public static float value => (Next() >> 8) / 16777215f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
	}
}
