/*
 * Drives one passive-skill slot button, shown for either the base warrior or the material warrior.
 * SetData stores both players, the slot index and which side this button stands for, then calls
 * Refresh. Refresh picks the passive from that player's passive array, hides or disables the
 * button, and fills in the name and, on the material side, a succession chance. OnPushButton
 * passes presses of the main button up to parent and toggles a detail window for the passive that
 * Refresh last picked, so Refresh must run before the detail button is used.
 */
using System;
using UnityEngine;

public class SelectPassiveButton : ExMonoBehaviour
{
    public GameObject detailWindow;

    public GameObject passiveButton;

    public GameObject detailButton;

    public GameObject parent;

    public PlayerData basePlayer;

    public PlayerData materialPlayer;

    public int nPassiveIndex;

    /// <summary>
    /// Detail window opened by the detail button. It is non-null while the window is open, so the
    /// next press closes it instead of opening another.
    /// </summary>
    protected GameObject objDetail;

    /// <summary>
    /// Passive chosen by the last Refresh, or null when the chosen player is missing. OnPushButton
    /// reads it to fill the detail window.
    /// </summary>
    private ConstPassiveSkill passiveSkill;

    /// <summary>
    /// Each child below is cached by its first FindFromNameInChildWithCache lookup, so later
    /// Refresh calls skip the search. objCommonFrameBase is cached by hand inside Refresh instead.
    /// </summary>
    public GameObject objChance;

    public GameObject objCommonFrameBase;

    public GameObject objName;

    public GameObject objChanceParam;

    public bool isBasePlayer = true;

    private bool isEnable = true;

    /// <summary>
    /// Setting this updates both the stored flag and the button's own enable. Refresh sets the
    /// button's enable directly and leaves isEnable as it is.
    /// </summary>
    public bool enable
    {
        get
        {
            return this.isEnable;
        }
        set
        {
            this.isEnable = value;
            this.passiveButton.GetComponent<KTUIButton>().enable = value;
        }
    }

    public void SetData(PlayerData basePlayer, PlayerData materialPlayer, int nPassiveIndex, bool isBase)
    {
        this.basePlayer = basePlayer;
        this.materialPlayer = materialPlayer;
        this.nPassiveIndex = nPassiveIndex;
        this.isBasePlayer = isBase;
        this.Refresh();
    }

