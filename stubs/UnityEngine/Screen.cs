// Stands in for the Unity engine: Screen, a size the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static bool fullScreen { get; set; } = true;
	}
}
