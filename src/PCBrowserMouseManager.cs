/*
 * Camera-based holder for a mouse plate object and a depth value; offsetPos is fixed from offsetX
 * and offsetY when the type initializes, and mouseLayerID defaults to PCBrowserExtraRegionInner.
 */
using UnityEngine;

public class PCBrowserMouseManager : CameraBase
{
    public static float offsetX = 0f;
    public static float offsetY = 0f;
    public static Vector3 offsetPos = new Vector3(offsetX, offsetY, 0f);

    public static LayerID mouseLayerID = LayerID.PCBrowserExtraRegionInner;

	public GameObject objectMousePlate;
	public float fDepth;
}
