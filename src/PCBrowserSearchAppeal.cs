using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PCBrowserSearchAppeal : ExMonoBehaviour
{
	public GameObject objectPlayerList;
	/// <summary>
	/// Script for playerList
	/// </summary>
	public PCBrowserNoScrollbarList scriptPlayerList;

	public GameObject prefabPoster;		//Prefab for ImageObject
	public GameObject prefabDescription; //Prefab for Footer Description Object

	public GameObject objectItemContainer;

	//////////////////////////////////////////////////////////////////
	//	switch used when changing content
	static int cachedCategory				= -1;
	/// <summary>
	/// These static caches live past this component's lifetime and are shared by every instance.
	/// </summary>
	static List<Texture2D> cachedImages		= null;	//keep currently downloaded datas

	static List<string> gachaRates			= null;	//keep gacha rates when downlaoding now
	static List<string> gachaNotes			= null; //keep gacha note. Get from ServerInside.

	static List<string> gachaHeaders = null;

	//No1. category finish download images, show at once
	List<Texture2D> wwwNextImages			= new List<Texture2D>();
	
	/// <summary>
	/// Static, so the value persists across scene reloads.
	/// </summary>
	static float cachedTime				= 0.0f;

	/// <summary>
	/// category
	/// </summary>
	/// 	 0: playerlist
	///  	 1: gacha (event)
	/// 	 2: gacha (permanent)
	/// 	 3: loginBonus
	/// 	 4: present
	///  	 5: evolution
	/// 	 6: sp skill changer
	/// 	 7: passive changer
	/// 	 8: trainingbox
	/// 	 9: MilestoneBonus
	///      10: EventReward
	int nSearchCategory = 0;
	//////////////////////////////////////////////////////////////////

	//////////////////////////////////////////////////////////////////
	//	This is for checking processing is finished
	System.Collections.IEnumerator currentUpdateCoroutine;
	//////////////////////////////////////////////////////////////////


	void KeepCompilerQuiet()
	{
        if (cachedImages != null)
        {
        }
        if (gachaRates != null)
        {
        }
        if (gachaNotes != null)
        {
        }
        if (gachaHeaders != null)
        {
        }
        if (cachedCategory == 0)
        {
        }
        
        if (cachedTime != 0.0f)
        {
        }
        if (wwwNextImages != null)
        {
        }
        if (nSearchCategory == 0)
        {
        }
        if (currentUpdateCoroutine != null)
        {
        }
	}
}
