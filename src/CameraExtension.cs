/*
 * Converts between screen pixel coordinates, pixel coordinates inside a camera's target texture,
 * and orthographic world offsets from a camera's viewport centre. Cameras without a target texture
 * treat screen pixels as their own pixels, so only the texture branches do real mapping. Those
 * branches use CameraMain's letterbox rectangles to strip the black border and to account for
 * zoom. The WithRef methods write into caller-supplied references, and the value-returning methods
 * wrap them with temporaries. Pos2GlobalPixel runs the mapping in the opposite direction, from
 * camera position back to screen pixels.
 */
using UnityEngine;

public static class CameraExtension
{
    public static Vector3 GlobalPixel2CameraPixel(this Camera camera, Vector3 globalPixel)
    {
        Vector3 v = default(Vector3);
        Rect tmpRectCamera = default(Rect);
        GlobalPixel2CameraPixelWithRef(camera, globalPixel, ref v, ref tmpRectCamera);
        return v;
    }

    /// <summary>
    /// 画面上のピクセル座標から、(camera.targetTexture != null ? cameraのピクセル座標へ : 画面上のピクセル座標と同じ)へ変換する。
    /// </summary>
    public static void GlobalPixel2CameraPixelWithRef(this Camera camera, Vector3 globalPixel, ref Vector3 refV, ref Rect refRectCamera)
    {
        if (camera.targetTexture != null)
        {
            // 枠外かもしれないので、強制的に全体枠表示状態へ戻す
            refRectCamera.x = 0;
            refRectCamera.y = 0;
            refRectCamera.width = 1;
            refRectCamera.height = 1;
            // hoge is the letterboxed game area of the screen as fractions from 0 to 1, and it is
            // cached once per frame by CameraMain.
            Rect hoge = CameraMain.GetCameraRectScreen();
            // After this call, refRectCamera holds the part of the texture that the full screen
            // frame covers, and its width and height act as the zoom factor below.
            CameraMain.GetCameraRectWithRef(ref refRectCamera, camera.targetTexture);

            float w = camera.targetTexture.width;
            float h = camera.targetTexture.height;
            // globalPixel（画面上の絶対座標）を、Screen.width,Screen.height で割って、画面上の相対位置(0.0~1.0）へ変換 
            float screenX = globalPixel.x / Screen.width;
            float screenY = globalPixel.y / Screen.height;
            
            // hoge.x~hoge.y:黒枠が含まれているスクリーン座標系から、さっき求めた相対位置から、有効表示範囲（0.0~1.0）へ変換
            float rectX = (screenX - hoge.xMin) / hoge.width;
            float rectY = (screenY - hoge.yMin) / hoge.height;

            // 通常１倍の時の状態を算出したので、refRectCamera.width等でZoomInを考慮している
            refV.x = ((rectX - 0.5f) * refRectCamera.width + 0.5f) * w;
            refV.y = ((rectY - 0.5f) * refRectCamera.height + 0.5f) * h;
            refV.z = globalPixel.z;
        }
        else
        {
            // With no target texture the camera renders to the screen, so the coordinates pass
            // through unchanged.
            refV.x = globalPixel.x;
            refV.y = globalPixel.y;
            refV.z = globalPixel.z;
        }
    }

