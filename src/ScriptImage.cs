/*
 * Manages a script-driven image layer that can cross-fade to a new sprite and fade out, keeping a
 * front and a back ScriptWipeTexture as the background version does. Update erases the back once
 * the front stops animating, and destroys a front that has finished erasing. With isAutoDestroy
 * set, it destroys this whole object once both slots are empty. Erase starts fading both images,
 * and isAnimated lets callers wait until every wipe is done.
 */
using UnityEngine;
using System.Collections;			//IEnumerator使うのに必要


//画像クラス
public class ScriptImage : MonoBehaviour
{
	//マテリアル情報
	public Material material;

	//1つ前の画像(前の画像がいつ消えるか分からない上に
	//イベント中に前の画像描画を消されるとないたんで・・)
	private ScriptWipeTexture imageBack;
	//今の画像
	private ScriptWipeTexture imageFront;

	public bool isAutoDestroy = true;

	void Start ()
	{
	}
	void Update ()
	{
		//ワイプ処理
		if ( imageFront != null ) {
			//前の画像を消す
			if ( imageBack != null ) {
				//背景が揃っていたら消去
				if ( !imageFront.isAnimated () ) {
					// The back starts fading only once the front has stopped animating, and is
					// destroyed when its own fade has ended.
					imageBack.isErase = true;
					if ( !imageBack.isAnimated () ) {
						Destroy ( imageBack.gameObject );
						imageBack = null;
					}
				}
			} else {
				if ( imageFront.isErase ) {
					//消去中
					if ( !imageFront.isAnimated () ) {
						//完全に消えた時には画像を削除
						Destroy ( imageFront.gameObject );
						imageFront = null;
					}
				}
			}
		} else if ( imageBack != null ) {
			//最初に画像を登録しちゃうと、frontだけチェックしているので消されない
			imageFront = imageBack;
			imageBack = null;
		}
		//自動消滅
		if ( isAutoDestroy && imageFront == null && imageBack == null ) {
			Destroy ( gameObject );
			return;
		}
	}

	//スクリプトをもとにして、画像の読込表示処理
	//spriteImage: 描画する画像
	//fSwitchTime: 描画にかかる秒数
	//type: だんだん書き換える方式のタイプ
	public void AddImage ( Sprite spriteImage, float fSwitchTime, ScriptWipeTexture.WipeType type )
	{
		if ( imageBack != null ) {//前の画像は消滅
			Destroy ( imageBack.gameObject );
			imageBack = null;
		}
		if ( imageFront != null ) { 
			imageBack = imageFront;	//前の画像保存
			imageBack.transform.localPosition += new Vector3 ( 0.0f, 0.0f, 1.0f );//Z1ずらす
			imageBack.rate = 1.0f;
		}
		imageFront = AddImageInside (spriteImage, fSwitchTime, type );
	}

	//消滅
	//fTime: 消滅に掛けたい秒数
	public void Erase ( float fTime, ScriptWipeTexture.WipeType type = ScriptWipeTexture.WipeType.None )
	{
		if ( imageFront != null ) {
			// The default WipeType.None keeps each image's current wipe type.
			if ( type != ScriptWipeTexture.WipeType.None ) {//タイプ指定時だけ変更
				imageFront.type = type;
			}
			// Setting fSwitchTime rescales fTime from the current rate; e.g. a fully shown image
			// with fTime 2 takes 2 seconds to vanish.
			imageFront.fSwitchTime = fTime;	//スイッチ時間を格納
			imageFront.isErase = true;
		}
		if ( imageBack != null ) {
			if ( type != ScriptWipeTexture.WipeType.None ) {//タイプ指定時だけ変更
				imageBack.type = type;
			}
			imageBack.fSwitchTime = fTime;	//スイッチ時間を格納
			imageBack.isErase = true;
		}
	}

	//処理中かどうかを返す
	public bool isAnimated ()
	{
		if ( imageFront != null && imageFront.isAnimated () ) {
			//画像は消したりだんだん書き換えを行っている
			return true;
		}
		if ( imageBack != null && imageBack.isAnimated () ) {
			//画像は消したりだんだん書き換えを行っている
			return true;
		}
		return false;
	}

	//画像追加
	//spriteImage: 描画する画像
	//fSwitchTime: 描画にかかる秒数
	//type: だんだん書き換える方式のタイプ
	private ScriptWipeTexture AddImageInside ( Sprite spriteImage, float fSwitchTime, ScriptWipeTexture.WipeType type )
	{
		//画像の生成
		GameObject objectImage = new GameObject ( "BackImage" );
		objectImage.layer = gameObject.layer;
		objectImage.transform.parent = transform;
		objectImage.transform.localPosition = new Vector3 ( 0.0f, 0.0f, 0.0f );
		//テクスチャ描画足す
		SpriteRenderer renderer = objectImage.AddComponent < SpriteRenderer > ();
		renderer.sprite = spriteImage;
		renderer.material = material;
		//画像透明プログラム
		ScriptWipeTexture wipe = objectImage.AddComponent < ScriptWipeTexture > ();
		wipe.material = ScriptController.Instance.materialWipeTexture;
		wipe.fSwitchTime = fSwitchTime;	//スイッチ時間を格納
		wipe.type = type;				//ワイプ方式
		SetSortingLayer sortingLayer = gameObject.GetComponent<SetSortingLayer> ();
		renderer.sortingLayerName = sortingLayer.SortingLayer;
		renderer.sortingOrder = sortingLayer.OrderInLayer;
		return wipe;
	}
}
