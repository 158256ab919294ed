/*
 * Shows a help balloon whose window widens to fit its text, and destroys it on a mouse-up or once
 * the input plane reports zero devices.
 */
using UnityEngine;

public class BaloonHelp
:	ExMonoBehaviour
{

	public	KTUIDrawWindow	scriptWindow;
	public	KTUIDrawFont	scriptText;

	/// <summary>
	/// Set with each Destroy so the balloon is destroyed only once, because Destroy does not remove
	/// the object until the end of the frame.
	/// </summary>
	bool	isClose	=	false ;

	string					__text = string.Empty;
	public	string			text
	{
		set { UpdateText(value); }
		get { return __text;  }
	}



	protected override void OnUpdate()
    {
		base.OnUpdate();

		if(	isClose == false	)
		{
			if(	MouseManager_InputPlane.Instance.GetDeviceNum() == 0	)
			{
				Destroy( gameObject );
				isClose = true ;
			}
		}
    }

	void	UpdateText( string	s )
	{
		if (__text != s)
		{
			__text = s ;

			scriptText.Text = s;
			scriptText.UpdateMesh(false, false);
			Vector3	v = scriptText.GetMesh().bounds.size;
			// Width is the text mesh width times the text's local X scale plus a 0.48 margin; the
			// window height is left as it was.
			scriptWindow.size = new Vector2(v.x * scriptText.transform.localScale.x + 0.48f, scriptWindow.size.y);
		}
	}

	public override	void	OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		//すぐに閉じる
		if( isClose == false	)
		{
			Destroy( gameObject ) ;
			isClose = true ;
		}
	}

}
