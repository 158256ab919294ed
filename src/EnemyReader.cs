/*
 * Loads enemy textures and their four meshes, either from local Resources or from a single asset
 * bundle. A public ID packs a color into the ID as nID + nColor * 100000, and ID2LocalID splits it
 * back so every loader builds the same image and color names. The release hook clears the texture
 * and mesh references, destroying the objects only when they came from an asset bundle.
 */
using UnityEngine;
using System.Collections;

public class EnemyReader : ResourceManager<EnemyResourceData, EnemyResourceData>
{
    public EnemyReader()
    {
        assetBandleType = AssetBandleType.Single;
    }

    public static EnemyReader Instance { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Set after base.OnAwake, so Instance is published only once the base setup has run.
        Instance = this;
    }

    /// <summary>
    /// Objects loaded locally only lose their references here, while bundle-loaded ones are
    /// destroyed. The method returns true in every case, including for a null resource.
    /// </summary>
    protected override bool ReleaseRequest(int nID, EnemyResourceData resource, bool isAssetBundle)
    {
        if (resource != null)
        {
            if (resource.texture != null)
            {
                if (isAssetBundle)
                {
                    Destroy(resource.texture);
                }
                resource.texture = null;
            }
            if (resource.mesh != null)
            {
                for (int i = 0; i < resource.mesh.Length; i++)
                {
                    if (resource.mesh[i] != null)
                    {
                        if (isAssetBundle)
                        {
                            Destroy(resource.mesh[i]);
                        }
                        resource.mesh[i] = null;
                    }
                }
                resource.mesh = null;
            }
        }
        return true;
    }

    /// <summary>
    /// Example: enemy 25 in color 3 becomes ID 300025. nID must stay in 0..99999 for ID2LocalID to
    /// recover the same pair.
    /// </summary>
    public ResourceReadAsync Get(int nID, int nColor)
    {
        return Get(nID + nColor * nOffsetColor);
    }

    protected override IEnumerator PreReadResource(PreReadResourceData data)
    {
        int nImageID;
        int nColor;
        ID2LocalID(data.nID, out nImageID, out nColor);
        // The texture is loaded first. Meshes are loaded only if it resolves, so a missing texture
        // leaves data.isRead false and no resource set.
        ResourceRequest request = Resources.LoadAsync(GetLocalResourceName(string.Format("enemy/stl_enemy_{0:D4}_{1}", nImageID, nColor.ToIDChar())));
        Texture2D texture = null;
        if (request != null)
        {
            // Yields one frame at a time until the async load finishes, so the coroutine never
            // blocks.
            while (!request.isDone)
            {
                yield return null;
            }
            texture = request.asset as Texture2D;
        }
        if (texture != null)
        {
            data.result.resource = new EnemyResourceData();
            data.result.resource.texture = texture;
            // There are exactly four mesh slots, numbered 00 to 03 in the asset name. A mesh that
            // fails to load leaves a null slot, but the data still counts as read.
            data.result.resource.mesh = new Mesh[4];
            data.result.resource.mesh.Clear();
            for (int i = 0; i < 4; i++)
            {
                request = Resources.LoadAsync(GetLocalResourceName(string.Format("enemy/enemymesh_{0:D4}_{1}_{2:D2}", nImageID, nColor.ToIDChar(), i)));
                if (request != null)
                {
                    while (!request.isDone)
                    {
                        yield return null;
                    }
                    data.result.resource.mesh[i] = request.asset as Mesh;
                }
            }
            data.isRead = true;
        }
    }

    protected override IEnumerator ReadAssetBandle_Single(int nID, AssetBundle bundle, ReadResourceResult result)
    {
        AssetBundleRequest request = null;
        int nImageID;
        int nColor;
        ID2LocalID(nID, out nImageID, out nColor);
        result.resource = new EnemyResourceData();
        result.resource.texture = null;
        string[] assetNames = bundle.GetAllAssetNames();
        if (assetNames.Length > 0)
        {
            // The texture is found by substring match against the bundle's asset names, and the
            // first hit wins. If nothing matches, texture stays null but the meshes are still
            // requested.
            string search_string = string.Format("stl_enemy_{0:D4}_{1}.bmp", nImageID, nColor.ToIDChar());
            foreach (var name in assetNames)
            {
                if (name.IndexOf(search_string) >= 0)
                {
                    request = bundle.LoadAssetAsync(name, typeof(Texture2D));
                    while (!request.isDone)
                    {
                        yield return null;
                    }
                    result.resource.texture = request.asset as Texture2D;
                    break;
                }
            }
        }
        result.resource.mesh = new Mesh[4];
        result.resource.mesh.Clear();
        for (int i = 0; i < 4; i++)
        {
            // Meshes are requested by name rather than searched for. An asset that is not a Mesh
            // ends up as null through the as cast.
            request = bundle.LoadAssetAsync(string.Format("enemymesh_{0:D4}_{1}_{2:D2}", nImageID, nColor.ToIDChar(), i), typeof(Mesh));
            while (!request.isDone)
            {
                yield return null;
            }
            result.resource.mesh[i] = request.asset as Mesh;
        }
    }

    protected override string GetResourceName(int nID)
    {
        int nImageID, nColor;
        ID2LocalID(nID, out nImageID, out nColor);
        return string.Format("enemy/enemy_{0:D4}_{1}", nImageID, nColor.ToIDChar());
    }

    private void ID2LocalID(int nID, out int nImageID, out int nColor)
    {
        // Example: 300025 gives nColor 3 and nImageID 25.
        nColor = nID / nOffsetColor;
        nID -= nColor * nOffsetColor;
        nImageID = nID;
    }
    const int nOffsetColor = 100000;
}
