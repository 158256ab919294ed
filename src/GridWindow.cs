/*
 * Sizes a KTUIDrawWindow from `height` (0.5 + 0.16 per unit, e.g. 3 gives 0.98) on Awake and after
 * each inspector edit.
 */
using UnityEngine;

public class GridWindow : MonoBehaviour
{
	public KTUIDrawWindow window;

	public int height;

	void Awake()
	{
		Init();
		UpdateSize();
	}

	void OnValidate()
	{
		Init();
		UpdateSize();
	}

	/** 通常時のコンディション。 */
	void Init()
	{
		window.sizeLT = new Vector2( 0.0f, 17.0f );
		window.sizeRB = new Vector2( 0.0f, 38.0f );
	}

	/** 実際のサイズ計算。 */
	void UpdateSize()
	{
		window.size = new Vector2( 6.4f, 0.5f + height * 0.16f );
	}
}
