/*
 * Sets up a camera that renders into a square render texture, sized from a child named Screen
 * whose world scale gives the visible area. On awake the Screen object is measured and the texture
 * side is doubled from 256 until it covers the larger side at 100 pixels per unit. The viewport
 * rect is then letterboxed to keep the aspect, and the Screen object is destroyed. A texture is
 * created, and later released, only when none was assigned.
 */
using UnityEngine;


public class LargeMap : ExMonoBehaviour
{
    public RenderTexture renderTexture = null;
    /// <summary>
    /// True only when this component created renderTexture, so an assigned texture is left to
    /// whoever supplied it.
    /// </summary>
    bool isAllocTexture = false;

    /// <summary>
    /// Divisor on the texture side; 2 on a 1024 side gives 512.
    /// </summary>
    public int textureSizeRate = 1;

    public float wxSizeScreen
    {
        get;
        set;
    }

    public float wySizeScreen
    {
        get;
        set;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        wxSizeScreen = 1.0f;
        wySizeScreen = 1.0f;

        // Without a Screen child the size stays 1 by 1 and the texture side stays 256.
        GameObject screenObj = gameObject.FindFromNameInChild("Screen");
        int textureSize = 256;
        
        if(screenObj != null)
        {
            wxSizeScreen = screenObj.transform.lossyScale.x;
            wySizeScreen = screenObj.transform.lossyScale.y;

            float width = wxSizeScreen * 100.0f;
            float height = wySizeScreen * 100.0f;

            if(width < height)
            {
                // For a 3.6 by 6.4 screen the height is 640, so 256 doubles to 512 and then 1024.
                while(textureSize < height)
                    textureSize *= 2;

                GetComponent<Camera>().rect = new Rect((1.0f - width / height) * 0.5f, 0.0f, width / height, 1.0f);
            }
            else
            {
                while(textureSize < width)
                    textureSize *= 2;
                // For a 6.4 by 3.6 screen the rect is (0, 0.21875, 1, 0.5625): the full width and
                // a centred band of the height.
                GetComponent<Camera>().rect = new Rect(0.0f, (1.0f - height / width) * 0.5f, 1.0f, height / width);
            }

            // Half the screen's height in world units, so the camera sees exactly the Screen
            // object's height.
            GetComponent<Camera>().orthographicSize = screenObj.transform.lossyScale.y * 0.5f;
            Destroy(screenObj);
        }

        if (renderTexture == null)
        {
            renderTexture = new RenderTexture(textureSize / textureSizeRate, textureSize / textureSizeRate, 0);
            renderTexture.useMipMap = false;
            renderTexture.autoGenerateMips = false;

            isAllocTexture = true;
        }

        // The aspect comes from the viewport rect so the picture is not stretched inside the band.
        GetComponent<Camera>().aspect = GetComponent<Camera>().rect.width / GetComponent<Camera>().rect.height;
        GetComponent<Camera>().targetTexture = renderTexture;

    }

    //------------------------------------------------------------------------
    /** リソース破棄 */
    protected override void OnDestroyCalled()
    {
        if (isAllocTexture)
        {
            if (renderTexture != null)
            {
                renderTexture.Release();
            }
            DestroyImmediate(renderTexture);
        }
        renderTexture = null;

        base.OnDestroyCalled();
    }

    /// <summary>
    /// HomeMapRenderer uses this rect as the UVs of its quad.
    /// </summary>
    public Rect GetRect()
    {
        return GetComponent<Camera>().rect;
    }
}
