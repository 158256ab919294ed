/// <summary>
/// Declares a parameterless void callback delegate and the WorldType enumeration; Num is 2 and Auto
/// sits apart at 999.
/// </summary>
public delegate void funcButtonAction();

public enum WorldType
{
	Normal = 0,
	Hell,

	Num,
	Auto = 999,
}
