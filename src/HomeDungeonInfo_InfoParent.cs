/*
 * Spawns a pulsing copy of the noise effect's sprite once the inherited GetRate value reaches its
 * end. On each update, OnUpdate reads the rate. When the rate is essentially 1 and the noise
 * sprite exists, AddLoopAnime builds a child "Anime" object one sorting order above the circle.
 * isCreateLoopAnime keeps that object from being built twice.
 */
using UnityEngine;

public class HomeDungeonInfo_InfoParent : HomeUIRoot_Child<HomeDungeonInfoRoot>
{
    public GameObject objectLineAnime;
    public GameObject objectDungeonName;
    bool isCreateAnime;
    public KTUIEffectedSprite_Noise noiseScript;
    public SpriteRenderer spriteCircle;
    public bool isCreateLoopAnime;

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float fRate = GetRate();
        if ( fRate < 0.0001f )
        {
            return;
        }

        if ( !isCreateAnime )
        {
            isCreateAnime = true;
        }

        //長方形が終わったらループアニメする
        if ( fRate >= 0.9999f )
        {
            if ( !isCreateLoopAnime )
            {
                // The flag is set only after a sprite was found, so a missing sprite is checked
                // again on every frame.
                if ( noiseScript.sprite != null )
                {
                    AddLoopAnime( noiseScript.sprite, spriteCircle.sortingOrder + 1, 450f );
                    isCreateLoopAnime = true;
                }
            }
        }
    }

    void AddLoopAnime( Sprite sprite, int nSortingOrder, float fZ )
    {
        GameObject obj = gameObject.CreateChildObject( "Anime" );
        SpriteRenderer sr = obj.AddSpriteRenderer();
        sr.sprite = sprite;
        sr.sortingOrder = nSortingOrder;
        HomeDungeonSelectNew_NewAnime anime = obj.AddComponent<HomeDungeonSelectNew_NewAnime>();
        anime.scaleAdd = 0.3f;
        anime.animeTime = 0.35f;
        anime.animeInterval = 2f;
        obj.transform.localPosition = new Vector3( 0f, 0f, fZ );

    }

}
