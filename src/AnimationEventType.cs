/// <summary>
/// アニメーションイベントの種類
/// </summary>
public enum AnimationEventType
{
	None,
	KeyDisable,
	SkipFrame,
	Disp,
}
