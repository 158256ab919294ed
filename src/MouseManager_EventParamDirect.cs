/*
 * Carries a global pixel position and an optional float value, 0 by default, with a mouse event.
 */
using UnityEngine;

public class MouseManager_EventParamDirect {

    public Vector3 posGlobal;
    public float fParam;

    public MouseManager_EventParamDirect(Vector3 pos, float param = 0)
    {
        posGlobal = pos;
        fParam = param;
    }

}
