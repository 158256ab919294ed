/*
 * Shows a pulsing marker with an optional turn number that fades in and out by squeezing its width
 * and sliding sideways. Show sets the target state, and Update moves fAlpha toward it each frame.
 * UpdateTrans then turns fAlpha and a shared timer into scale and position.
 */
using UnityEngine;

public class BattleSpecialEffectDisp_Anime : MonoBehaviour
{
	[HideInInspector]
	public float fXOffset;

	const float fTimeFadeIn = 0.1f;
	const float fTimeOut = 0.1f;

	GameObject objTurn;

	float fAlpha;
	const float moveX = 0.2f;
	public int nSortingOrder = 20;

	bool isShow = false;

	int turnNow = -1;

	/// <summary>
	/// アニメーション再生スピード
	/// </summary>
	public float fPlaySpeed { get; set; }

	void Awake()
	{
		objTurn = gameObject.CreateChildObject("Turn");
	}

	void Start()
	{
		KTUIDrawFont turn = objTurn.AddTextComponect(string.Empty);
		turn.eFontType = FontType.Number;
		turn.eAlignment = TextAlignment.Right;
		turn.eAnchor = TextAnchor.LowerRight;
		turn.fFrameSize = 1f;
		turn.cTextColor = Color.white;
		turn.cTextFrameColor = Color.black;

		turn.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		turn.transform.localPosition = new Vector3(moveX, 0.1f, 0f);
		objTurn.SetLayerChildAll(gameObject, 0);

		turn.GetComponent<Renderer> ().sortingOrder = nSortingOrder + 3;

		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().enabled = true;
		}

		gameObject.SetActive(isShow);
	}

    private KTUISynchroTime synchroTime = null;

	void Update()
	{
		// フェードイン
		if (isShow)
		{
			fAlpha = GameMath.MoveValue(fAlpha, 1f, GameMath.DeltaTime() / fTimeFadeIn);
		}
		// フェードアウト
		else if (fAlpha < 0.9f)
		{
			fAlpha -= GameMath.DeltaTime() / fTimeOut;
			if (fAlpha <= 0.0f)
			{
				fAlpha = 0.0f;
				gameObject.SetActive(false);
			}
		}
		// フェードアウト2
		else
		{
			fAlpha += GameMath.DeltaTime() / fTimeOut;
			if (fAlpha >= 2.0f)
			{
				fAlpha = 0.0f;
				gameObject.SetActive(false);
			}
		}

		UpdateTrans ();
	}

	void UpdateTrans()
	{
		float f = 1.0f - fAlpha;
		synchroTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get(1f, synchroTime);
		float t = synchroTime.GetTime();

		float v = GameMath.Cos01(t / 1f);
		v *= v;
		v = 1f + v * 0.25f;
		// With f = 1 - fAlpha, fAlpha 1 gives full width at fXOffset. fAlpha 0 or 2 gives zero
		// width, moveX to the right or the left.
		transform.localScale = new Vector3((1f - Mathf.Abs(f)) * v, v, 1f);
		transform.localPosition = new Vector3(f * moveX + fXOffset, 0f, 0f);
	}

	public void Show(bool _isShow)
	{
		if (isShow != _isShow)
		{
			// Hiding leaves the object active so that Update can play the fade-out, which
			// deactivates it.
			isShow = _isShow;
			if (isShow)
			{
				gameObject.SetActive(true);
			}
			UpdateTrans ();
		}
	}

	public bool IsShow()
	{
		return isShow;
	}

	public void Reset()
	{
		fAlpha = isShow ? 1f : 0f;
		UpdateTrans ();
	}

	public void SetTurn(int nTurn)
	{
		if (turnNow != nTurn)
		{
			// Only 1 to 99 are shown and other values clear the text. turnNow changes only when
			// ChangeText succeeds, so a failed change is tried again on the next call.
			if (nTurn > 0 && nTurn < 100)
			{
				if (objTurn.ChangeText(nTurn.ToString()))
				{
					turnNow = nTurn;
				}
			}
			else
			{
				if (objTurn.ChangeText(string.Empty))
				{
					turnNow = nTurn;
				}
			}
		}
	}

	public void SetLocalPosition(Vector3 pos)
	{
		objTurn.transform.localPosition = pos;
	}
}
