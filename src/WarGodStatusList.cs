/*
 * Runs the status screen for one war god, or for a list of them that the user can swipe through.
 * Init must run first: it fills the list, finds the starting index, and creates the backdrop and
 * the first WarGodStatus window. OnSlideEnd sends the current window off-screen and slides a new
 * one in for the next or previous entry, wrapping at both ends. Each status window calls Close,
 * and displayCount tracks how many are open. When that count reaches zero, the backdrop is closed
 * and the receiver gets OnWarGodStatusExit.
 */
using System;
using UnityEngine;

/// <summary>
/// 武将ステータスのリスト制御
/// </summary>
public class WarGodStatusList
{
	public WarGodData warGodData;
	public WarGodData[] warGodList;
	public WarGodStatus warGodStatus;

	public int activeIndex { get; private set; }
	public int supportPosition = -1;
	public bool isNoAnime;
	private GameObject __messageReciever;
	/// <summary>
	/// The getter prefers the live window's receiver, and the setter stores the value and forwards
	/// it to that window.
	/// </summary>
	public GameObject messageReciever {
		get { return warGodStatus == null ? __messageReciever : warGodStatus.messageReciever; }
		set { 
			__messageReciever = value;
			if (warGodStatus != null) {
				warGodStatus.messageReciever = value;
			}
		}
	}
	public bool isLargeFaceEnable;

	/// <summary>
	/// Set to 1% of the screen width when the list object is created, so CameraMain.Instance must
	/// already exist at that point.
	/// </summary>
	private float displacement = CameraMain.Instance.wxScreen * 0.01f;	// ステータスの横移動量
	public GameObject fadeObj;		// 背景
	/// <summary>
	/// While this count is above 1, the outgoing window is still open and OnSlideEnd ignores
	/// further swipes.
	/// </summary>
	private int displayCount;		// 表示数
	
	public void Init()
	{
		// 複数武将の情報の閲覧の場合は初期表示武将で配列を初期化
		if (this.warGodList == null)
			this.warGodList = new WarGodData[]{ this.warGodData };

		if (this.warGodList.Length <= 1) {
			this.activeIndex = 0;
		}
		else {
			// 初期表示武将のインデックスを取得
			this.activeIndex = -1;
			// The entry is matched by warGod.id; if nothing matches, the index falls back to 0.
			for (int i=0;i<this.warGodList.Length;i++) {
				if (this.warGodList[i].warGod.id == this.warGodData.warGod.id) {
					this.activeIndex = i;
					break;
				}
			}
			// リストに該当しない場合はリストの先頭
			if (this.activeIndex == -1)
				this.activeIndex = 0;
		}

		// Runs only when no window exists yet, so calling Init again creates no second backdrop or
		// window.
		if (this.warGodStatus == null) {
			this.fadeObj = new GameObject("WarGodListFade");
			this.fadeObj.AddComponent<KTUIDetectOutputTap>();
			LayerID layerID = LayerID.Effect;
			this.fadeObj.AddCameraComponent<KTUIEffectedCamera>(layerID, CameraBase.GetMaxDepth() + 0.1f, true);

			this.warGodStatus = CreateWarGodStatus(this.activeIndex, isNoAnime);
			this.warGodStatus.parentList = this;
			this.warGodStatus.noFade = true;
			this.warGodStatus.messageReciever = this.__messageReciever;
			this.displayCount = 1;
		}
	}

	private WarGodStatus CreateWarGodStatus(int index, bool isNoAnime = true)
	{
		// An index past the end of the list falls back to the single warGodData.
		WarGodData warGodData = this.warGodList == null || index >= this.warGodList.Length ? this.warGodData : this.warGodList[index];
		return KTUIRoot.WarGodStatus(warGodData, isNoAnime, messageReciever, isLargeFaceEnable, false);
	}

	/// <summary>
	/// スライド処理の最後に呼び出される
	/// </summary>
	/// <param name="isRight">右方向にスライドしたか？</param>
	public void OnSlideEnd(bool isRight)
	{
		// 単体または表示中＝２重実行の時以外終了
		if (this.warGodStatus == null || this.warGodList == null || this.warGodList.Length <= 1 || this.displayCount > 1)
			return;

		// 現在のステータスの移動先を設定
		this.warGodStatus.SetMoveDestination(!isRight ? -this.displacement : this.displacement);
		UnityEngine.Object.Destroy(this.warGodStatus.GetComponent<KTUIMostTopWindow>());
		// 切り替えのインデックスを取得
		this.activeIndex = !isRight ? GetRightIndex() : GetLeftIndex();
		// 新規ステータスを作成
		this.warGodStatus = CreateWarGodStatus(this.activeIndex);
		this.warGodStatus.parentList = this;
		this.warGodStatus.noFade = true;
		this.warGodStatus.messageReciever = this.__messageReciever;
		// 画面外に位置を設定
		this.warGodStatus.Reposition(!isRight ? this.displacement : -this.displacement);
		// 移動
		this.warGodStatus.SetMoveDestination(0);
		// The count stays at 2 until the outgoing window calls Close.
		this.displayCount++;
		if (messageReciever != null) messageReciever.SendMessage("OnWarGodStatusSwipe", isRight, SendMessageOptions.DontRequireReceiver);
	}

	private int GetLeftIndex()
	{
		// For example, from index 0 in a list of 4, this returns 3.
		return this.activeIndex > 0 ? this.activeIndex - 1 : this.warGodList.Length - 1;
	}

	private int GetRightIndex()
	{
		// For example, from the last index, this returns 0.
		return this.activeIndex < this.warGodList.Length - 1 ? this.activeIndex + 1 : 0;
	}

	/// <summary>
	/// 子ステータスから呼ばれる
	/// </summary>
	public void Close()
	{
		// Teardown happens only once the last open window has closed.
		if ((--this.displayCount) <= 0) {
			if (this.fadeObj != null) {
				this.fadeObj.Close();
				this.fadeObj = null;
			}
			if (messageReciever != null) messageReciever.SendMessage("OnWarGodStatusExit", SendMessageOptions.DontRequireReceiver);
			this.warGodStatus = null;
		}
	}

	public void Exit()
	{
		// Closes only the current window; the outgoing one still reports through Close.
		if (this.warGodStatus != null) this.warGodStatus.Exit();
	}
}
