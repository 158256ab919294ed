/*
 * A window lists a player's passive skills in up to four numbered rows of child objects, each with
 * a reading, a name, an explanation and a disabled-reason label. OnStart resolves each row's
 * objects by name into the four arrays and takes the slots to show from GetPassiveList. It fills
 * each row through SetLayout_Normal or SetLayout_Enlighten, depending on bIsEnlightenPassive. In
 * enlighten mode it also retitles the window and switches to the two-row layout. The window parent
 * is opened after the rows are filled and is closed through OnExit.
 */
using UnityEngine;

public class PassiveDetail : KTUIWindowBase {
    public BattlePlayerData playerData { get; set; }

    protected override void OnStart() {
        base.OnStart();
        // Resolves all four rows up front, even rows the current mode leaves empty. This fills the
        // array entries before the layout methods call SetActive on them directly.
        for (int i = 0; i != 4; i++) {
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_PassiveRubi" + (i + 1), ref this.aObjParamPassiveRubi[i], 2147483647);
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_Passive" + (i + 1), ref this.aObjParamPassive[i], 2147483647);
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_PassiveExp" + (i + 1), ref this.aObjParamPassiveExp[i], 2147483647);
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Param_PassiveDis" + (i + 1), ref this.aObjParamPassiveDis[i], 2147483647);
        }
        ConstPassiveSkill[] passiveList = this.GetPassiveList();
        GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "WindowParent", ref this.objWindowParent, 2147483647);
        // One row is filled per returned slot; rows past the list's length are not touched here.
        for (int i = 0; i != passiveList.Length; i++) {
            if (this.bIsEnlightenPassive) {
                this.SetLayout_Enlighten(i, passiveList[i]);
            }
            else {
                this.SetLayout_Normal(i, passiveList[i]);
            }
        }
        // Enlighten mode shows two rows. It hides the third row's icon, the underline and the
        // fourth name object, and swaps the three-skill frames for the two-skill ones. It also
        // moves the window parent to world position (0, -1.5, 0).
        if (this.bIsEnlightenPassive) {
            GameObjectExtension.ChangeText(this.objTitle, "開眼特性".Localize());
            this.objUnderLine2.SetActive(false);
            this.objIcon3.SetActive(false);
            this.aObjParamPassive[3].SetActive(false);
            GameObjectExtension.FindFromNameInChild(base.gameObject, "InfoWindow_2Skills", 2147483647).SetActive(true);
            GameObjectExtension.FindFromNameInChild(base.gameObject, "InfoWindow_3Skills", 2147483647).SetActive(false);
            GameObjectExtension.FindFromNameInChild(base.gameObject, "PassiveGroundwork_2Skills", 2147483647).SetActive(true);
            GameObjectExtension.FindFromNameInChild(base.gameObject, "PassiveGroundwork_3Skills", 2147483647).SetActive(false);
            GameObjectExtension.FindFromNameInChild(base.gameObject, "WindowParent", 2147483647).transform.position = new Vector3(0f, -1.5f, 0f);
        }
        GameObjectExtension.Open(this.objWindowParent, SE_ID.Default);
    }

    public void OnPushButton(string name) {
        if (name == "Back") {
            base.Exit();
        }
    }

    private void SetParam(string name, int nValue, ref GameObject cache) {
        GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, name, ref cache, 2147483647), nValue.ToString());
    }

    private void SetParam(string name, string value, ref GameObject cache) {
        GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, name, ref cache, 2147483647), value);
    }

    private void SetColor(string name, Color color, ref GameObject cache) {
        GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, name, ref cache, 2147483647), color);
    }

    protected override void OnExit() {
        GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "WindowParent", ref this.objWindowParent, 2147483647);
        GameObjectExtension.CloseDirect(base.gameObject, this.objWindowParent);
    }

    /// <summary>
    /// The enlighten icon for the row is shown and the normal icon hidden in every case. The
    /// outcomes are checked in order. A real skill (id not 0) shows its reading, its name plus an
    /// enlighten suffix and its explanation, all in GameColor.PlusValue. Otherwise, the player
    /// conditions below show "-" with a grey reason label. Otherwise, row 0 and the later rows each
    /// get their own grey placeholder name and explanation.
    /// </summary>
    protected void SetLayout_Enlighten(int index, ConstPassiveSkill skill) {
        this.aObjParamPassive[index].SetActive(true);
        GameObjectExtension.FindFromNameInChild(base.gameObject, "Icon_EnlightenPassive" + (index + 1), 2147483647).SetActive(true);
        GameObjectExtension.FindFromNameInChild(base.gameObject, "Icon_Passive" + (index + 1), 2147483647).SetActive(false);
        if (skill != null && skill.id != 0) {
            this.aObjParamPassiveExp[index].SetActive(true);
            this.SetParam("Param_PassiveRubi" + (index + 1), skill.rubi, ref this.aObjParamPassiveRubi[index]);
            this.SetParam("Param_Passive" + (index + 1), skill.name + "（開眼特性）".Localize(), ref this.aObjParamPassive[index]);
            this.SetParam("Param_PassiveExp" + (index + 1), skill.explain, ref this.aObjParamPassiveExp[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), GameColor.PlusValue, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), GameColor.PlusValue, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveExp" + (index + 1), GameColor.PlusValue, ref this.aObjParamPassiveExp[index]);
        }
        else if ((this.playerData.playerData.isEnablePassive(0, 0) && this.playerData.playerData.passive[0].flag > 0U) || this.playerData.playerData.nPower == 47) {
            this.aObjParamPassiveDis[index].SetActive(true);
            this.SetParam("Param_Passive" + (index + 1), "-".Localize(), ref this.aObjParamPassive[index]);
            this.SetParam("Param_PassiveDis" + (index + 1), "特性を習得できません".Localize(), ref this.aObjParamPassiveDis[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveDis" + (index + 1), Color.grey, ref this.aObjParamPassiveDis[index]);
        }
        else if (index == 0) {
            this.aObjParamPassiveExp[index].SetActive(true);
            this.SetParam("Param_Passive" + (index + 1), "なし（開眼修行で解放）".Localize(), ref this.aObjParamPassive[index]);
            this.SetParam("Param_PassiveExp" + (index + 1), "開眼修行により、\n特性を獲得できることがあります。".Localize(), ref this.aObjParamPassiveExp[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveExp" + (index + 1), Color.grey, ref this.aObjParamPassiveExp[index]);
        }
        else {
            this.aObjParamPassiveExp[index].SetActive(true);
            this.SetParam("Param_Passive" + (index + 1), "なし（大開眼修行で解放）".Localize(), ref this.aObjParamPassive[index]);
            this.SetParam("Param_PassiveExp" + (index + 1), "大開眼修行により、\n特性を獲得できることがあります。".Localize(), ref this.aObjParamPassiveExp[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveExp" + (index + 1), Color.grey, ref this.aObjParamPassiveExp[index]);
        }
    }

    /// <summary>
    /// A row counts as unlocked only when bDisableAll is false and isEnablePassive(index,
    /// nDisplayLevelOverride) is true. With a skill, unlocked rows show the name and explanation in
    /// white, and locked rows append the unlock level and turn grey. Without a skill, unlocked rows
    /// show passiveSkill[0]'s name with a reason label in white. Rows at or past nMaxPassive show
    /// "-" in grey. The remaining rows show passiveSkill[0]'s name with the unlock level in grey.
    /// </summary>
    protected void SetLayout_Normal(int index, ConstPassiveSkill skill) {
        this.aObjParamPassiveRubi[index].SetActive(true);
        if (skill != null && skill.id != 0) {
            this.SetParam("Param_PassiveRubi" + (index + 1), skill.rubi, ref this.aObjParamPassiveRubi[index]);
            // Setting bDisableAll sends every skill row to the locked grey branch, whatever the
            // player's level.
            if (!this.bDisableAll && this.playerData.playerData.isEnablePassive(index, this.nDisplayLevelOverride)) {
                this.aObjParamPassive[index].SetActive(true);
                this.SetParam("Param_Passive" + (index + 1), skill.name, ref this.aObjParamPassive[index]);
                this.aObjParamPassiveExp[index].SetActive(true);
                this.SetParam("Param_PassiveExp" + (index + 1), skill.explain, ref this.aObjParamPassiveExp[index]);
                this.SetColor("Param_PassiveRubi" + (index + 1), Color.white, ref this.aObjParamPassiveRubi[index]);
                this.SetColor("Param_Passive" + (index + 1), Color.white, ref this.aObjParamPassive[index]);
                this.SetColor("Param_PassiveExp" + (index + 1), Color.white, ref this.aObjParamPassiveExp[index]);
            }
            else {
                this.aObjParamPassive[index].SetActive(true);
                // The unlock level comes from the player's rarity entry. For index 1 with
                // passiveOpenLevel[1] = 30, {0} becomes 30 and the formatted text is appended to
                // the skill name.
                string value = skill.name + string.Format("（Lv{0}で解放）".Localize(),
                    ConstData.Instance.playerRarity[this.playerData.playerData.nRare].passiveOpenLevel[index]);
                this.SetParam("Param_Passive" + (index + 1), value, ref this.aObjParamPassive[index]);
                this.aObjParamPassiveExp[index].SetActive(true);
                this.SetParam("Param_PassiveExp" + (index + 1), skill.explain, ref this.aObjParamPassiveExp[index]);
                this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
                this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
                this.SetColor("Param_PassiveExp" + (index + 1), Color.grey, ref this.aObjParamPassiveExp[index]);
            }
        }
        else if (!this.bDisableAll && this.playerData.playerData.isEnablePassive(index, this.nDisplayLevelOverride)) {
            this.aObjParamPassive[index].SetActive(true);
            this.SetParam("Param_Passive" + (index + 1), ConstData.Instance.passiveSkill[0].name, ref this.aObjParamPassive[index]);
            this.aObjParamPassiveDis[index].SetActive(true);
            this.SetParam("Param_PassiveDis" + (index + 1), "特性を習得していません".Localize(), ref this.aObjParamPassiveDis[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.white, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.white, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveDis" + (index + 1), Color.white, ref this.aObjParamPassiveDis[index]);
        }
        else if (this.playerData.playerData.nMaxPassive <= index) {
            this.aObjParamPassive[index].SetActive(true);
            this.SetParam("Param_Passive" + (index + 1), "-", ref this.aObjParamPassive[index]);
            this.aObjParamPassiveDis[index].SetActive(true);
            this.SetParam("Param_PassiveDis" + (index + 1), "特性を習得できません".Localize(), ref this.aObjParamPassiveDis[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveDis" + (index + 1), Color.grey, ref this.aObjParamPassiveDis[index]);
        }
        else {
            this.aObjParamPassive[index].SetActive(true);
            string value2 = ConstData.Instance.passiveSkill[0].name + string.Format("（Lv{0}で解放）".Localize(),
                ConstData.Instance.playerRarity[this.playerData.playerData.nRare].passiveOpenLevel[index]);
            this.SetParam("Param_Passive" + (index + 1), value2, ref this.aObjParamPassive[index]);
            this.aObjParamPassiveDis[index].SetActive(true);
            // value2 is reused here; the name object already has its text, so this string only
            // feeds the disabled-reason label.
            value2 = "解放後、特性を継承できます".Localize();
            this.SetParam("Param_PassiveDis" + (index + 1), value2, ref this.aObjParamPassiveDis[index]);
            this.SetColor("Param_PassiveRubi" + (index + 1), Color.grey, ref this.aObjParamPassiveRubi[index]);
            this.SetColor("Param_Passive" + (index + 1), Color.grey, ref this.aObjParamPassive[index]);
            this.SetColor("Param_PassiveDis" + (index + 1), Color.grey, ref this.aObjParamPassiveDis[index]);
        }
    }

    /// <summary>
    /// Picks the slots for the current mode from the player's passive array and packs them from
    /// result[0]. Normal mode copies entries 0 to 2, and enlighten mode copies entries from index 3
    /// on. With five passives in enlighten mode, result[0] = passive[3] and result[1] = passive[4].
    /// The array length is the mode's GameDefine slot count. Slots that receive no entry stay null,
    /// and the layout methods treat null like an empty skill. Returns null when the player has no
    /// passive array.
    /// </summary>
    protected ConstPassiveSkill[] GetPassiveList() {
        int nSlotNum = (!this.bIsEnlightenPassive) ? GameDefine.PLAYER_PASSIVE_NUM : GameDefine.PLAYER_ENLIGHTEN_PASSIVE_NUM;
        ConstPassiveSkill[] result = new ConstPassiveSkill[nSlotNum];
        if (this.playerData.playerData.passive == null) {
            return null;
        }
        int nIndex = 0;
        for (int i = 0; i < this.playerData.playerData.passive.Length; i++) {
            // Together, the two tests keep i < 3 in normal mode and i >= 3 in enlighten mode.
            if (i >= 3 || !this.bIsEnlightenPassive) {
                if (3 > i || this.bIsEnlightenPassive) {
                    result[nIndex++] = this.playerData.playerData.passive[i];
                }
            }
        }
        return result;
    }

    public GameObject messageReciever;

    public GameObject[] aObjParamPassiveRubi = new GameObject[4];

    public GameObject[] aObjParamPassive = new GameObject[4];

    public GameObject[] aObjParamPassiveExp = new GameObject[4];

    public GameObject[] aObjParamPassiveDis = new GameObject[4];

    public GameObject objWindowParent;

    /// <summary>
    /// When true, every normal-mode row is treated as locked.
    /// </summary>
    public bool bDisableAll;

    /// <summary>
    /// Passed as the second argument to isEnablePassive for each normal-mode row.
    /// </summary>
    public int nDisplayLevelOverride;

    /// <summary>
    /// Chooses the enlighten slots, the enlighten layout and the two-row window instead of the
    /// normal three-slot view.
    /// </summary>
    public bool bIsEnlightenPassive;

    public GameObject objTitle;

    public GameObject objUnderLine2;

    public GameObject objIcon3;
}
