/// <summary>
/// Enumeration with two values, FromTopBar and FromHome, numbered 0 and 1 by default.
/// </summary>
public enum VideoAdsFrom
{
	FromTopBar,
	FromHome
}
