/// <summary>
/// SoundManager の BGMSources の添字（1 がループ再生側）
/// </summary>
public enum BGM_PACK_ELEMENT
{
	INTRO	= 0,
	LOOP	= 1,
}
