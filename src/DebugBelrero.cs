using UnityEngine;
using KTNetwork;

/// <summary>
/// 新DebugPage
/// </summary>
public class DebugBelrero : CameraBase
{

}
