/*
 * Camera scene that adds nothing to CameraBase's behaviour.
 */
using UnityEngine;

public class DebugXu : CameraBase
{
}
