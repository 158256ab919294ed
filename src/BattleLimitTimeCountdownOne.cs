/*
 * Animates one countdown digit from the time left on the timer, with fTime = fBaseTime -
 * fTimeRemain, which stays negative until the digit's second arrives. The digit is hidden until
 * dropTime before then. It then falls from y=2 to the centre while fading in, shakes with
 * shrinking amplitude for dispTime, and fades out over the last eraseTime. While shaking, it
 * creates one BattleLimitTimeCountdownOneC afterimage. It destroys itself once dispTime has passed
 * or when limitTime is null.
 */
using UnityEngine;

//------------------------------------------------------
// カウントの数字１つを表示する部分
public class BattleLimitTimeCountdownOne : MonoBehaviour {
	// public
	public BattleLimitTime limitTime;
	public float fBaseTime;

	// 時間差のパラメータ
	public float dropTime		= 0.25f;				// 登場から中央までのタイム
	public float dispTime		= 1.00f;				// 画面中央で待機する時間
	public float eraseTime		= 0.20f;				// だんだん消えていく時間
	public float overlayTime	= 0.35f;				// かぶって見える時間

	// private
	private SpriteRenderer sr;
	private bool isCreateChild;

	// Use this for initialization
	void Start () {
		// The renderer is taken as a SpriteRenderer, which CreateGameObject supplies for the digit
		// sprite.
		sr = GetComponent<Renderer>() as SpriteRenderer;
	}
	
	// Update is called once per frame
	void Update () {
		bool isDelete = false;

		if(limitTime != null) {
			float fTime = fBaseTime - limitTime.fTimeRemain;
			float fAlpha = 1.0f;
			if(fTime <= -dropTime) {									// まだドロップしていない
				fAlpha = 0.0f;
			}
			else if(fTime < 0.0f) {										// ドロップ中
				// f runs 0 to 1 across the drop and eases the fall; fTime -0.125 with dropTime
				// 0.25 gives f=0.5, fSpeed 0.75, then (0.5625-0.25)/0.75≈0.417, so y≈1.17.
				float f = 1.0f - -fTime / dropTime;
				float fSpeed = f*0.5f + 0.5f;
				fSpeed = (fSpeed * fSpeed - 0.25f) / (1.0f-0.25f);
				fAlpha = f;

				transform.localPosition = new Vector3(0, (1.0f - fSpeed)*2, 0);
			}
			else if(fTime < dispTime) {									// ドキドキ止まり中
				float f = fTime / dispTime;
				// Shake amplitude falls quadratically from 0.15 at arrival to 0 at the end of
				// dispTime.
				f = (1 - f) * (1 - f);
				transform.localPosition = new Vector3(GameMath.randF1()*0.15f*f, GameMath.randF1()*0.15f*f, 0.0f);

				if(fTime > (dispTime - eraseTime)) {					// フェード開始
					// With the defaults, fading starts at fTime 0.8 and alpha is 0.5 at 0.9.
					fAlpha = 1.0f - (fTime - (dispTime - eraseTime))/eraseTime; 
				}
				else {
					fAlpha = 1.0f;
				}

				// 透明化する子供を作る
				if(isCreateChild == false) {
					// isCreateChild keeps this to one afterimage per digit, even though this
					// branch runs every frame.
					GameObject obj = OtherExtension.CreateGameObject(sr.sprite, "CountDownC");
					// The afterimage goes under this digit's parent, so it outlives this object,
					// and Reset on the countdown root still clears it.
					obj.ToChildObject(transform.parent.gameObject);
					obj.transform.localPosition = new Vector3(0, 0, -0.1f);

					// 最初は透明にして非表示状態にしておく
					SpriteRenderer one = (obj.GetComponent<Renderer>() as SpriteRenderer);
					one.color = new Color(1, 1, 1, 0);

					// スクリプトを追加して、制御
					BattleLimitTimeCountdownOneC child = obj.AddComponent<BattleLimitTimeCountdownOneC>();
					child.limitTime = limitTime;
					child.fBaseTime = fBaseTime;
					isCreateChild = true;
				}
			}
			else {														// 見えなくなった
				fAlpha = 0.0f;
				isDelete = true;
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
