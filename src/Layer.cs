/// <summary>
/// レイヤー関連の定数（Unityレイヤー番号は LayerID）
/// </summary>
public static class Layer
{
	/// <summary>
	/// Sorting-order offset for popups laid over 3D objects, handed to SetLayerChildAll. Nothing
	/// in the code gives a value; 0 keeps the popup's own order, as the other popups' calls do.
	/// </summary>
	public const int Popup3D = 0;
}
