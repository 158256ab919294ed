/*
 * Moves a slider's cursor along x between fMinPosX and fMaxPosX, which must be set, along with
 * sliderScript, before rate or OnSliding is used. rate maps local x to 0..1 and back, keeping the
 * y and z recorded in OnAwake. While sliding, the touch point is converted to world space, taken
 * relative to the slider, clamped, snapped through the slider's magnet rate and placed, and then
 * the slider is told that its value changed.
 */
using UnityEngine;

public class KTUISliderCursor : ExMonoBehaviour {
	public KTUISlider	sliderScript {get;set;}// スライダヘスクリプト
	public float		fMinPosX{get;set;}// 最小座標/親スライダースケール補正済み
	public float		fMaxPosX{get;set;}// 最大座標/親スライダースケール補正済み

	private Vector3		posOrg;// コンストラクタ時座標
	
	// オートゲッター
	public float rate{ 
		get{ return (this.transform.localPosition.x - this.fMinPosX) / (this.fMaxPosX - this.fMinPosX); }
		set{ this.transform.localPosition = new Vector3( this.fMinPosX + (value * (this.fMaxPosX - this.fMinPosX)), posOrg.y, posOrg.z ); }
	}
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		this.CreateCollider();
		this.posOrg = this.transform.localPosition.Duplicate();
	}
	
	// カーソルスクロール開始
	public void OnSliding(MouseManager_EventParam param){
		Camera cam = this.gameObject.GetCamera();
		if(cam != null){
			CameraBase cambase = cam.gameObject.GetComponent<CameraBase>();
			if(cambase != null){
				//> タッチ座標
				Vector3 v = cambase.GlobalPixel2Pos( param.posGlobal );		
				//> 親のワールド座標を減算
				v -= this.sliderScript.gameObject.transform.position;
				//> 最大/最小座標補正( 親がスケールされているので補正値にもスケールを反映 )
				float px = GameMath.MinMax( v.x, this.fMinPosX, this.fMaxPosX );
				//> 親にマグネット座標を割り出してもらう
				float roundrate = this.sliderScript.GetMagnetRate( ((px - this.fMinPosX) / (this.fMaxPosX - this.fMinPosX)) );
				//> 割合からスライダー上の座標を割り出す
				px = roundrate * (this.fMaxPosX - this.fMinPosX) + this.fMinPosX;
				//> 座標設定
				this.transform.localPosition = new Vector3( px, this.posOrg.y, this.posOrg.z );

				this.sliderScript.OnChangeValue();
			}
		}
	}
}
