/*
 * A CameraBase subclass whose start only runs the base start.
 */
using UnityEngine;

public class NoticeMain : CameraBase
{
    protected override void OnStart()
    {
        base.OnStart();
    }

}
