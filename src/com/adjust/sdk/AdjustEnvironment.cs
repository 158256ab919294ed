/*
 * Enumeration with two explicitly numbered values: Sandbox is 0, Production is 1.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox = 0,
		Production = 1,
	}
}
