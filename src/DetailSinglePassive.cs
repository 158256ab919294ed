/*
 * Detail window for one passive skill. OnStart fills the Name and Explain text children from
 * passiveSkill, or a localized placeholder and empty text when it is null, switches to the
 * enlightened icon when flagged, and opens the WindowParent child. Back calls Exit, whose OnExit
 * sends OnDetail_Close to messageReciever and closes that same child directly.
 */
using UnityEngine;

public class DetailSinglePassive : KTUIWindowBase
{
    public ConstPassiveSkill passiveSkill  { get; set; }
    public GameObject messageReciever;
    public GameObject objName;
    public GameObject objExplain;
    public GameObject objWindowParent;
    public bool isEnlighten;

    public GameObject objIcon;
    public GameObject objIconEnlighten;

    protected override void OnStart()
    {
        base.OnStart();
        // Defaults used when no passiveSkill was assigned before OnStart.
        string name = "なし".Localize();
        string explain = string.Empty;
        if (passiveSkill != null)
        {
            name = passiveSkill.name;
            explain = passiveSkill.explain;
        }

        SetParam("Name", name, ref this.objName);
        SetParam("Explain", explain, ref this.objExplain);

        // Only switches toward the enlightened icon; when false, both icons keep their prefab
        // state.
        if (isEnlighten)
        {
            objIcon.SetActive(false);
            objIconEnlighten.SetActive(true);
        }

        // 子供を探す
        gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);

        // 開く処理
        objWindowParent.Open();

    }

    /// <summary>
    /// The ref cache stores the found child in the field, so later lookups for the same name reuse
    /// it.
    /// </summary>
    private void SetParam(string name, int nValue, ref GameObject cache)
    { gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(nValue.ToString()); }

    private void SetParam(string name, string value, ref GameObject cache)
    { gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(value); }

    protected override void OnExit()
    {
        messageReciever.SendMessage("OnDetail_Close", SendMessageOptions.DontRequireReceiver);

        // Cached by OnStart, so this lookup normally returns the stored object.
        gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
        gameObject.CloseDirect(objWindowParent);

    }

    /// <summary>
    /// ボタンプッシュイベント
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            Exit();
        }
    }
}
