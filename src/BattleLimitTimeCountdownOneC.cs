/*
 * Plays the expanding afterimage of a countdown digit. It stays invisible until the digit's base
 * time arrives. Over fTimeLength it then fades from full alpha to zero while scaling up to 1.75
 * times. After that, or when limitTime is null, it destroys itself.
 */
using UnityEngine;

//------------------------------------------------------
// カウントの数字１つを表示する部分
public class BattleLimitTimeCountdownOneC : MonoBehaviour {
	// public
	public BattleLimitTime limitTime;
	public float fBaseTime;

	// 消えるまでの時間
	public float fTimeLength	= 0.5f;

	// private
	private SpriteRenderer sr;

	// Use this for initialization
	void Start () {
		sr = GetComponent<Renderer>() as SpriteRenderer;
	}
	
	// Update is called once per frame
	void Update () {
		bool isDelete = false;

		if(limitTime != null) {
			float fTime = fBaseTime - limitTime.fTimeRemain;
			float fAlpha = 1.0f;
			if(fTime < 0.0f) {										// ドロップ中
				fAlpha = 0.0f;
			}
			else if(fTime < fTimeLength) {							// 透明化
				float f = fTime / fTimeLength;

				fAlpha = 1.0f - f;

				// ちょっとスケールを大きくする
				float fSpeed = 1.0f + f*0.75f;
				transform.localScale = new Vector3(fSpeed,fSpeed,1);
			}
			else {													// 見えなくなった
				isDelete = true;
				fAlpha = 0.0f;
			}

			sr.color = new Color(1, 1, 1, fAlpha);
		}
		else {
			isDelete = true;
		}

		if(isDelete == true) {
			Destroy(gameObject);
		}
	}
}
