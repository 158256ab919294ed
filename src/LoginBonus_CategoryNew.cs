/*
 * Stacks plates vertically inside a window. Add places each object that has a KTUIBoundObject
 * below the previous one, and ignores objects without one. Finish then centres the stack and grows
 * the window to fit.
 */
using UnityEngine;

public class LoginBonus_CategoryNew : MonoBehaviour
{
		//================================================================================
		// インスペクタ
		//================================================================================
	public GameObject		objParent				= null;
	public KTUIDrawWindow	window					= null;
	public KTUIBoundObject	boundObject				= null;

		//================================================================================
		// メソッド  メンバ変数
		//================================================================================
	private float			fY						= 0.0f;

	public void Add( GameObject obj ) {
	KTUIBoundObject bo		= obj.GetComponent<KTUIBoundObject>(); 
		if( bo != null ) {
			obj.ToChildObject( objParent );
			// Example: with heights 1.0 and 0.6, the first plate is centred at -0.5 and fY becomes
			// -1.0. The second is centred at -1.3 and fY becomes -1.6.
			obj.transform.localPosition	= new Vector3( 0.0f, fY - bo.bound.height * 0.5f, 0.0f );
			obj.transform.localScale	= Vector3.one;
			fY							-= bo.bound.height;
		}
	}

	public void Finish() {
		// With fY at -1.6, the contents shift up by 0.8 to centre and the window grows by 1.6.
		// Each call grows the window by the full stack height again, so it is called once after
		// the last Add.
		objParent.transform.localPosition		= new Vector3( 0.0f, -fY * 0.5f, objParent.transform.localPosition.z );
		window.size					= new Vector2( window.size.x, window.size.y - fY );
		boundObject.bound			= new Rect( 0.0f, 0.0f, window.size.x, window.size.y );
	}
}