    public void Refresh()
    {
        // Each Refresh starts from a visible, enabled button with no passive, so hiding or
        // disabling left over from an earlier call does not carry over.
        base.gameObject.SetActive(true);
        this.passiveButton.GetComponent<KTUIButton>().enable = true;
        this.passiveSkill = null;
        if (this.isBasePlayer)
        {
            if (this.basePlayer != null)
            {
                // Slots from nMaxPassive on are hidden; nMaxPassive is the number of slots.
                if (this.nPassiveIndex >= this.basePlayer.nMaxPassive)
                {
                    base.gameObject.SetActive(false);
                    return;
                }
                this.passiveSkill = this.basePlayer.passive[this.nPassiveIndex];
                if (!this.basePlayer.isEnablePassive(this.nPassiveIndex, 0))
                {
                    this.passiveButton.GetComponent<KTUIButton>().enable = false;
                }
            }
        }
        else if (this.materialPlayer != null)
        {
            if (this.nPassiveIndex >= this.materialPlayer.nMaxPassive)
            {
                base.gameObject.SetActive(false);
                return;
            }
            this.passiveSkill = this.materialPlayer.passive[this.nPassiveIndex];
            // On the material side a slot is also greyed out when the passive's flag is nonzero,
            // not only when isEnablePassive rejects it.
            if (!this.materialPlayer.isEnablePassive(this.nPassiveIndex, 0) || this.passiveSkill.flag > 0u)
            {
                this.passiveButton.GetComponent<KTUIButton>().enable = false;
            }
        }
        if (this.isBasePlayer)
        {
            // The base side shows no chance figure, so the Chance child and the frame base are
            // hidden. The frame base is found once by a two-step name search and kept in
            // objCommonFrameBase.
            this.passiveButton.FindFromNameInChildWithCache("Chance", ref this.objChance, int.MaxValue).SetActive(false);
            if (this.objCommonFrameBase == null)
            {
                this.objCommonFrameBase = this.passiveButton.FindFromNameInChild("CommonFrame", int.MaxValue).FindFromNameInChild("Base", int.MaxValue);
            }
            this.objCommonFrameBase.SetActive(false);
        }
        if (this.passiveSkill != null && this.passiveSkill.id > 0)
        {
            this.passiveButton.FindFromNameInChildWithCache("Name", ref this.objName, int.MaxValue).ChangeText(this.passiveSkill.name);
            if (!this.isBasePlayer)
            {
                int chance = ConstPassiveSkill.CalculateSuccessionChance(this.basePlayer, this.materialPlayer, this.nPassiveIndex);
                int limitCampaign_Successionup = LimitEventData.GetLimitCampaign_Successionup();
                // The campaign bonus is added only when it lies strictly between 0 and 100, and
                // the sum is capped at 100. For example, a chance of 85 with a bonus of 30 gives
                // 115, which is shown as 100%, and the figure is tinted as a raised value.
                if (limitCampaign_Successionup > 0 && limitCampaign_Successionup < 100)
                {
                    chance += limitCampaign_Successionup;
                    chance = Mathf.Min(chance, 100);
                    this.passiveButton.FindFromNameInChildWithCache("Chance_Param", ref this.objChanceParam, int.MaxValue).SetObjectColor(GameColor.PlusValue);
                }
                this.passiveButton.FindFromNameInChildWithCache("Chance_Param", ref this.objChanceParam, int.MaxValue).ChangeText(chance + "%".Localize());
            }
        }
        if (this.isBasePlayer)
        {
            // An empty base slot (no passive, or id 0) shows a placeholder name and hides the
            // detail button. An empty or disabled material slot hides the whole button instead.
            if (this.passiveSkill == null || this.passiveSkill.id == 0)
            {
                this.passiveButton.FindFromNameInChildWithCache("Name", ref this.objName, int.MaxValue).ChangeText("なし".Localize());
                this.detailButton.SetActive(false);
            }
        }
        else
        {
            if (this.passiveSkill == null || this.passiveSkill.id == 0)
            {
                base.gameObject.SetActive(false);
            }
            if (!this.materialPlayer.isEnablePassive(this.nPassiveIndex, 0))
            {
                base.gameObject.SetActive(false);
            }
        }
    }

    public void OnPushButton(string name)
    {
        // Presses of the main button are sent up to parent with this object's name, so the
        // receiver can tell which slot was chosen.
        if (name == "PassiveButton")
        {
            this.parent.SendMessage("OnPushButton", base.name);
        }
        if (name == "DetailButton")
        {
            if (this.objDetail != null)
            {
                this.objDetail.Close(null);
                this.objDetail = null;
            }
            else
            {
                SelectPassive selectPassive = base.gameObject.GetComponentInParent<SelectPassive>();
                // Opening is refused while the enclosing SelectPassive reports it is off screen.
                // Closing an open window has no such check.
                if (selectPassive && !selectPassive.isOnScreen)
                {
                    return;
                }
                if (this.passiveSkill != null)
                {
                    this.objDetail = UnityEngine.Object.Instantiate<GameObject>(this.detailWindow);
                    DetailSinglePassive detail = this.objDetail.GetComponent<DetailSinglePassive>();
                    detail.passiveSkill = this.passiveSkill;
                    detail.messageReciever = base.gameObject;
                    // The window is placed at x 0, at the detail button's height, and keeps its
                    // own depth.
                    this.objDetail.transform.position = new Vector3(0f, this.detailButton.transform.position.y, this.objDetail.transform.position.z);
                }
            }
        }
    }
}
