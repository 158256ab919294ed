/*
 * Shows a background sprite that wipes in over the previous one. AddImage moves the current image
 * to the back slot, one unit further along Z, and adds a new child object whose ScriptWipeTexture
 * fades it in. Update marks the back image for erasing once the front has fully appeared, and
 * destroys it when its rate nears zero.
 */
using UnityEngine;
using System.Collections;			//IEnumerator使うのに必要


//背景画像クラス
public class ScriptBackImage : MonoBehaviour
{
	//マテリアル情報
	public Material material;

	//1つ前の画像(前の画像がいつ消えるか分からない上に
	//イベント中に前の画像描画を消されるとないたんで・・)
	private ScriptWipeTexture imageBack;
	//今の画像
	private ScriptWipeTexture imageFront;

	void Start ()
	{
	}
	void Update ()
	{
		//前の画像を消す
		if ( imageFront != null && imageBack != null ) {
			//背景が揃う位になったら消去
			if ( imageFront.rate > 0.999999f ) {
				imageBack.isErase = true;
				if ( imageBack.rate < 0.0001f ) {//完全に消えた時
					Destroy ( imageBack.gameObject );
					imageBack = null;
				}
			}
		}
	}
	//背景画像追加
	//spriteImage: 描画する画像
	//fSwitchTime: 描画にかかる秒数
	//type: だんだん書き換える方式のタイプ
	public void AddImage ( Sprite spriteImage, float fSwitchTime, ScriptWipeTexture.WipeType type )
	{
		// An image arriving before the back one has gone replaces the back at once, so at most two
		// images exist.
		if ( imageBack != null ) {//前の画像は消滅
			Destroy ( imageBack.gameObject );
			imageBack = null;
		}
		if ( imageFront != null ) { 
			imageBack = imageFront;	//前の画像保存
			imageBack.transform.localPosition += new Vector3 ( 0.0f, 0.0f, 1.0f );//Z1ずらす
			// Rate 1 keeps the old image fully shown while the new one wipes in over it.
			imageBack.rate = 1.0f;
		}
		imageFront = AddImageInside (spriteImage, fSwitchTime, type );
	}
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
		// Needs a SetSortingLayer on this object; its layer name and order are copied to the new
		// renderer.
		SetSortingLayer sortingLayer = gameObject.GetComponent<SetSortingLayer> ();
		renderer.sortingLayerName = sortingLayer.SortingLayer;
		renderer.sortingOrder = sortingLayer.OrderInLayer;
		return wipe;
	}
}
