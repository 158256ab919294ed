/*
 * Sets text on an information window and keeps itself in the shared ScriptObjectMain.COMPONENTS
 * list from Awake until it is destroyed.
 */
using UnityEngine;
using System.Collections;			//Coroutine使うのに必要
using ScriptData;					//GMTag使うのに必要

public class ScriptInfoMessage : MonoBehaviour
{
	public GameObject objectWindow;
	public GameObject objectText;

	public void SetText ( string message )
	{
		objectText.ChangeText ( message );
	}

	public void Awake()
	{
		ScriptObjectMain.COMPONENTS.Add(this);
	}

	public void OnDestroy()
	{
		ScriptObjectMain.COMPONENTS.Remove(this);
	}
}
