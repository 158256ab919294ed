/*
 * Coroutine wait that ends when its AnimationStatus reports finished or, when none was assigned,
 * when isFinish is set.
 */
using UnityEngine;
using System.Collections;

public class WaitSync
{
	public volatile bool isFinish;
	public volatile AnimationStatus animeStatus;
	
	public IEnumerator Wait()
	{
		while(true)
		{
			// Once animeStatus is assigned, isFinish is no longer consulted.
			if(animeStatus != null)
			{
				if(animeStatus.isFinish) break;
			}
			else if(isFinish) break;
			yield return null;
		}
	}
}
