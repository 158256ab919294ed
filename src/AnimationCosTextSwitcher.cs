/*
 * Cycles an object's text through a list in step with AnimationCos loop messages. Init sets the
 * sync count to the list length. A non-empty list activates the object and shows entry 0. A null
 * or empty list deactivates the object. Each loop message then shows the entry at index modulo the
 * list length.
 */
using UnityEngine;

public class AnimationCosTextSwitcher : MonoBehaviour 
{
	//----- params -----
	
	//----- field -----
	
	private string[]	asTextList	= null;
	private int			currIndex	= 0;

	//----- method -----

	public void SetTextList(string[] textList)
	{
		this.asTextList	= textList;
		
		Init();
	}

	/// <summary>
	/// Null messages are skipped. A null array leaves the current list as it is and skips Init.
	/// </summary>
	public void SetTextList(ServerMessage[] messageList)
	{
		if( messageList != null )
		{
			System.Collections.Generic.List<string>	list	= new System.Collections.Generic.List<string>();
			foreach(ServerMessage m in messageList)
			{
				if( m != null )
				{
					list.Add(m.message);
				}
			}
			this.asTextList	= list.ToArray();
		
			Init();
		}
	}

	private void Init()
	{
		AnimationCos	aniCos	= this.gameObject.GetComponent<AnimationCos>();
		if( aniCos != null )
		{
			aniCos.enabled	= true;
			aniCos.m_nSyncCount	= asTextList != null ? asTextList.Length : 0;

			if( asTextList != null && 
				asTextList.Length > 0  )
			{
				currIndex	= 0;
				this.gameObject.SetActive( true );
				this.gameObject.ChangeText( asTextList[currIndex] );
			}
			else
			{
				this.gameObject.SetActive( false );
			}
		}
		else
		{
			if( asTextList != null && 
				asTextList.Length > 0  )
			{
				this.gameObject.SetActive( true );
				this.gameObject.ChangeText( asTextList[0] );
			}
			else
			{
				this.gameObject.SetActive( false );
			}
		}
	}

	//
	// このイベントが　AnimationCos から返ってくる
	//
	// ポリモーフィズム的に現在のカウントを拾って
	// 何か描画とかするなら、使えるかもしれんよ
	public void OnAnimationCosLoop( int index )
	{
		currIndex	= index;
		
		// 指定のIndexが見える
		if( asTextList!=null && 
			asTextList.Length > 1 )
		{
			currIndex	= currIndex % asTextList.Length;
		
			// Textを切り替え
			this.gameObject.ChangeText( asTextList[currIndex] );
		}
	}
}
