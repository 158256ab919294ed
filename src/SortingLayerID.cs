/// <summary>
/// ソーティングレイヤーの前後順（大きいほど手前）。StringExtension.Conv2SortingLayerOrder で使う。
/// </summary>
public enum SortingLayerID
{
	/// <summary>
	/// Values run without gaps from 0 up to 6, seven layers in all.
	/// </summary>
	Default				= 0,
	HighPriority		= 1,
	FullScreenEffect	= 2,
	Processing			= 3,
	TopUI				= 4,
	Script				= 5,
	MostFront			= 6,
}