    public static bool IsInsideGlobalPixel(this Camera camera, Vector3 globalPixel)
    {
        Vector3 v = default(Vector3);
        Rect tmpRectCamera = new Rect(0, 0, 1, 1);
        return IsInsideGlobalPixelWithRef(camera, globalPixel, ref v, ref tmpRectCamera);
    }
    /// <summary>
    /// Checks whether the point falls inside camera.rect, scaled to texture or screen pixels.
    /// Points exactly on an edge count as inside. For example, with xMin 0.25, width 0.5 and w =
    /// 800, x must lie between 200 and 600.
    /// </summary>
    public static bool IsInsideGlobalPixelWithRef(this Camera camera, Vector3 globalPixel, ref Vector3 refV, ref Rect refRectCamera)
    {
        float w, h;
        if (camera.targetTexture != null)
        {
            w = camera.targetTexture.width;
            h = camera.targetTexture.height;
            GlobalPixel2CameraPixelWithRef(camera, globalPixel, ref refV, ref refRectCamera);
        }
        else
        {
            w = Screen.width;
            h = Screen.height;
            refV.x = globalPixel.x;
            refV.y = globalPixel.y;
            refV.z = globalPixel.z;
        }

        if (refV.x < camera.rect.xMin * w)
        {
            return false;
        }
        if (refV.y < camera.rect.yMin * h)
        {
            return false;
        }
        if (refV.x > (camera.rect.xMin + camera.rect.width) * w)
        {
            return false;
        }
        if (refV.y > (camera.rect.yMin + camera.rect.height) * h)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 画面上のピクセル座標から、取得したいpositionへ変換する。
    /// CameraのRenderされている絶対座標は求まらない。
    /// カメラ自体の相対位置と、カメラのポジションから求める必要がある。
    /// </summary>
    public static Vector3 GlobalPixel2Pos(this Camera camera, Vector3 globalPixel)
    {
        Vector3 v = default(Vector3);
        Rect tmpRectCamera = default(Rect);
        GlobalPixel2PosWithRef(camera, globalPixel, ref v, ref tmpRectCamera);
        return v;
    }
    /// <summary>
    /// Gives world units relative to the viewport centre, not an absolute position. tmpRectCamera
    /// is overwritten only when the camera has a target texture.
    /// </summary>
    public static void GlobalPixel2PosWithRef(this Camera camera, Vector3 globalPixel, ref Vector3 refV, ref Rect tmpRectCamera)
    {
        Rect rect = camera.rect;
        float w, h;
        if (camera.targetTexture != null)
        {
            w = camera.targetTexture.width;
            h = camera.targetTexture.height;
            GlobalPixel2CameraPixelWithRef(camera, globalPixel, ref refV, ref tmpRectCamera);
        }
        else
        {
            w = Screen.width;
            h = Screen.height;
            refV.x = globalPixel.x;
            refV.y = globalPixel.y;
            refV.z = globalPixel.z;
        }
        // ox and oy are the viewport centre in pixels of the texture or screen, which becomes the
        // origin of the result.
        float ox = (rect.xMin + rect.width * 0.5f) * w;
        float oy = (rect.yMin + rect.height * 0.5f) * h;

        // The orthographic size is half the view height in world units, so pixels are scaled by 2
        // * size / pixelHeight on both axes. With pixelHeight 960 and size 4.8, a 100-pixel offset
        // gives 1.0 unit.
        refV.x = ((refV.x - ox) / (float)camera.pixelHeight * 2 * camera.orthographicSize);
        refV.y = ((refV.y - oy) / (float)camera.pixelHeight * 2 * camera.orthographicSize);
    }

    /// <summary>
    /// カメラ座標からピクセル座標へ変換する。
    /// </summary>
    public static Vector3 Pos2GlobalPixel(this Camera camera, Vector3 pos)
    {
        Rect rect = camera.rect;

        float w, h;
        if (camera.targetTexture != null)
        {
            w = camera.targetTexture.width;
            h = camera.targetTexture.height;
        }
        else
        {
            w = Screen.width;
            h = Screen.height;
        }
        float ox = (rect.xMin + rect.width * 0.5f) * w;
        float oy = (rect.yMin + rect.height * 0.5f) * h;

        // Undoes the scaling in GlobalPixel2PosWithRef, giving a pixel position in texture or
        // screen space.
        Vector3 refV = new Vector3(pos.x * camera.pixelHeight / 2.0f / camera.orthographicSize + ox, pos.y * camera.pixelHeight / 2.0f / camera.orthographicSize + oy, pos.z);

        if (camera.targetTexture != null)
        {
            // rectScreenFull is the letterbox area on screen, and rectTex is the matching area
            // inside the texture.
            Rect rectScreenFull = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1));
            Rect rectTex = CameraMain.GetCameraRect(new Rect(0, 0, 1, 1), camera.targetTexture);

            // 画面上の相対数値
            float screenX = refV.x / w;
            float screenY = refV.y / h;

            // 画面上の絶対座標へ変換（ZoomInしてるのも考慮）
            float rateX = ((screenX - rectTex.xMin) / rectTex.width - 0.5f) * rectScreenFull.width + 0.5f;
            float rateY = ((screenY - rectTex.yMin) / rectTex.height - 0.5f) * rectScreenFull.height + 0.5f;
            refV = new Vector3(rateX * Screen.width, rateY * Screen.height, refV.z);
        }

        return refV;
    }
}
