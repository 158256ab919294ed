/*
 * Shows a notice that closes on any button press. Wait returns a coroutine, run on the game
 * controller, that ends once a press has set the shared flag; because it runs elsewhere, it keeps
 * polling after this object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class LicenseNotice : MonoBehaviour 
{
	// Finish
	private class Finish
	{
		public volatile bool isFinish = false;
	}
	private Finish		finish		=	new Finish();
	
	public void OnPushButton(string name)
	{
		finish.isFinish = true;
		Destroy(gameObject);
	}

	public Coroutine Wait()
	{
		return GameController.Instance.StartCoroutine(WaitInside(finish));
	}

	IEnumerator WaitInside(Finish f)
	{
	    while(!f.isFinish)
	    {
	        yield return	null;
	    }
		Debug.Log("WaitInside Finish");
	}
}
