/*
 * Slides a panel sideways in and out, driving its offset from one progress value that runs from 0
 * to 2, where 1 is the recorded rest position. SetAnime picks a start, a target and the state to
 * enter on arrival. OnUpdate moves the value toward the target each frame and, once it is within
 * 0.01, either switches to that state or destroys the object. UpdatePos turns the value into an x
 * offset scaled by the main camera's screen width, and FinishAnime jumps straight to the end.
 */
using UnityEngine;

public class HomeOverlayUI_Slide : ExMonoBehaviour
{
    public enum Anime
    {

        None,
        OpenNext,   // 手前のウィンドウへ
        OpenBack,   // 奥のウィンドウへ
        Show,       // 開いている状態
        CloseBack,  // 奥のウィンドウへ閉じる
        CloseNext,  // 手前のウィンドウへ閉じる
        Destroy,
    }
    public float animationLength = 0.35f;

    public Anime anime = Anime.None;

    /// <summary>
    /// Current progress. Values above 1 and below 1 place the panel on opposite sides of its rest
    /// position.
    /// </summary>
    float fAlpha;
    float fAlphaTo;
    /// <summary>
    /// State to enter once fAlpha reaches fAlphaTo; None means no transition is running.
    /// </summary>
    Anime animeNext = Anime.None;

    bool isPosOrgRecord = false;
    Vector3 posOrg;

    protected override void OnStart()
    {
        base.OnStart();
        RecordPosOrg();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // The step is deltaTime divided by animationLength, so at 60 frames per second and the
        // default 0.35 it is about 0.048.
        fAlpha = GameMath.MoveValue(fAlpha, fAlphaTo, Time.deltaTime / animationLength);

        if (animeNext != Anime.None)
        {
            if (Mathf.Abs(fAlpha - fAlphaTo) < 0.01f)
            {
                fAlpha = fAlphaTo;
                if (animeNext == Anime.Destroy)
                {
                    // Returns at once so the panel is not moved in the frame it is destroyed.
                    Destroy(gameObject);
                    return;
                }
                else
                {
                    anime = animeNext;
                    animeNext = Anime.None;
                }
            }
        }

        UpdatePos();
    }

    public override bool IsDisableChild()
    {
        // Any state other than None or Show is a transition, and children are reported disabled
        // while it runs.
        if (anime != Anime.None && anime != Anime.Show)
            return true;

        return base.IsDisableChild();
    }

    void UpdatePos()
    {
        float x = 0.0f;
        if (fAlpha > 1.0f)
        {
            // Past 1 the offset is negated, so OpenBack and CloseNext move on the opposite side
            // from OpenNext and CloseBack.
            x = -GameMath.Cos01((fAlpha - 1.0f) * 0.5f);
        }
        else
        {
            x = GameMath.Cos01((1.0f - fAlpha) * 0.5f);
        }

        transform.localPosition = new Vector3(posOrg.x + x * CameraMain.Instance.wxScreen * 0.01f, posOrg.y, 0);
    }

    void RecordPosOrg()
    {
        // The rest position is taken only once, so later offsets do not build on a position that
        // has already moved.
        if (!isPosOrgRecord)
        {
            posOrg = transform.localPosition;
            isPosOrgRecord = true;
        }
    }

    public void SetAnime( Anime a)
    {
        // None and Destroy have no case here, so they only change anime and leave the progress and
        // the pending state as they were.
        switch (a)
        {
            // 開く新しいパネルは右から来て左の方のパネルは左に移動
            case Anime.OpenBack:
                fAlpha = 2.0f;
                fAlphaTo = 1.0f;
                animeNext = Anime.Show;
                break;
            case Anime.OpenNext:
                fAlpha = 0.0f;
                fAlphaTo = 1.0f;
                animeNext = Anime.Show;
                break;
            case Anime.Show:
                fAlpha = 1.0f;
                fAlphaTo = 1.0f;
                animeNext = Anime.None;
                break;
            case Anime.CloseBack:
                fAlpha = 1.0f;
                fAlphaTo = 0.0f;
                animeNext = Anime.Destroy;
                break;
            case Anime.CloseNext:
                fAlpha = 1.0f;
                fAlphaTo = 2.0f;
                animeNext = Anime.Destroy;
                break;
        }
        anime = a;

    }

    /** @brief  
     *
     *   アニメーションを最後のフレームまでスキップする
     *  @retval true  オブジェクトは残っている
     *  @retval false オブジェクトを破棄した
     */
    public bool FinishAnime()
    {
        if (animeNext != Anime.None)
        {
            // The position itself follows on the next update, through UpdatePos.
            fAlpha = fAlphaTo;
            anime = animeNext;

            if (anime == Anime.Destroy)
            {
                Destroy(gameObject);
                return false;
            }
        }

        return true;
    }
}
