/*
 * Types a speech-bubble message out at ten characters per second. Setting message resets the shown
 * length and the timer, and OnUpdate raises the font's display length as time passes. The first
 * click completes the text, and a click after that sets isFinish for the owner to read.
 */
using UnityEngine;
using System.Collections;			//Coroutine使うのに必要


public class ScriptFukidashi : ExMonoBehaviour
{
	public GameObject objectBody;
	public GameObject objectArrow;
	public GameObject objectText;

	public float arrowX { get; set; }

	private string __message;
	public string message {
		get {
			return __message;
		}
		set {
			__message = value;
			UpdateMessage ();
		}
	}
	private int nMessageLength;
	private float fTime;
	private int nPrevLength;

	public bool isFinish;

	//コンストラクタ
	public ScriptFukidashi ()
	{
		arrowX = 0.0f;
		fTime = 0.0f;
		nPrevLength = 0;
		isFinish = false;
	}
	protected override void OnStart ()
	{
		base.OnStart ();
		objectArrow.transform.localPosition = new Vector3 ( arrowX, objectArrow.transform.localPosition.y, objectArrow.transform.localPosition.z );
	}
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		fTime += GameMath.DeltaTime ();
		// E.g. after 0.35 s, 3 characters are shown, capped at the text's total length.
		int nLength = (int)( fTime * 10.0f );
		if ( nLength >= nMessageLength ) {
			nLength = nMessageLength;
		}
		if ( nLength > nPrevLength ) {
			objectText.GetComponent<KTUIDrawFont> ().dispLength = nLength;
			nPrevLength = nLength;
		}
	}
	private void UpdateMessage ()
	{
		objectText.GetComponent<KTUIDrawFont> ().dispLength = 0;
		objectText.ChangeText ( message );
		nMessageLength = objectText.GetComponent<KTUIDrawFont> ().totalLength;
		fTime = 0.0f;
		nPrevLength = 0;
	}

	public override void OnMouseEvent_MouseDown ( MouseManager_EventParam p )
	{
		OnClickFade ();
	}

	private void OnClickFade ()
	{
		if ( nPrevLength < nMessageLength ) {
			// Shown length is time times ten, so setting time to the length in seconds overshoots
			// and the next update shows the whole text.
			fTime = (float)nMessageLength;
		} else {
			isFinish = true;
		}
	}
}
