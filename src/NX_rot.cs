/*
 * Spins the object continuously about its local axes at rot_x, rot_y and rot_z degrees per second.
 */
using UnityEngine;

public class NX_rot : MonoBehaviour {
	public	float	rot_x;
	public	float	rot_y;
	public	float	rot_z;

	void Update()
	{
		transform.Rotate(new Vector3(rot_x, rot_y, rot_z) * Time.deltaTime);
	}
}
