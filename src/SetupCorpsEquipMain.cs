/*
 * Lets the user equip a weapon on one chosen player. Button presses either leave the scene or open
 * a single-select weapon dialog. The dialog's result goes to OnSelectWeapon, which asks for
 * confirmation before taking a weapon from another player. A long press on the player shows its
 * status. Changing scene saves the game data.
 */
using System.Collections;
using UnityEngine;

public class SetupCorpsEquipMain : CameraBase
{
    public PlayerFrameSN playerScript;
    public EquipSelectItem weaponItemScript;

    protected override void OnAwake()
    {
        base.OnAwake();
        this.Hook_ChangeScene();
    }

    protected override void OnStart()
    {
        base.OnStart();
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
    }

    /// <summary>
    /// "Cancel" leaves the scene, "Player" does nothing here, and "Weapon" opens the item dialog
    /// for the current player's weapon, reporting back to OnSelectWeapon. Every path yields once at
    /// the end.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Cancel")
        {
            GameController.Instance.SceneReply_SetupCorpsEquip_Cancel();
        }
        else if (!(name == "Player"))
        {
            if (name == "Weapon")
            {
                ItemSelectMain ism = KTUIRoot.ItemSelect(base.gameObject, base.gameObject);
                ism.methodSelected = "OnSelectWeapon";
                ism.multiSelect = false;
                ism.SetMode_SelectEquipWeapon(this.playerScript.playerData, this.playerScript.playerData.equipedWeapon);
            }
        }
        yield return null;
    }

    /// <summary>
    /// A null result clears both the player and the weapon display.
    /// </summary>
    public void OnSelectPlayer(SelectDlgBase<PlayerFrameN, PlayerData>.Result result)
    {
        this.playerScript.playerData = result.item;
        if (result.item != null)
        {
            this.weaponItemScript.itemData = result.item.equipedWeapon;
        }
        else
        {
            this.weaponItemScript.itemData = null;
        }
    }

    /// <summary>
    /// Only runs with a player set. A null item unequips. A weapon held by another player needs a
    /// Yes from the blocking dialog, after which it is removed from that player and equipped here.
    /// On No nothing changes. The weapon display is then refreshed from the player in every case.
    /// </summary>
    public IEnumerator OnSelectWeapon(SelectDlgBase<EquipSelectItem, EquipItemData>.Result result)
    {
        if (this.playerScript.playerData != null)
        {
            if (result.item != null)
            {
                // An item that is not a weapon is ignored, although the display is still
                // refreshed.
                EquipItemData.Weapon wep = result.item as EquipItemData.Weapon;
                if (wep != null)
                {
                    PlayerData pdEquiped = GameData.Instance.playerData.GetEquipedData(wep);
                    bool isOK = true;
                    if (pdEquiped != null)
                    {
                        KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
                        yield return base.StartCoroutine(yesNo.YesNo(string.Format("{0} は、\n{1}が装備しています。\n{1}の装備をはずして、\n{2}につけかえます。\nよろしいですか？".Localize(), wep.name, pdEquiped.name, this.playerScript.playerData.name), null, KTUIYesNo.ButtonID.Yes));
                        isOK = yesNo.isYes;
                    }
                    if (isOK)
                    {
                        if (pdEquiped != null)
                        {
                            pdEquiped.EraseEquip(wep);
                        }
                        this.playerScript.playerData.equipedWeapon = (result.item as EquipItemData.Weapon);
                    }
                }
            }
            else
            {
                this.playerScript.playerData.equipedWeapon = null;
            }
            this.weaponItemScript.itemData = this.playerScript.playerData.equipedWeapon;
        }
    }

    /// <summary>
    /// A long press on "Player" shows the status view only when a player is set.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        if (name == "Player" && this.playerScript.playerData != null)
        {
            KTUIRoot.PlayerStatus(this.playerScript.playerData, false, false, 0, null, true, false);
        }
    }

    /// <summary>
    /// Each scene change goes through the base helper that saves game data, with the flag set to
    /// true.
    /// </summary>
    public override ChangeSceneResult OnChangeScene()
    {
        return base.ChangeSceneResult_SaveGameData(true);
    }
}
