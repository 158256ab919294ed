// Stand-in for the Unity engine: UnityEngine.Rendering enums.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
