/*
 * Holds the left and right side-screen objects and an X value; offsetPos is built once from
 * offsetX and offsetY, so later changes to them leave it unchanged.
 */
using UnityEngine;

public class PCBrowserEventSideScreen : ExMonoBehaviour 
{
	public GameObject objectLeftScreen;
	public GameObject objectRightScreen;

	public static float offsetX = 0f;
	public static float offsetY = 0f;

    public static Vector3 offsetPos = new Vector3(offsetX, offsetY, 0f);

	public float fSideScreenX;
}
