/*
 * Draws an integer as a row of digit sprites, one child GameObject per decimal digit. Setting
 * value splits the absolute value into digits, reuses or creates child sprites and spaces them by
 * sprite width, then destroys children left over from a longer earlier value. number_sprite is
 * indexed directly by digit, so it needs entries 0 to 9.
 */
using UnityEngine;

public class IconNumber : ExMonoBehaviour {
	/// <summary>
	/// Used both as the numeric base (10) and as the maximum digit count and child capacity.
	/// </summary>
	private const int MAX_SEPARATE_VALUE = 10;

	public Sprite[] number_sprite;
	private int m_nValue;
	private GameObject[] m_cNumbers;
	private int m_nNumbers;

	public int value {
		get {
			return m_nValue;
		}
		set {
			m_nValue = value;
			UpdateValue();
		}
	}

	protected override void OnAwake() {
		base.OnAwake();
		// The child array is created here, so UpdateValue depends on OnAwake having already run.
		m_cNumbers = new GameObject[MAX_SEPARATE_VALUE];
	}

	protected override void OnStart() {
		base.OnStart();
		UpdateValue();
	}

	private int GetNumber() {
		// The sign is dropped, so -42 is drawn as 42.
		return Mathf.Abs(m_nValue);
	}

	/// <summary>
	/// Counts decimal digits, clamped to 1..10. For example, 305 gives 3, and 0 gives 1 because the
	/// loop never runs.
	/// </summary>
	private int GetLength() {
		int cnt = 0;
		for (int num = GetNumber(); num > 0; num /= MAX_SEPARATE_VALUE) {
			++ cnt;
		}
		return GameMath.MinMax(cnt, 1, MAX_SEPARATE_VALUE);
	}

	/// <summary>
	/// Fills digits from the last slot backward, most significant first. For example, 305 gives
	/// [3,0,5], and 0 gives [0].
	/// </summary>
	private int[] GetSeparateValue() {
		int length = GetLength();
		int num = GetNumber();
		int[] result = new int[length];
		result[length - 1] = 0;
		for (int i = length; i -- > 0;) {
			result[i] = num % MAX_SEPARATE_VALUE;
			num /= MAX_SEPARATE_VALUE;
		}
		return result;
	}
	
	private void UpdateValue() {
		Sprite[] sprites = number_sprite;
		// With no sprite table nothing is drawn, and the existing children are left as they are.
		if (sprites == null) {
			return;
		}

		int[] values = GetSeparateValue();
		int i;

		float length = 0f;
		for (i = 0; i < values.Length; ++ i) {
			// The factor 0.01 turns sprite pixel widths into local units.
			length += sprites[values[i]].rect.width * 0.01f;
		}
		// Starts half the total width to the left. For example, three digits 20 px wide give a
		// length of 0.6 and positions -0.1, 0.1 and 0.3.
		float z = -length * 0.5f;

        for (i=0; i<values.Length; ++ i) {
			SpriteRenderer sprite;
			if (m_cNumbers[i] == null) {
				m_cNumbers[i] = new GameObject();
				m_cNumbers[i].transform.parent = transform;
				sprite = m_cNumbers[i].AddSpriteRenderer();
				m_cNumbers[i].SetLayerChildAll(gameObject, 0);
				m_cNumbers[i].transform.localScale = Vector3.one;
				m_cNumbers[i].GetComponent<Renderer>().enabled = true;
			} else {
				sprite = m_cNumbers[i].GetComponent<Renderer>() as SpriteRenderer;
			}

			m_cNumbers[i].name = "Num" + values[i].ToString();

			sprite.sprite = sprites[values[i]];
			// The offset is advanced before placing, so each digit's x position is the running sum
			// that includes its own width.
			z += sprites[values[i]].rect.width * 0.01f;
			m_cNumbers[i].transform.localPosition = new Vector3(z, 0f, 0f);
		}
		
		// Destroys children beyond the new digit count. m_nNumbers holds the count from the
		// previous draw.
		for (i = values.Length; i < m_nNumbers; ++ i) {
			if (m_cNumbers[i] != null) {
				Destroy(m_cNumbers[i]);
				m_cNumbers[i] = null;
			}
		}
		m_nNumbers = values.Length;
	}

}
