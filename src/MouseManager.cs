/*
 * Camera-based input helper kept as a static instance. At start it records the longer screen side
 * and a pixel-to-world scale, it passes mouse-down resets to its input plane, and its static
 * helpers turn a vector into a direction, an angle or a sector index.
 */
using UnityEngine;
using System;

public class MouseManager : CameraBase
{
    static MouseManager __instance;

    /// <summary>
    /// オーナーインスタンス
    /// </summary>
    public MouseManager_InputPlane inputPlane;

    public float SCREEN_LENGTH_MAX { get; set; }      // スクリーンサイズの長い方の長さ

    public float fMousePos2Pos { get; set; }

    /// <summary>
    /// 定数
    /// </summary>
    public float       slideLimitSP    = 3.0f;     // スライドの限界画素(SP版)
    public float       slideLimitWeb   = 1.0f;     // スライドの限界画素(WEB版)
    public float       tapTime         = 0.5f;     // タップとして扱う時間(秒)
    public float       autoSlideLength = 2.0f;     // 自動スライドにする幅

    /// <summary>
    /// Each construction overwrites the static field, so Instance returns the most recently built
    /// object.
    /// </summary>
    private MouseManager()
    {
        __instance = this;
    }

    public static MouseManager Instance { get { return __instance; } }

    /// <summary>
    /// マウスのの状態を更新する
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        // スクリーンの最大サイズを保存しておく
        if (Screen.width < Screen.height)
        {
            SCREEN_LENGTH_MAX = Screen.height;
        }
        else
        {
            SCREEN_LENGTH_MAX = Screen.width;
        }
        // The scale is CameraMain's wyScreen over the screen's pixel height times 0.01; e.g.
        // wyScreen 960 on a 960-pixel-high screen gives 0.01.
        fMousePos2Pos = (float)CameraMain.Instance.wyScreen / Screen.height * 0.01f;
    }

    public void OnUpdateScreenSize()
    {
        // Call after a screen size change so the scale follows it; SCREEN_LENGTH_MAX is not
        // recomputed here.
        fMousePos2Pos = (float)CameraMain.Instance.wyScreen / Screen.height * 0.01f;
    }

    public void ResetMouseDown()
    {
        inputPlane.ResetMouseDown();
    }

    public static Vector3 GetDirection(Vector3 v)
    {
        Vector3 vDir = v.Duplicate();
        vDir.Normalize();
        return vDir;
    }

    public static Vector3 GetDirection(Vector3 v, int nDivide, float fAngleOffset = 0.0f)
    {
        Vector3 vDir = v.Duplicate();
        vDir.Normalize();
        return vDir;
    }

    public static int GetAngleID(Vector3 v, int nDivide, float fAngleOffset = 0.0f)
    {
        Vector3 vDir    = GetDirection(v);
        // Atan2(x, y) measures from +y toward +x, so up is 0 and right is PI/2.
        float   fRadian = Mathf.Atan2(vDir.x, vDir.y);

        if (nDivide > 0)
        {
            fAngleOffset *= Mathf.Deg2Rad;

            float fDividRadian = Mathf.PI * 2.0f / nDivide;

            // Half a sector is added so each sector is centred on its index angle; with nDivide 4,
            // right gives 3PI/4 and index 1, left gives -PI/4, wrapped to 7PI/4, index 3.
            float fParam = (fRadian + fDividRadian * 0.5f - fAngleOffset);

            while (fParam < 0.0f)
            {
                fParam += (Mathf.PI * 2.0f);
            }

            return (int)(fParam / fDividRadian);
        }
        return -1;
    }

    public static float GetAngle(Vector3 v, int nDivide = 0, float fAngleOffset = 0.0f)
    {
        if (nDivide > 0)
        {
            // Index times sector width plus the offset gives the sector's centre; with nDivide 8,
            // down-left falls in sector 5, 225 degrees, returned as -135.
            float fDividRadian = Mathf.PI * 2.0f / nDivide;
            // The offset is given in degrees and turned into radians here, as in GetAngleID;
            // DeltaAngle folds the result into -180..180.
            return Mathf.DeltaAngle(0.0f, (fDividRadian * GetAngleID(v, nDivide, fAngleOffset) + fAngleOffset * Mathf.Deg2Rad) * Mathf.Rad2Deg);
        }
        else
        {
            // Without sectors the raw Atan2 angle comes back, in radians.
            Vector3 vDir = GetDirection(v);
            float fRadian = Mathf.Atan2(vDir.x, vDir.y);
            return fRadian;
        }
    }
}
