/*
 * Adds a periodic push animation to its object, timed from a shared global clock so objects with
 * the same cycle pulse together.
 */
using UnityEngine;


public class KTUIPushAnime : MonoBehaviour
{
	//配下を光らせるモーションを毎回入れるのはめんどくさい
	// ので勝手にそういうものを付けたい
	// 別のボタンで使われる時もあるかなぁ

	public KTUIButtonAnime.Type	type = KTUIButtonAnime.Type.FlashOver;
	public float				animeCycle = 2f;

	public float				animePower = 1f;
	public float				animeScale = 1f;



	public int					layerOffset = -1;
	

	KTUISynchroTime	animeTime;

	//--------------------------------------------------

	void Update()
	{
		// Runs when there is no renderer or it is enabled; a cycle of 0.01 or less turns the
		// effect off, and each turn of the timer adds one animation at 75% of animePower.
		if( gameObject.GetComponent<Renderer>() == null || gameObject.GetComponent<Renderer>().enabled )
		{
			if( animeCycle > 0.01f )
			{
				animeTime = KTUIGlobalSynchroTime.Instance.buttonAnime.Get( animeCycle , animeTime );
				
				if( animeTime.IsTurn() )
				{
					gameObject.AddPushAnime( layerOffset , animePower * 0.75f , type , animeScale );
				}
			}
		}
	}

	/// <summary>
	/// Resets the push anime.
	/// </summary>
	public void Reset()
	{	
		gameObject.RemovePushAnime();
	}

}
