/*
 * Drives a screen where the user picks how many Reiso consumables to apply to one PlayerData and
 * how many Shizuku exchange steps to take, and previews the resulting stats and costs. Refresh
 * reloads the owned counts, chooses the job-specific item set from basePlayer and clears the
 * pending picks. OnPushButton changes the pending counters (nHPJob, nHPAll and the rest, plus
 * nShizukuExchange) and always finishes with RefreshInfo, which rebuilds every label, colour and
 * button state from those counters. Nothing here spends items or credit: Decide, Exchange and
 * BasePlayerAvatar presses are forwarded to objReceiver. OnStart must run before Refresh or
 * RefreshInfo, because it caches the child objects both of them use.
 */
using UnityEngine;

public class ReisoConfirm : ExMonoBehaviour
{
    /// <summary>
    /// Indexes the three stats in a fixed order: Inochi for HP, Chikara for attack, Jin for speed.
    /// Each anReiso* array, each owned-count array and each row of spriteReisoIcon follows this
    /// order.
    /// </summary>
    private enum ReisoType
    {
        Inochi = 0,
        Chikara,
        Jin,
    };

    /// <summary>
    /// The player whose Reiso values are previewed. Null means no player is chosen: the selection
    /// panel is hidden and RefreshInfo skips all stat and Reiso button work.
    /// </summary>
    public PlayerData basePlayer;

    /// <summary>
    /// Laid out as three rows of four. The index is stat * 4 + a column chosen by nStartingJob in
    /// Refresh, so Chikara with nStartingJob 51 reads index 1 * 4 + 1 = 5.
    /// </summary>
    public Sprite[] spriteReisoIcon;
    public Sprite[] spriteJobIcon;

    /// <summary>
    /// Receives the Decide, Exchange and BasePlayerAvatar presses through SendMessage.
    /// </summary>
    public GameObject objReceiver;

    public KTUIButton buttonDecide;
	
	/// <summary>
	/// Consumable ids for the All items, one per stat in ReisoType order. They are passed to
	/// GetConsumableCount and used as keys into ConstData consumablesData for the long-press detail
	/// view.
	/// </summary>
	private int[] anReisoZen = {329,334,339};
    /// <summary>
    /// Job-specific consumable ids, one set per handled nStartingJob value. Refresh copies the
    /// matching set into anReisoType and counts it into anHaveCountJob.
    /// </summary>
    private int[] anReisoBu = {325, 330, 335};
    private int[] anReisoSen = {326, 331, 336};
    private int[] anReisoSha = {327, 332, 337};
    private int[] anReisoYaku = {328, 333, 338};
    private GameObject objPlayer;
    private GameObject objShizuku;
    private GameObject objReiso;
    /// <summary>
    /// Refers to the job set chosen in Refresh. The long-press handlers for HPJob, StrJob and
    /// SpdJob read it.
    /// </summary>
    private int[] anReisoType;
    /// <summary>
    /// Owned counts of the job items and the All items, indexed by ReisoType. They start as zeros
    /// and are filled by Refresh, and they cap how far each pending counter can rise.
    /// </summary>
    private int[] anHaveCountJob = new int[3];
    private int[] anHaveCountAll = new int[3];
    /// <summary>
    /// Pending Shizuku exchange steps, held between 0 and 10 by the Plus/Minus handlers. Each step
    /// stands for 100 Shizuku and 100,000 credit in the labels.
    /// </summary>
    public int nShizukuExchange;

    /// <summary>
    /// Pending Reiso picks per stat and source (Job or All). Each pick costs 100,000 credit. A Plus
    /// press is accepted only while basePlayer's current value plus Job plus All is below 10, so
    /// the total never passes 10 through these handlers.
    /// </summary>
    public int nHPJob;
    public int nStrJob;
    public int nSpdJob;
    public int nHPAll;
    public int nStrAll;
    public int nSpdAll;
    /// <summary>
    /// Gates the drawing of the +N Reiso labels in RefreshInfo, for both the current and the After
    /// values.
    /// </summary>
    private bool bShowReisoNum = true;

