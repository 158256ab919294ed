/*
 * Scrolls a column of text lines upward and runs script tags as they reach a set height. The
 * controller moves itself up each frame; Add places each line fSpaceY further down, and AddTag
 * records the current position so the tag fires when that point passes fTagExecPos. Tags that
 * finish at once run in the same frame, while one needing more frames runs in a coroutine and
 * holds back later tags until it ends. Each line's ScriptBlockMessage hides it outside the band
 * between fBottomY and fTopY and fades it near both edges.
 */
using UnityEngine;
using System.Collections;			//Coroutine使うのに必要

using ScriptData;					//GMTag使うのに必要

//
// ブロックメッセージクラス
//
public class ScriptBlockMessage : MonoBehaviour
{
	private const float fAlphaWidth = 1.0f;
	private KTUIDrawFont font;

	void Start ()
	{
		// Text starts transparent so nothing shows before Update sets the alpha.
		font = GetComponent < KTUIDrawFont > ();
		if ( font != null ) {
			font.cTextColor = new Color ( 1.0f, 1.0f, 1.0f, 0.0f );
		}
	}

	void Update ()
	{
		float fPosY = transform.position.y;
		if ( fPosY < ScriptBlockMessageContoller.fBottomY || fPosY > ScriptBlockMessageContoller.fTopY ) {
			GetComponent < Renderer > ().enabled = false;
			return;
		}
		GetComponent < Renderer > ().enabled = true;
		//アルファ値の調整
		float fAlfa = 1.0f;
		// Alpha ramps over fAlphaWidth at each edge; e.g. at y -0.25 it is 0.25, and at y -3.5 it
		// is 0.5.
		if ( fPosY > ScriptBlockMessageContoller.fTopY - fAlphaWidth ) {
			//上端に近づくほど消える
			fAlfa = ( ScriptBlockMessageContoller.fTopY - fPosY ) / fAlphaWidth;
		} else if ( fPosY < ScriptBlockMessageContoller.fBottomY + fAlphaWidth ) {
			//下端から現れる 0～1の間
			fAlfa = ( fPosY - ScriptBlockMessageContoller.fBottomY ) / fAlphaWidth;
		}
		if ( font != null ) {
			font.cTextColor = new Color ( 1.0f, 1.0f, 1.0f, fAlfa );
		}
	}
}

//
// ブロックメッセージの制御
//
public class ScriptBlockMessageContoller : MonoBehaviour
{
	//タグで乗ってる命令エンコーダー
	private class ExecTag
	{
		public Tag_Base tag;
		public float fPos;

		public ExecTag ( Tag_Base _tag, float _fPos ) {
			tag = _tag;
			fPos = _fPos;
		}
	}

	private const float fTotalScale = 0.8f;

	//下端位置
	public const float fBottomY = -4.0f;
	//上端位置
	public const float fTopY = 0.0f;
	//スクロールスピード
	public const float fScrollSpeed = 0.35f;
	//命令を実行する一番したの高さ位置
	public const float fTagExecPos = -2.0f;

	private const float fSpaceY = 0.35999998f;		//メッセージ高さ

	private int nExecTagIndex;
	private bool isExecTag;
	/// <summary>
	/// Local Y for the next line; starts at fBottomY and drops by fSpaceY on every Add call,
	/// including calls with empty text.
	/// </summary>
	private float fPosY = -4f;					//表示位置

	//実行予定のタグ オブジェクト
	private ArrayList execTag = new ArrayList ();

	// シーンに入った
	void Start()
	{
		// 高速化スコープ
		GameMath.EnablePushSpeedup ( true, 10 );
	}

	// シーンから出た
	void OnDestroy ()
	{
		// 実行中のタグ処理を止める
		isExec = false;
		StopCoroutine("ExecTagCoroutine");
		//高速化スコープの終了
		GameMath.EnablePushSpeedup ( false, 3 );
	}

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3 ( pos.x, pos.y + fScrollSpeed * GameMath.DeltaTime (), pos.z );
		if ( !isExecTag ) {
			//タグの実行
			while ( nExecTagIndex < execTag.Count ) {
				ExecTag exec = execTag [ nExecTagIndex ] as ExecTag;
				// exec.fPos is local, so adding the controller's local Y gives the tag's current
				// height; e.g. a tag at -1.08 fires once the controller reaches -0.92.
				if ( transform.localPosition.y + exec.fPos >= fTagExecPos ) {
					nExecTagIndex ++;
					bool isContinue;
					Tag_Base.ProcessData data = ExecTagImmidiate ( exec.tag, out isContinue );
					if ( isContinue ) {
						isExecTag = true;
						// isExecTag keeps this loop from starting further tags until the coroutine
						// clears it.
						StartCoroutine ( ExecTagCoroutine ( exec.tag, data ) );
						break;
					}
					continue;
				}
				break;
			}
		}
	}

	//全ての処理が終了したか？
	//返り値
	//true: 処理未終了
	//false: 処理終了
	public bool IsExec ()
	{
		if ( isExecTag ) {
			return true;
		}
		if ( nExecTagIndex < execTag.Count ) {
			return true;
		}
		//最後のメッセージが上端を越えたかどうか
		if ( transform.position.y + ( fPosY + fSpaceY ) > fTopY ) {
			return false;
		}
		return true;
	}

	//メッセージ追加
	public void Add ( string message )
	{
		// Empty text still advances fPosY, leaving a blank gap of one line.
		if ( message != null && message != string.Empty ) {
			GameObject objectMessage = gameObject.CreateChildObject ( "Message" );
			KTUIDrawFont font = objectMessage.AddTextComponect ( string.Empty );
			font.fFrameSize = 2.0f;
			font.Text = message;
			objectMessage.transform.localPosition = new Vector3 ( 0.0f, fPosY, 0.0f );
			objectMessage.transform.localScale = new Vector3 ( 1.2f, 1.2f, 1.0f );		//丁度いい大きさ
			objectMessage.GetComponent < Renderer > ().enabled = false;		//描画前は見えない方が・・・
			objectMessage.AddComponent < ScriptBlockMessage > ();
			//レンダー以下の子全部のレイヤー変更
			objectMessage.SetLayerChildAll ( gameObject, 0 );
		}
		//表示位置キープ
		fPosY -= fSpaceY;
	}

	//メッセージタグ挿入
	public void AddTag ( Tag_Base tag )
	{
		execTag.Add ( new ExecTag ( tag, fPosY ) );
	}

	//タグ実行
	private Tag_Base.ProcessData ExecTagImmidiate ( Tag_Base tag, out bool isContinue )
	{
		isContinue = false;
		// Process returning false means the tag needs more frames; its ProcessData goes to the
		// coroutine, which keeps calling Process with it.
		Tag_Base.ProcessData process = tag.InitProcess ();
		if ( !tag.Process ( process ) ) {
			isContinue = true;
			return process;
		}
		tag.FinishProcess ( process );
		return null;
	}

	//破棄された時にタグ処理の待ちを抜けるための変数
	private bool isExec = true;

	private IEnumerator ExecTagCoroutine ( Tag_Base tag, Tag_Base.ProcessData cProcessData )
	{
		// isExec lets destruction end the wait; FinishProcess still runs after the loop.
		while ( this.isExec && !tag.Process ( cProcessData ) ) {
			yield return null;
		}
		tag.FinishProcess ( cProcessData );
		isExecTag = false;
	}
}
