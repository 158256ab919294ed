/*
 * Common base for resource managers, with a shared static switch set through TouchUseFlagOnlyMode
 * and two abstract maintenance hooks.
 */
using UnityEngine;

public abstract class ResourceManager_Base : MonoBehaviour
{
    protected static bool isTouchUseFlagOnly = false;
    public static void TouchUseFlagOnlyMode(bool isSet)
    {
        isTouchUseFlagOnly = isSet;
    }
    public abstract void sysClearUseFlag();
    public abstract void sysReleaseRequest();
}
