/*
 * Shows the remaining turns and the turn limit after a slash.
 */
using UnityEngine;

public class Info_Turn : MonoBehaviour
{
	public GameObject	objectNow;
	public GameObject	objectMax;

	public Info_Turn()
	{
		m_nMax			= 0;
		m_nNow			= 0;
	}

	public bool	isLimitTurn
	{
		get
		{
			return( m_nNow > m_nMax );
		}
	}

	public void	Show(bool isShow)
	{
		gameObject.SetActive( isShow );
	}
	/// <summary>
	/// Only the limit text is changed here, so Set must be called to refresh the remaining count.
	/// </summary>
	public void	Reset(int nMax)
	{
		m_nMax		= nMax;
		objectMax.ChangeText( string.Format("/{0}", m_nMax ));

		Show( m_nMax > 0 );
	}

	public void	Set(int nNow)
	{
		m_nNow		= nNow;

		int		nTurnLimit = m_nMax - m_nNow;
		if(nTurnLimit < 0)nTurnLimit = 0;

		objectNow.ChangeText( nTurnLimit.ToString() );
		// The display blinks at about a fifth of the limit, rounded. With a limit of 10,
		// 10*0.2+0.5 = 2.5 truncates to 2, so 2 or fewer remaining turns blink.
		objectNow.SetBlink ( nTurnLimit <= (int)((float)m_nMax * 0.2f+0.5f)  );
	}

	private int		m_nMax;
	private int		m_nNow;
}
