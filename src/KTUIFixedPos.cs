/*
 * Each LateUpdate pins the flagged world axes to position and leaves an unflagged x or y free. z
 * always comes from position.
 */
using UnityEngine;

public class KTUIFixedPos : MonoBehaviour {
	
	public bool isFixX = true;
	public bool isFixY = false;
	public Vector3 position = Vector3.zero;
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 pos = position;
		
		if(!isFixX)
		{
			pos.x = transform.position.x;
		}
		if(!isFixY)
		{
			pos.y = transform.position.y;
		}
		
		transform.position = pos;
	}
}
