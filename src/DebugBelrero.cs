using UnityEngine;

/// <summary>
/// 新DebugPage
/// </summary>
public class DebugBelrero : CameraBase
{

}
