/*
 * Makes a two-state slide switch. A mouse press flips isOn, plays a sound and sends
 * "OnChangeValue" with this object's name to messageReciever. Each frame fPos is moved toward 0
 * (off) or 1 (on) using a step of Time.deltaTime divided by animeTime. UpdatePos then places the
 * knob and sets the overlay alpha from fPos.
 */
using UnityEngine;

/// <summary>
/// 簡易ON/OFFスイッチボタン
/// </summary>
public class KTUISwitchButton : ExMonoBehaviour
{
	public GameObject messageReciever;
	public bool isOn;

	public GameObject objBase;
	public GameObject objButton;
	public SpriteRenderer srButtonOverlay;

	/// <summary>
	/// Animation progress between 0 and 1, separate from isOn so the knob can ease between
	/// positions.
	/// </summary>
	private float fPos;
	private float fWidthBase;
	private float fWidthButton;
	public float animeTime = 0.25f;

	protected override void OnStart(){
		base.OnStart();
		// Snaps to the starting state so the switch does not animate on its first frame.
		UpdatePos(true);
	}

	protected override void OnUpdate(){
		base.OnUpdate();
		fPos = GameMath.MoveValue(fPos, !isOn?0.0f:1.0f , Time.deltaTime / animeTime );
		UpdatePos();
	}

	public void UpdatePos( bool isImmediate = false ){
		if( isImmediate ){
			fPos = !isOn?0.0f:1.0f;
		}
		// Widths are read lazily and retried while still zero: sprite pixel width times 0.01, so
		// 200 px becomes 2.0 units.
		if( fWidthBase <= 0.0f ){
			if( objBase != null ){
				if( objBase.GetComponent<Renderer>() as SpriteRenderer ){
					Sprite s = (objBase.GetComponent<Renderer>() as SpriteRenderer).sprite;
					fWidthBase = s.rect.width * 0.01f;
				}
			}
		}
		if( fWidthButton <= 0.0f ){
			if( objButton != null ){
				if( objButton.GetComponent<Renderer>() as SpriteRenderer ){
					Sprite s = (objButton.GetComponent<Renderer>() as SpriteRenderer).sprite;
					fWidthButton = s.rect.width * 0.01f;
				}
			}
		}
		if( objButton != null ){
			float v = GameMath.Cos01(fPos * 0.5f); 
			// The knob is centred on the base with an offset of (v-0.5) times the free width. With
			// base 2.0 and knob 0.8 that is -0.6 at v 0 and +0.6 at v 1.
			objButton.transform.localPosition = new Vector3( ( v - 0.5f ) * ( fWidthBase - fWidthButton ), 0.0f , objButton.transform.localPosition.z );
			// srButtonOverlay must be assigned whenever objButton is, because it is used without a
			// null check.
			srButtonOverlay.color = new Color( 1.0f , 1.0f , 1.0f , v );
		}
	}

	public override void OnMouseEvent_MouseDown( MouseManager_EventParam p ){
		SoundManager.Instance.PlaySE( SE_ID.ID_Start , 1.0f );
		this.isOn = ( this.isOn ? false : true );
		if( messageReciever != null ){
			messageReciever.SendMessage( "OnChangeValue" , this.gameObject.name , SendMessageOptions.DontRequireReceiver );
		}
	}


}
