/*
 * Empty camera-based scene controller that adds nothing to CameraBase.
 */
using UnityEngine;

public class DungeonRouteMain : CameraBase
{
	
}
