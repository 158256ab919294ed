/*
 * Manages overlay screens under one parent object. OpenUI moves a given screen into a new holder
 * that has a slide component and a title bar. CloseUI, or a later OpenUI, gives the current holder
 * a close animation instead. One value, fAlpha, is pulled each frame toward 1 while a holder is
 * open and toward 0 otherwise, and it decides where the parent sits horizontally and whether it is
 * active. FinishAnime and ForceClose set that value directly to skip the fade. OnPushButton
 * forwards Back to the open screen and runs the title's search button.
 */
using UnityEngine;

public class HomeOverlayUIRoot : SceneMainBase
{
    public GameObject objUITitlePrefab;

    public GameObject objParent;
    public float fUITitleY = 2.73f;
    public float fUITitleScale = 1.5f;

    /// <summary>
    /// Open amount from 0 (hidden) to 1 (shown); OnUpdate eases it and UpdateAlpha turns it into
    /// the parent's x position and active state.
    /// </summary>
    float fAlpha;
    /// <summary>
    /// Holder from the latest OpenUI and the screen placed in it; both are cleared together as soon
    /// as a close animation starts.
    /// </summary>
    GameObject objOpen;
    GameObject objUI;

    protected override void OnAwake()
    {
        base.OnAwake();
        // レイヤー設定
        GameObjectExtension.SetLayerChildAll(this.gameObject, this.gameObject);
        // Applies the starting fAlpha of 0 at once, so the parent is deactivated before the first
        // update.
        UpdateAlpha();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Step is deltaTime × (1/0.35), about 2.86 per second, toward 1 while a holder is open and
        // toward 0 otherwise.
        this.fAlpha = GameMath.MoveValue(this.fAlpha, (this.objOpen != null)? 1.0f : 0.0f, Time.deltaTime * (1.0f / 0.35f));
        UpdateAlpha();
    }

    void UpdateAlpha()
    {
        if (CameraMain.Instance != null)
        {
            // wx is one hundredth of the camera's screen width (0.9/90 = 0.01); the Cos01 argument
            // runs from 0 at fAlpha 1 to 0.5 at fAlpha 0.
            float wx = CameraMain.Instance.wxScreen * (0.9f / 90.0f);
            float fPosX = GameMath.Cos01((1.0f - this.fAlpha) * 0.5f) * wx;
            this.objParent.transform.localPosition = new Vector3(fPosX, 0.0f, 1.0f);

            if (this.fAlpha < 0.001f)
            {
                this.objParent.SetActive(false);
            }
            else
            {
                this.objParent.SetActive(true);
            }
        }
    }

    public void OpenUI(GameObject obj, string szTitle, bool isNext = true, bool yahooSearch = false)
    {
        if (this.objOpen != null)
        {
            // The outgoing close direction is the opposite of the incoming open: a forward open
            // (isNext) pairs with CloseBack, a back open with CloseNext.
            var slide = this.objOpen.GetComponent<HomeOverlayUI_Slide>();
            slide.SetAnime((isNext)? HomeOverlayUI_Slide.Anime.CloseBack : HomeOverlayUI_Slide.Anime.CloseNext);
            this.objOpen = null;
            this.objUI = null;
        }

        //画面コンポーネントを拾う
        var objUIParent = this.objParent.CreateChildObject("UIParent");
        // Assigning transform.parent keeps the world position, so the local position is saved and
        // restored to keep the screen's offset inside its new holder.
        var posOld = obj.transform.localPosition;
        obj.transform.parent = objUIParent.transform;
        obj.transform.localPosition = posOld;

        objUIParent.transform.localPosition = new Vector3(0f, 0f, 10000f);
        var slideNew = objUIParent.AddComponent<HomeOverlayUI_Slide>();
        slideNew.SetAnime((isNext) ? HomeOverlayUI_Slide.Anime.OpenNext : HomeOverlayUI_Slide.Anime.OpenBack);

        this.objOpen = objUIParent;
        this.objUI = obj;

        GameObject objUITitle = (GameObject)GameObject.Instantiate(objUITitlePrefab);
        objUITitle.ToChildObject(objUIParent);
        objUITitle.transform.localPosition = new Vector3(0f, fUITitleY, 3.0f);
        objUITitle.transform.localScale = new Vector3(fUITitleScale, fUITitleScale, 1.0f);

        //タイトルの設定
        objUITitle.ChangeText(szTitle);

        var obj_yahoosearch = objUITitle.FindFromNameInChild("YahooSearch");
        // The search button is changed only when NetConf.IsYahooCollab is set and the title has
        // that child; its presses then reach this object's OnPushButton.
        if (NetConf.IsYahooCollab && obj_yahoosearch)
        {
            obj_yahoosearch.SetActive(yahooSearch);
            obj_yahoosearch.GetComponent<KTUIButton>().messageReciever = this.gameObject;
        }
    }

    public void CloseUI()
    {
        if (this.objOpen != null)
        {
            var slide = this.objOpen.GetComponent<HomeOverlayUI_Slide>();
            slide.SetAnime(HomeOverlayUI_Slide.Anime.CloseBack);
            this.objOpen = null;
            this.objUI = null;
        }
    }

    public void FinishAnime()
    {
        if (this.objOpen != null)
        {
            var slide = this.objOpen.GetComponent<HomeOverlayUI_Slide>();
            // The slide's result sets the end state at once, 1 or 0, instead of the gradual fade
            // in OnUpdate.
            if (slide.FinishAnime())
            {
                this.fAlpha = 1.0f;
            }
            else
            {
                this.fAlpha = 0.0f;
            }
        }
    }
    public void ForceClose()
    {
        // objOpen is left as it is, so if a holder is still open OnUpdate starts raising fAlpha
        // again on the next frame.
        this.fAlpha = 0.0f;
    }

    public GameObject GetOpenUI()
    {
        return this.objUI;
    }

    protected override GameObject GetParentObject()
    {
        return this.objParent;
    }

    /// <summary>
    /// Back is forwarded to the open screen only while its slide is settled (None or Show), so
    /// presses during a transition are dropped.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            if (this.objUI != null)
            {
                if (this.objOpen != null)
                {
                    var slide = this.objOpen.GetComponent<HomeOverlayUI_Slide>();
                    if (slide.anime == HomeOverlayUI_Slide.Anime.None || slide.anime == HomeOverlayUI_Slide.Anime.Show)
                    {
                        this.objUI.SendMessage("OnPushButton", "Back", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    this.objUI.SendMessage("OnPushButton", "Back", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else   if (name == "YahooSearch")
        {

            // GetComponentInParent also checks the found object itself, so the text comes from the
            // nearest KTUIDrawFont at or above the button.
            var title = this.gameObject.FindFromNameInChild(name).GetComponentInParent<KTUIDrawFont>();
            YahooTweetSearch.Search(title.Text);

        }
    }

    /// <summary>
    /// True while the open screen is mid-transition, that is in any state other than None or Show.
    /// </summary>
    public bool isAnime()
    {
        if (this.objOpen != null)
        {
            var slide = this.objOpen.GetComponent<HomeOverlayUI_Slide>();
            if (slide.anime != HomeOverlayUI_Slide.Anime.None && slide.anime != HomeOverlayUI_Slide.Anime.Show)
            {
                return true;
            }
        }
        // The fAlpha fade is not checked, so this returns false once a close has cleared objOpen,
        // even while the overlay is still sliding out.
        return false;
    }
}
