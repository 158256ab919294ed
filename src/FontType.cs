/// <summary>
/// フォントの種類
/// </summary>
public enum FontType
{
	/// <summary>
	/// None is -1 so that zero stays the Normal font.
	/// </summary>
	None	= -1,
	Normal	= 0,
	Number	= 1,
}
