/*
 * Pop-up window driven by Tag_Pop. It lays out title, message and image slots for the chosen type,
 * receives the loaded sprite and can show highlight circles. A Back press becomes the isClick flag
 * that the tag polls.
 */
using UnityEngine;

public class ScriptPop : KTUIWindowBase {
	public GameObject	objTitle;
	public GameObject	objImage;
	public GameObject	objImage2;
	public GameObject	objMessage;
	public GameObject	objCircleJob;
	public GameObject	objCircleVictim;
	public GameObject	objCircleTarget;
	public bool			isClick;

	/// <summary>
	/// Seconds since the window started updating; presses are ignored until this passes 0.5.
	/// </summary>
	private float		fTimeTotal;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
		{
		base.OnUpdate();

		fTimeTotal += GameMath.DeltaTime();
	}

	public void	InitPopMessage( ScriptData.Tag_Pop.PopType type, string szTitle, string szMessage )
	{
		objTitle.ChangeText( szTitle );
		objMessage.ChangeText( szMessage );

		// ImageOnly uses objImage2 alone, Message uses objImage with title and text, and
		// InitPopImage follows the same split.
		if( type == ScriptData.Tag_Pop.PopType.ImageOnly ) {
			objTitle.SetActive( false );
			objImage.SetActive( false );
			objMessage.SetActive( false );
		} else {
			objImage2.SetActive( false );
		}
	}

	public void	InitPopImage( ScriptData.Tag_Pop.PopType type, Sprite sprite )
	{
		if( type == ScriptData.Tag_Pop.PopType.ImageOnly ) {
			objImage2.GetComponent<SpriteRenderer>().sprite = sprite;
		} else {
			objImage.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	public void	ShowCircleJob()
	{
		objCircleJob.SetActive( true );
	}

	public void	ShowCircleVictim()
	{
		objCircleVictim.SetActive( true );
	}

	public void	ShowCircleTarget()
	{
		objCircleTarget.SetActive( true );
	}

	public void OnPushButton( string name )
	{
		if( fTimeTotal <= 0.5f ) {
			return;
		}
		if( name == "Back" ) {
			// Back counts only once a sprite has been set, so the window cannot report a click
			// before its image arrives.
			if( objImage.GetComponent<SpriteRenderer>().sprite != null
			||  objImage2.GetComponent<SpriteRenderer>().sprite != null ) {
				isClick = true;
			}
		}
	}
}
