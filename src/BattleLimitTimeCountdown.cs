/*
 * Shows the last three seconds of a limit timer as number sprites. Each frame while limitTime is
 * visible, it spawns the next digit once fTimeRemain drops to that count plus dropTime, and hands
 * the timing values to a BattleLimitTimeCountdownOne that animates itself. When the timer is
 * hidden, Reset removes every child and rearms the count at 3.
 */
using UnityEngine;

public class BattleLimitTimeCountdown : MonoBehaviour {
	// public
	public BattleLimitTime limitTime;
	public Sprite[] spriteNumber;

	// 時間差のパラメータ
	public float dropTime		= 0.25f;				// 登場から中央までのタイム
	public float dispTime		= 1.00f;				// 画面中央で待機する時間
	public float eraseTime		= 0.20f;				// だんだん消えていく時間
	public float overlayTime	= 0.35f;				// かぶって見える時間

	// private
	private const int nCountDownStart = 3;
	private int nCountDown;

	// Use this for initialization
	void Start () {
		Reset();
	}
	
	// Update is called once per frame
	void Update () {
		if(limitTime != null) {
			if(limitTime.isVisible == true) {
				if(nCountDown > 0) {
					// With dropTime 0.25, the "3" spawns at 3.25 seconds remaining, so its drop
					// ends just as 3 seconds remain.
					if(limitTime.fTimeRemain <= nCountDown + dropTime) {
						CreateCountDown(nCountDown);
						nCountDown--;
					}
				}
			}
			else {
				Reset();
			}
		}
	}

	void CreateCountDown(int nCount) {
		// Index nCount-1 needs at least nCountDownStart sprites, with index 0 holding the "1".
		GameObject obj = OtherExtension.CreateGameObject(spriteNumber[nCount-1], "CountDown");
		obj.ToChildObject(gameObject);
		obj.transform.localPosition = Vector3.zero;

		// 最初は透明にして非表示状態にしておく
		(obj.GetComponent<Renderer>() as SpriteRenderer).color = new Color(1,1,1,0);

		// スクリプトを追加して、制御
		BattleLimitTimeCountdownOne one = obj.AddComponent<BattleLimitTimeCountdownOne>();
		one.limitTime = limitTime;
		one.fBaseTime = nCount;
		one.dropTime = dropTime;
		one.dispTime = dispTime;
		one.eraseTime = eraseTime;
		one.overlayTime = overlayTime;
	}

	public void Reset() {
		foreach(Transform one in transform) {
			Destroy(one.gameObject);
		}
		
		// Rearms the count so the next visible period shows 3, 2, 1 again.
		nCountDown = nCountDownStart;
	}
}
