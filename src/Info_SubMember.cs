/*
 * Shows up to objectMember.Length sub-member buttons, fills them in order through Add with each
 * player's job icon, and clears them all at once through Reset; long presses are forwarded to
 * objReciever.
 */
using UnityEngine;

public class Info_SubMember : MonoBehaviour
{
	public PlayerSet	objReciever = null;
	public GameObject[]	objectMember = null;
	private Vector3[]	posOrg;
	private int			nSetup = 0;
	/// <summary>
	/// Slots parallel objectMember by index, and nSetup is the next free slot.
	/// </summary>
	private BattlePlayerData[] playerData = new BattlePlayerData[8];
	
	void Awake()
	{
		// Records each button's starting local position, using zero for empty entries, so that
		// indices line up with objectMember.
		if ( objectMember != null && objectMember.Length > 0 )
		{
			posOrg = new Vector3[objectMember.Length];
			for ( int i = 0; i < objectMember.Length; i++ )
			{
				if ( objectMember[i] != null )
				{
					posOrg[i] = objectMember[i].transform.localPosition;
				}
				else
				{
					posOrg[i] = Vector3.zero;
				}
			}
		}
	}
	
	public void Show( bool isShow )
	{
	}
	
	public void Set( int nNum )
	{
	}
	
	public void Reset()
	{
		if ( objectMember != null )
		{
			for ( int i = 0; i < objectMember.Length; i++ )
			{
				if ( objectMember[i] != null )
				{
					objectMember[i].gameObject.SetActive(false);
				}
			}
		}
		System.Array.Clear(playerData, 0, playerData.Length);
		nSetup = 0;
	}
	
	public void Add( BattlePlayerData player )
	{
		// Adds that arrive after every button is used are dropped; the icon comes from the
		// job-table entry for the player's job.
		if ( objectMember != null && nSetup < objectMember.Length )
		{
			playerData[nSetup] = player;
			objectMember[nSetup].GetComponent<KTUIButton>().SetButtonSprite(SpriteCorrecter.GetJobIcon(ConstData.Instance.jobData[player.playerData.nJob].nIconID), false);
			objectMember[nSetup].gameObject.SetActive(true);
			nSetup++;
		}
	}
	
	public void OnPushButtonLong( string name )
	{
		objReciever.OnPushButtonLong(name);
	}
}