    /// <summary>
    /// Font textures swapped onto the +N labels: txtCharacter8 once a value reaches 10 or more,
    /// txtCharacter7 below that.
    /// </summary>
    public Texture2D txtCharacter7;
    public Texture2D txtCharacter8;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// Caches the Reiso and Shizuku groups under Executable and the Player group before the first
    /// Refresh, because every later lookup starts from these three objects.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        objReiso = this.gameObject.FindFromNameInChild("Executable").FindFromNameInChild("Reiso");
        objShizuku = this.gameObject.FindFromNameInChild("Executable").FindFromNameInChild("Shizuku");
        objPlayer = this.gameObject.FindFromNameInChild("Player");
        Refresh();
    }

    /// <summary>
    /// Stores the chosen player and runs Refresh, which also drops any pending picks made for the
    /// previous player.
    /// </summary>
    public void SetPlayers(PlayerData basePlayer)
    {
        this.basePlayer = basePlayer;
        Refresh();
    }

    /// <summary>
    /// Zeros every pending counter without touching the UI. Refresh runs RefreshInfo afterward to
    /// redraw.
    /// </summary>
    public void ClearSelection()
    {
        nShizukuExchange = 0;

        nHPJob = 0;
        nStrJob = 0;
        nSpdJob = 0;
        nHPAll = 0;
        nStrAll = 0;
        nSpdAll = 0;
    }

    /// <summary>
    /// Rebuilds the screen for basePlayer in this order: clear the pending picks, reload the owned
    /// counts, choose the job item set and icons, toggle the panels and avatar, then hand off to
    /// RefreshInfo for values and button states.
    /// </summary>
    public void Refresh()
    {
        ClearSelection();

        // The All counts are read even when there is no player, so the owned-count colouring at
        // the end of RefreshInfo still has current numbers.
        anHaveCountAll = new int[3] { GameData.Instance.consumableData.GetConsumableCount(anReisoZen[0]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoZen[1]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoZen[2]) };

        if (basePlayer != null)
        {
            // Each branch maps one nStartingJob value to a job id set and a sprite column: 1 to
            // anReisoBu and column 0, 51 to anReisoSen and column 1, 101 to anReisoSha and column
            // 2, 151 to anReisoYaku and column 3.
            if (basePlayer.nStartingJob == 1)
            {
                anReisoType = anReisoBu;

                anHaveCountJob = new int[3] {   GameData.Instance.consumableData.GetConsumableCount(anReisoBu[0]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoBu[1]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoBu[2]) };

                // Column 0: the HP, attack and speed icons are indices 0, 4 and 8. Each icon is
                // set on both the SpriteRenderer and the KTUIButton.
                objReiso.FindFromNameInChild("HPJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Inochi * 4];
                objReiso.FindFromNameInChild("HPJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Inochi * 4], false);
                objReiso.FindFromNameInChild("StrJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Chikara * 4];
                objReiso.FindFromNameInChild("StrJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Chikara * 4], false);
                objReiso.FindFromNameInChild("SpdJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Jin * 4];
                objReiso.FindFromNameInChild("SpdJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Jin * 4], false);
            }
            else if (basePlayer.nStartingJob == 51)
            {
                anReisoType = anReisoSen;

                anHaveCountJob = new int[3] {   GameData.Instance.consumableData.GetConsumableCount(anReisoSen[0]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoSen[1]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoSen[2]) };

                // Column 1: indices 1, 5 and 9.
                objReiso.FindFromNameInChild("HPJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Inochi * 4 + 1];
                objReiso.FindFromNameInChild("HPJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Inochi * 4 + 1], false);
                objReiso.FindFromNameInChild("StrJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Chikara * 4 + 1];
                objReiso.FindFromNameInChild("StrJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Chikara * 4 + 1], false);
                objReiso.FindFromNameInChild("SpdJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Jin * 4 + 1];
                objReiso.FindFromNameInChild("SpdJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Jin * 4 + 1], false);
            }
            else if (basePlayer.nStartingJob == 101)
            {
                anReisoType = anReisoSha;

                anHaveCountJob = new int[3] {   GameData.Instance.consumableData.GetConsumableCount(anReisoSha[0]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoSha[1]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoSha[2]) };

                // Column 2: indices 2, 6 and 10.
                objReiso.FindFromNameInChild("HPJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Inochi * 4 + 2];
                objReiso.FindFromNameInChild("HPJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Inochi * 4 + 2], false);
                objReiso.FindFromNameInChild("StrJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Chikara * 4 + 2];
                objReiso.FindFromNameInChild("StrJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Chikara * 4 + 2], false);
                objReiso.FindFromNameInChild("SpdJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Jin * 4 + 2];
                objReiso.FindFromNameInChild("SpdJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Jin * 4 + 2], false);
            }
            else if (basePlayer.nStartingJob == 151)
            {
                anReisoType = anReisoYaku;

                anHaveCountJob = new int[3] {   GameData.Instance.consumableData.GetConsumableCount(anReisoYaku[0]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoYaku[1]),
                                                GameData.Instance.consumableData.GetConsumableCount(anReisoYaku[2]) };

                // Column 3: indices 3, 7 and 11.
                objReiso.FindFromNameInChild("HPJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Inochi * 4 + 3];
                objReiso.FindFromNameInChild("HPJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Inochi * 4 + 3], false);
                objReiso.FindFromNameInChild("StrJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Chikara * 4 + 3];
                objReiso.FindFromNameInChild("StrJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Chikara * 4 + 3], false);
                objReiso.FindFromNameInChild("SpdJob").GetComponent<SpriteRenderer>().sprite = spriteReisoIcon[(int)ReisoType.Jin * 4 + 3];
                objReiso.FindFromNameInChild("SpdJob").GetComponent<KTUIButton>().SetButtonSprite(spriteReisoIcon[(int)ReisoType.Jin * 4 + 3], false);
            }
        }

        // Panel visibility depends only on whether a player is set, not on whether any items are
        // owned.
        bool isHaving = basePlayer != null;

        objReiso.FindFromNameInChild("Selection").SetActive(isHaving);
        objReiso.FindFromNameInChild("NoSelection").SetActive(!isHaving);

        objPlayer.FindFromNameInChild("Status").SetActive(isHaving);

        GameObject objBasePlayerAvatar = objPlayer.FindFromNameInChild("BasePlayerAvatar");

        // With a player, the avatar frame is bound to the player data and the name label is
        // filled. Without one, only FrameNone is switched on.
        if (basePlayer != null)
        {
            objBasePlayerAvatar.GetComponent<PlayerFrameSN>().SetBaseParts(true);
            objBasePlayerAvatar.GetComponent<PlayerFrameSN>().playerData = basePlayer;
            objPlayer.FindFromNameInChild("BasePlayer").FindFromNameInChild("Name").ChangeText(basePlayer.name);
        }
        else
        {
            objBasePlayerAvatar.FindFromNameInChild("FrameNone").SetActive(true);
        }

        // Must come last, because it reads the counters just cleared and the counts just reloaded.
        RefreshInfo();
    }

    /// <summary>
    /// Recomputes every number, colour and enabled flag from the pending counters, the owned counts
    /// from Refresh, and selfData credit and Shizuku. It is called after Refresh and after every
    /// button press.
    /// </summary>
    public void RefreshInfo()
    {
        //Shizuku
        int nCredit = nShizukuExchange * 100000;
        // Each exchange step costs 100,000 credit and 100 Shizuku, so 3 steps show 300,000 and
        // 300. When a player is set, nCredit is reused below for the Reiso cost.
        objShizuku.FindFromNameInChild("Param_Credit").ChangeText(nCredit.ToString("N0"));
        int nShizuku = nShizukuExchange * 100;
        objShizuku.FindFromNameInChild("Param_Shizuku").ChangeText(nShizuku.ToString("N0"));

        // Shows the Shizuku held as the "/max" beside the chosen amount.
        objShizuku.FindFromNameInChild("Max_Shizuku").ChangeText("/" + GameData.Instance.selfData.nShizuku.ToString("N0"));
        
        objShizuku.FindFromNameInChild("Param_Exchange").ChangeText(nShizukuExchange.ToString());
        
        // Minus is disabled at 0. The Minus_Shizuku handler applies the same lower bound.
        if (nShizukuExchange > 0)
        {
            objShizuku.FindFromNameInChild("Minus_Shizuku").GetComponent<KTUIButton>().disable = false;
        }
        else
        {
            objShizuku.FindFromNameInChild("Minus_Shizuku").GetComponent<KTUIButton>().disable = true;
        }
        // Same test as the Plus_Shizuku handler: fewer than 10 steps, and enough Shizuku and
        // credit for one more step. At 3 steps this needs at least 400 Shizuku and 400,000 credit.
        if (nShizukuExchange < 10 && GameData.Instance.selfData.nShizuku >= (nShizukuExchange + 1) * 100
                                    && GameData.Instance.selfData.nCredit >= (nShizukuExchange + 1) * 100000)
        {
            objShizuku.FindFromNameInChild("Plus_Shizuku").GetComponent<KTUIButton>().disable = false;    
        }
        else
        {
            objShizuku.FindFromNameInChild("Plus_Shizuku").GetComponent<KTUIButton>().disable = true;
        }

        // Exchange is usable only when at least one step is chosen.
        if (nShizukuExchange > 0) {

            objShizuku.FindFromNameInChild("Exchange").GetComponent<KTUIButton>().enable = true;

        } else {

            objShizuku.FindFromNameInChild("Exchange").GetComponent<KTUIButton>().enable = false;

        }

        //Player Status
        if (basePlayer != null)
        {
            // Total Reiso cost is 100,000 credit per pending item across all six counters; for
            // example, nHPJob 2 and nStrAll 1 give 300,000. Every Reiso affordability check below
            // uses this value.
            nCredit = (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll) * 100000;

            // Current stats come from a BattlePlayerData built on the unchanged basePlayer. The
            // same build on the adjusted copy further down gives the After values, so both sides
            // use one formula.
            BattlePlayerData player = new BattlePlayerData(basePlayer, new PlayerPosID());
            int nMaxHP = player.GetMaxHP();
            int nStrength = player.GetAttack();
            int nSpeed = player.GetBattleSpeed();

            objPlayer.FindFromNameInChild("Param_HP").ChangeText(nMaxHP.ToString());
            objPlayer.FindFromNameInChild("Param_Attack").ChangeText(nStrength.ToString());
            objPlayer.FindFromNameInChild("Param_Speed").ChangeText(nSpeed.ToString());

            // The +N labels show the Reiso already on basePlayer. A value of zero or less leaves
            // the label empty.
            if (bShowReisoNum)
            {
                if (basePlayer.nReisoHP > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_HP").ChangeText("+" + basePlayer.nReisoHP);

                    if (basePlayer.nReisoHP >= 10)
                        objPlayer.FindFromNameInChild("Reiso_HP").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_HP").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_HP").ChangeText(string.Empty);
                }

                if (basePlayer.nReisoStr > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_Attack").ChangeText("+" + basePlayer.nReisoStr);

                    if (basePlayer.nReisoStr >= 10)
                        objPlayer.FindFromNameInChild("Reiso_Attack").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_Attack").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_Attack").ChangeText(string.Empty);
                }

                if (basePlayer.nReisoSpd > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_Speed").ChangeText("+" + basePlayer.nReisoSpd);

                    if (basePlayer.nReisoSpd >= 10)
                        objPlayer.FindFromNameInChild("Reiso_Speed").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_Speed").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_Speed").ChangeText(string.Empty);
                }
            }

            // A separate PlayerData carries the preview, so basePlayer's Reiso fields are not
            // written. The fields copied here are what the preview BattlePlayerData is built from.
            PlayerData managePlayer = new PlayerData();

            managePlayer.uniqueID = basePlayer.uniqueID;
            managePlayer.id = basePlayer.id;
            managePlayer.nLevel = basePlayer.nLevel;
            managePlayer.nAddMaxLevel = basePlayer.nAddMaxLevel;
            managePlayer.nJob = basePlayer.nJob;
            managePlayer.nJobRank = basePlayer.nJobRank;
            managePlayer.nEnlighten = basePlayer.nEnlighten;
            managePlayer.passive = basePlayer.passive;
            managePlayer.equipedWeapon = basePlayer.equipedWeapon;
            managePlayer.equipedSWeapon1 = basePlayer.equipedSWeapon1;
            managePlayer.equipedSWeapon2 = basePlayer.equipedSWeapon2;

            // Handles five passive slots. isFixPassive is copied only for slots whose passive is
            // non-null and passes isValid.
            for (int i = 0; i < 5; ++i)
            {
                managePlayer.passive[i] = basePlayer.passive[i];

                if (managePlayer.passive[i] != null &&
                        managePlayer.passive[i].isValid())
                {
                    managePlayer.isFixPassive[i] = basePlayer.isFixPassive[i];
                }
            }

            // Preview values add both pending counters to the current value: nReisoHP 6 with
            // nHPJob 2 and nHPAll 1 becomes 9.
            managePlayer.nReisoHP = basePlayer.nReisoHP + nHPJob + nHPAll;
            managePlayer.nReisoStr = basePlayer.nReisoStr + nStrJob + nStrAll;
            managePlayer.nReisoSpd = basePlayer.nReisoSpd + nSpdJob + nSpdAll;

            // Applies the same +N rule as above to the preview values in the After labels.
            if (bShowReisoNum)
            {
                if (managePlayer.nReisoHP > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_HPAfter").ChangeText("+" + managePlayer.nReisoHP);

                    if (managePlayer.nReisoHP >= 10)
                        objPlayer.FindFromNameInChild("Reiso_HPAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_HPAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_HPAfter").ChangeText(string.Empty);
                }

                if (managePlayer.nReisoStr > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_AttackAfter").ChangeText("+" + managePlayer.nReisoStr);

                    if (managePlayer.nReisoStr >= 10)
                        objPlayer.FindFromNameInChild("Reiso_AttackAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_AttackAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_AttackAfter").ChangeText(string.Empty);
                }

                if (managePlayer.nReisoSpd > 0)
                {
                    objPlayer.FindFromNameInChild("Reiso_SpeedAfter").ChangeText("+" + managePlayer.nReisoSpd);

                    if (managePlayer.nReisoSpd >= 10)
                        objPlayer.FindFromNameInChild("Reiso_SpeedAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
                    else
                        objPlayer.FindFromNameInChild("Reiso_SpeedAfter").GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
                }
                else
                {
                    objPlayer.FindFromNameInChild("Reiso_SpeedAfter").ChangeText(string.Empty);
                }
            }

            // Stats for the preview copy, shown in the After labels and compared with the current
            // stats.
            BattlePlayerData newPlayer = new BattlePlayerData(managePlayer, new PlayerPosID());
            int newMaxHP = newPlayer.GetMaxHP();
            int newStrength = newPlayer.GetAttack();
            int newSpeed = newPlayer.GetBattleSpeed();

            objPlayer.FindFromNameInChild("Param_HPAfter").ChangeText(newMaxHP.ToString());
            objPlayer.FindFromNameInChild("Param_AttackAfter").ChangeText(newStrength.ToString());
            objPlayer.FindFromNameInChild("Param_SpeedAfter").ChangeText(newSpeed.ToString());

            // Each After label is first reset to NormalText, so a PlusValue colour from an earlier
            // refresh does not stay once the value no longer rises.
            objPlayer.FindFromNameInChild("Param_HPAfter").SetObjectColor(GameColor.NormalText);
            if (newMaxHP > nMaxHP)
            {
                objPlayer.FindFromNameInChild("Param_HPAfter").SetObjectColor(GameColor.PlusValue);
            }

            objPlayer.FindFromNameInChild("Param_AttackAfter").SetObjectColor(GameColor.NormalText);
            if (newStrength > nStrength)
            {
                objPlayer.FindFromNameInChild("Param_AttackAfter").SetObjectColor(GameColor.PlusValue);
            }

            objPlayer.FindFromNameInChild("Param_SpeedAfter").SetObjectColor(GameColor.NormalText);
            if (newSpeed > nSpeed)
            {
                objPlayer.FindFromNameInChild("Param_SpeedAfter").SetObjectColor(GameColor.PlusValue);
            }

            // Each label reads pending/owned; for example, "2/5" means two HP job items picked out
            // of five owned.
            objReiso.FindFromNameInChild("Param_HPJob").ChangeText(nHPJob.ToString() + "/" + anHaveCountJob[(int)ReisoType.Inochi]);
            objReiso.FindFromNameInChild("Param_HPAll").ChangeText(nHPAll.ToString() + "/" + anHaveCountAll[(int)ReisoType.Inochi]);
            objReiso.FindFromNameInChild("Param_StrJob").ChangeText(nStrJob.ToString() + "/" + anHaveCountJob[(int)ReisoType.Chikara]);
            objReiso.FindFromNameInChild("Param_StrAll").ChangeText(nStrAll.ToString() + "/" + anHaveCountAll[(int)ReisoType.Chikara]);
            objReiso.FindFromNameInChild("Param_SpdJob").ChangeText(nSpdJob.ToString() + "/" + anHaveCountJob[(int)ReisoType.Jin]);
            objReiso.FindFromNameInChild("Param_SpdAll").ChangeText(nSpdAll.ToString() + "/" + anHaveCountAll[(int)ReisoType.Jin]);

            // A Plus button is enabled when three things hold: the stat's total is under 10, more
            // of that item is owned than picked, and credit covers the current pending total
            // nCredit.
            objReiso.FindFromNameInChild("Plus_HPJob").GetComponent<KTUIButton>().enable = (basePlayer.nReisoHP + nHPJob + nHPAll) < 10 && nHPJob < anHaveCountJob[(int)ReisoType.Inochi] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            // A Minus button is enabled whenever its counter is above zero.
            objReiso.FindFromNameInChild("Minus_HPJob").GetComponent<KTUIButton>().enable = nHPJob > 0;
            objReiso.FindFromNameInChild("Plus_HPAll").GetComponent<KTUIButton>().enable = (basePlayer.nReisoHP + nHPJob + nHPAll) < 10 && nHPAll < anHaveCountAll[(int)ReisoType.Inochi] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            objReiso.FindFromNameInChild("Minus_HPAll").GetComponent<KTUIButton>().enable = nHPAll > 0;
            objReiso.FindFromNameInChild("Plus_StrJob").GetComponent<KTUIButton>().enable = (basePlayer.nReisoStr + nStrJob + nStrAll) < 10 && nStrJob < anHaveCountJob[(int)ReisoType.Chikara] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            objReiso.FindFromNameInChild("Minus_StrJob").GetComponent<KTUIButton>().enable = nStrJob > 0;
            objReiso.FindFromNameInChild("Plus_StrAll").GetComponent<KTUIButton>().enable = (basePlayer.nReisoStr + nStrJob + nStrAll) < 10 && nStrAll < anHaveCountAll[(int)ReisoType.Chikara] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            objReiso.FindFromNameInChild("Minus_StrAll").GetComponent<KTUIButton>().enable = nStrAll > 0;
            objReiso.FindFromNameInChild("Plus_SpdJob").GetComponent<KTUIButton>().enable = (basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10 && nSpdJob < anHaveCountJob[(int)ReisoType.Jin] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            objReiso.FindFromNameInChild("Minus_SpdJob").GetComponent<KTUIButton>().enable = nSpdJob > 0;
            objReiso.FindFromNameInChild("Plus_SpdAll").GetComponent<KTUIButton>().enable = (basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10 && nSpdAll < anHaveCountAll[(int)ReisoType.Jin] &&
                                                                                            GameData.Instance.selfData.nCredit >= nCredit;
            objReiso.FindFromNameInChild("Minus_SpdAll").GetComponent<KTUIButton>().enable = nSpdAll > 0;

            // JobMax and AllMax read the Plus flags set just above, so these lines must stay after
            // them. They also require credit for one more item, nCredit + 100,000.
            objReiso.FindFromNameInChild("JobMax").GetComponent<KTUIButton>().enable = 
                (objReiso.FindFromNameInChild("Plus_HPJob").GetComponent<KTUIButton>().enable ||
                objReiso.FindFromNameInChild("Plus_StrJob").GetComponent<KTUIButton>().enable ||
                objReiso.FindFromNameInChild("Plus_SpdJob").GetComponent<KTUIButton>().enable) && 
                GameData.Instance.selfData.nCredit >= nCredit + 100000;
            objReiso.FindFromNameInChild("AllMax").GetComponent<KTUIButton>().enable = 
                (objReiso.FindFromNameInChild("Plus_HPAll").GetComponent<KTUIButton>().enable ||
                objReiso.FindFromNameInChild("Plus_StrAll").GetComponent<KTUIButton>().enable ||
                objReiso.FindFromNameInChild("Plus_SpdAll").GetComponent<KTUIButton>().enable) && 
                GameData.Instance.selfData.nCredit >= nCredit + 100000;

            // Reset is enabled only while something is pending.
            if (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll > 0)
            {
                objReiso.FindFromNameInChild("Reset").GetComponent<KTUIButton>().enable = true;
            }
            else
            {
                objReiso.FindFromNameInChild("Reset").GetComponent<KTUIButton>().enable = false;
            }
        }

        // A label turns MinusValue when its owned count is zero. This pass runs with or without a
        // player.
        objReiso.FindFromNameInChild("Param_HPJob").SetObjectColor(anHaveCountJob[(int)ReisoType.Inochi] != 0 ? GameColor.NormalText : GameColor.MinusValue);
        objReiso.FindFromNameInChild("Param_HPAll").SetObjectColor(anHaveCountAll[(int)ReisoType.Inochi] != 0 ? GameColor.NormalText : GameColor.MinusValue);
        objReiso.FindFromNameInChild("Param_StrJob").SetObjectColor(anHaveCountJob[(int)ReisoType.Chikara] != 0 ? GameColor.NormalText : GameColor.MinusValue);
        objReiso.FindFromNameInChild("Param_StrAll").SetObjectColor(anHaveCountAll[(int)ReisoType.Chikara] != 0 ? GameColor.NormalText : GameColor.MinusValue);
        objReiso.FindFromNameInChild("Param_SpdJob").SetObjectColor(anHaveCountJob[(int)ReisoType.Jin] != 0 ? GameColor.NormalText : GameColor.MinusValue);
        objReiso.FindFromNameInChild("Param_SpdAll").SetObjectColor(anHaveCountAll[(int)ReisoType.Jin] != 0 ? GameColor.NormalText : GameColor.MinusValue);

        // The cost label turns MinusValue when selfData credit is below nCredit.
        objReiso.FindFromNameInChild("Param_Credit").ChangeText(nCredit.ToString("N0"));
        if (GameData.Instance.selfData.nCredit >= nCredit)
        {
            objReiso.FindFromNameInChild("Param_Credit").SetObjectColor(GameColor.NormalText);
        }
        else
        {
            objReiso.FindFromNameInChild("Param_Credit").SetObjectColor(GameColor.MinusValue);
        }

        // Decide needs at least one pending item and enough credit for the whole total.
        if (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll > 0 &&
            GameData.Instance.selfData.nCredit >= nCredit)
        {
            objReiso.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = true;
        }
        else
        {
            objReiso.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = false;
        }
    }

	/// <summary>
	/// Dispatches a button press by name. Decide, Exchange and BasePlayerAvatar are forwarded;
	/// other names adjust pending counters within their bounds. Every path, including unknown
	/// names, ends in RefreshInfo.
	/// </summary>
	public void OnPushButton(string name)
	{
		if(name == "Decide" || name == "Exchange" || name == "BasePlayerAvatar")
		{
			// Forwarded unchanged, with the same name. The pending counters are left as they are.
			objReceiver.SendMessage("OnPushButton", name);
		}

        //交換
        else if(name == "Plus_Shizuku")
        {
            // Repeats the enable check from RefreshInfo, so a press cannot go past 10 steps or
            // past what Shizuku and credit cover.
            if(nShizukuExchange < 10 && GameData.Instance.selfData.nShizuku >= (nShizukuExchange + 1) * 100 
                                && GameData.Instance.selfData.nCredit >= (nShizukuExchange + 1) * 100000)
            {
                nShizukuExchange++;
            }
        }
        else if(name == "Minus_Shizuku")
        {
            if(nShizukuExchange > 0)
            {
                nShizukuExchange--;
            }
        }

        //激励
        else if(name == "Plus_HPJob")
        {
            // Each Plus handler checks the player, the owned count and that stat's cap of 10, but
            // not credit. Credit is enforced through the enable flag set in RefreshInfo.
            if(basePlayer != null && anHaveCountJob[(int)ReisoType.Inochi] >= nHPJob + 1 && (basePlayer.nReisoHP + nHPJob + nHPAll) < 10)
            {
                nHPJob++;
            }
        }
        else if(name == "Minus_HPJob")
        {
            // Minus handlers only need a player and a positive counter.
            if(basePlayer != null && nHPJob > 0)
            {
                nHPJob--;
            }
        }
        else if(name == "Plus_StrJob")
        {
            if(basePlayer != null && anHaveCountJob[(int)ReisoType.Chikara] >= nStrJob + 1 && (basePlayer.nReisoStr + nStrJob + nStrAll) < 10)
            {
                nStrJob++;
            }
        }
        else if(name == "Minus_StrJob")
        {
            if(basePlayer != null && nStrJob > 0)
            {
                nStrJob--;
            }
        }
        else if(name == "Plus_SpdJob")
        {
            if(basePlayer != null && anHaveCountJob[(int)ReisoType.Jin] >= nSpdJob + 1 && (basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10)
            {
                nSpdJob++;
            }
        }
        else if(name == "Minus_SpdJob")
        {
            if(basePlayer != null && nSpdJob > 0)
            {
                nSpdJob--;
            }
        }
        else if(name == "Plus_HPAll")
        {
            if(basePlayer != null && anHaveCountAll[(int)ReisoType.Inochi] >= nHPAll + 1 && (basePlayer.nReisoHP + nHPJob + nHPAll) < 10)
            {
                nHPAll++;
            }
        }
        else if(name == "Minus_HPAll")
        {
            if(basePlayer != null && nHPAll > 0)
            {
                nHPAll--;
            }
        }
        else if(name == "Plus_StrAll")
        {
            if(basePlayer != null && anHaveCountAll[(int)ReisoType.Chikara] >= nStrAll + 1 && (basePlayer.nReisoStr + nStrJob + nStrAll) < 10)
            {
                nStrAll++;
            }
        }
        else if(name == "Minus_StrAll")
        {
            if(basePlayer != null && nStrAll > 0)
            {
                nStrAll--;
            }
        }
        else if(name == "Plus_SpdAll")
        {
            if(basePlayer != null && anHaveCountAll[(int)ReisoType.Jin] >= nSpdAll + 1 && (basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10)
            {
                nSpdAll++;
            }
        }
        else if(name == "Minus_SpdAll")
        {
            if(basePlayer != null && nSpdAll > 0)
            {
                nSpdAll--;
            }
        }

        else if(name == "Reset")
        {
            // Zeros only the Reiso counters; nShizukuExchange is kept.
            if(basePlayer != null)
            {
                nHPJob = 0;
                nStrJob = 0;
                nSpdJob = 0;
                nHPAll = 0;
                nStrAll = 0;
                nSpdAll = 0;
            }
        }
        else if(name == "Max")
        {
            // Fills HP, then attack, then speed toward 10, using job items before All items. It
            // stops at the cap or when both owned counts are used up; credit is not checked here.
            // Example: nReisoHP 6 with 2 job and 5 All owned ends at nHPJob 2 and nHPAll 2.
            if(basePlayer != null)
            {
                while((basePlayer.nReisoHP + nHPJob + nHPAll) < 10)
                {
                    // Stops once one more pick would exceed the combined owned count of both
                    // sources for this stat.
                    if(nHPJob + nHPAll + 1 > anHaveCountJob[(int)ReisoType.Inochi] + anHaveCountAll[(int)ReisoType.Inochi])
                    {
                        break;
                    }
                    else
                    {
                        if(nHPJob < anHaveCountJob[(int)ReisoType.Inochi])
                        {
                            nHPJob++;
                        }
                        else if(nHPAll < anHaveCountAll[(int)ReisoType.Inochi])
                        {
                            nHPAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                while((basePlayer.nReisoStr + nStrJob + nStrAll) < 10)
                {
                    if(nStrJob + nStrAll + 1 > anHaveCountJob[(int)ReisoType.Chikara] + anHaveCountAll[(int)ReisoType.Chikara])
                    {
                        break;
                    }
                    else
                    {
                        if(nStrJob < anHaveCountJob[(int)ReisoType.Chikara])
                        {
                            nStrJob++;
                        }
                        else if(nStrAll < anHaveCountAll[(int)ReisoType.Chikara])
                        {
                            nStrAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                while((basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10)
                {
                    if(nSpdJob + nSpdAll + 1 > anHaveCountJob[(int)ReisoType.Jin] + anHaveCountAll[(int)ReisoType.Jin])
                    {
                        break;
                    }
                    else
                    {
                        if(nSpdJob < anHaveCountJob[(int)ReisoType.Jin])
                        {
                            nSpdJob++;
                        }
                        else if(nSpdAll < anHaveCountAll[(int)ReisoType.Jin])
                        {
                            nSpdAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        else if(name == "JobMax")
        {
            // Adds only job items, filling HP, then attack, then speed, so earlier stats use the
            // credit first. Each step needs credit for the full pending total plus one: with
            // 250,000 credit and two items pending, (2 + 1) * 100,000 = 300,000 exceeds it and
            // filling stops.
            if(basePlayer != null)
            {
                while((basePlayer.nReisoHP + nHPJob + nHPAll) < 10)
                {
                    if(nHPJob + nHPAll + 1 > anHaveCountJob[(int)ReisoType.Inochi] + anHaveCountAll[(int)ReisoType.Inochi])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        // When the job items run out, the loop ends; All items are never added
                        // here.
                        if(nHPJob < anHaveCountJob[(int)ReisoType.Inochi])
                        {
                            nHPJob++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
				
                // The credit check counts the HP picks made above, so HP takes priority over
                // attack and speed.
                while((basePlayer.nReisoStr + nStrJob + nStrAll) < 10)
                {
                    if(nStrJob + nStrAll + 1 > anHaveCountJob[(int)ReisoType.Chikara] + anHaveCountAll[(int)ReisoType.Chikara])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        if(nStrJob < anHaveCountJob[(int)ReisoType.Chikara])
                        {
                            nStrJob++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                while((basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10)
                {
                    if(nSpdJob + nSpdAll + 1 > anHaveCountJob[(int)ReisoType.Jin] + anHaveCountAll[(int)ReisoType.Jin])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        if(nSpdJob < anHaveCountJob[(int)ReisoType.Jin])
                        {
                            nSpdJob++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        else if(name == "AllMax")
        {
            // Mirrors JobMax but adds only All items, with the same cap, ownership and credit
            // checks and the same HP, attack, speed order.
            if(basePlayer != null)
            {
                while((basePlayer.nReisoHP + nHPJob + nHPAll) < 10)
                {
                    if(nHPJob + nHPAll + 1 > anHaveCountJob[(int)ReisoType.Inochi] + anHaveCountAll[(int)ReisoType.Inochi])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        // When the All items run out, the loop ends; job items are never added
                        // here.
                        if(nHPAll < anHaveCountAll[(int)ReisoType.Inochi])
                        {
                            nHPAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
				
                while((basePlayer.nReisoStr + nStrJob + nStrAll) < 10)
                {
                    if(nStrJob + nStrAll + 1 > anHaveCountJob[(int)ReisoType.Chikara] + anHaveCountAll[(int)ReisoType.Chikara])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        if(nStrAll < anHaveCountAll[(int)ReisoType.Chikara])
                        {
                            nStrAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                while((basePlayer.nReisoSpd + nSpdJob + nSpdAll) < 10)
                {
                    if(nSpdJob + nSpdAll + 1 > anHaveCountJob[(int)ReisoType.Jin] + anHaveCountAll[(int)ReisoType.Jin])
                    {
                        break;
                    }
					else if(GameData.Instance.selfData.nCredit < (nHPJob + nHPAll + nStrJob + nStrAll + nSpdJob + nSpdAll + 1) * 100000)
					{
						break;
					}
					else
                    {
                        if(nSpdAll < anHaveCountAll[(int)ReisoType.Jin])
                        {
                            nSpdAll++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        // Runs after every branch, forwarded presses included, so the button states always match
        // the counters.
        RefreshInfo();
	}

    /// <summary>
    /// Long presses open detail views. The avatar opens PlayerStatus for basePlayer. Each Reiso
    /// icon opens ItemStatusList with a one-item list for the matching consumable, passing this
    /// object.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        if(name == "BasePlayerAvatar")
        {
            if(basePlayer != null)
            {
                KTUIRoot.PlayerStatus(basePlayer);
            }
        }
        else if(name == "HPJob")
        {
            // Job icons look up their id in anReisoType, the set chosen in Refresh, so the detail
            // matches the icon shown for the player's nStartingJob.
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoType[(int)ReisoType.Inochi]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
        else if(name == "StrJob")
        {
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoType[(int)ReisoType.Chikara]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
        else if(name == "SpdJob")
        {
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoType[(int)ReisoType.Jin]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
        else if(name == "HPAll")
        {
            // All icons always use anReisoZen, whatever the player.
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoZen[(int)ReisoType.Inochi]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
        else if(name == "StrAll")
        {
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoZen[(int)ReisoType.Chikara]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
        else if(name == "SpdAll")
        {
            ConstConsumablesData consumableData = ConstData.Instance.consumablesData[anReisoZen[(int)ReisoType.Jin]];

            KTUIRoot.ItemStatusList(new ConstConsumablesData[1] { consumableData },
                                    consumableData,
                                    gameObject);
        }
    }
}
