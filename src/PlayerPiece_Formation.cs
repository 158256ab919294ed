/*
 * Customises a player piece for the formation screen. After the base wake-up, it removes the HP
 * bar and weapon-count objects. It keeps the "Level" and "Name" child objects for itself, and
 * UpdateIcon shows them filled from battlePlayerData or hides them when there is none. The weapon
 * icon depends only on whether a weapon is present.
 */
using System;
using UnityEngine;

public class PlayerPiece_Formation : PlayerPieceBase
{
    protected GameObject objLevel;

    protected GameObject objName;

    protected override void OnAwake()
    {
        base.OnAwake();
        // Base OnAwake runs first so its setup completes before these two objects are destroyed.
        // The fields are then set to null so later code holds no reference to a destroyed object.
        UnityEngine.Object.Destroy(this.objBarHP);
        this.objBarHP = null;
        UnityEngine.Object.Destroy(this.objWeaponNum);
        this.objWeaponNum = null;
    }

    protected override void InitChildObject(GameObject obj)
    {
        // Children named "Level" and "Name" are kept here and not passed to the base, so the base
        // never sees them. Every other child is handed to base.InitChildObject.
        if (obj.name == "Level")
        {
            this.objLevel = obj;
            return;
        }
        if (obj.name == "Name")
        {
            this.objName = obj;
            return;
        }
        base.InitChildObject(obj);
    }

    public override void UpdateIcon()
    {
        base.UpdateIcon();
        if (this.battlePlayerData != null)
        {
            // The level goes under a "Lv" line, so level 12 shows as "Lv" above "12".
            this.objLevel.ChangeText(string.Format("Lv\n{0}", this.battlePlayerData.GetLevel()));
            this.objLevel.GetComponent<Renderer>().enabled = true;
            this.objName.ChangeText(this.battlePlayerData.playerData.name);
            this.objName.GetComponent<Renderer>().enabled = true;
            return;
        }
        // With no player data, both texts are hidden but keep whatever text they last had.
        this.objLevel.GetComponent<Renderer>().enabled = false;
        this.objName.GetComponent<Renderer>().enabled = false;
    }

    protected override Sprite GetWeaponIcon()
    {
        // The icon is chosen only by whether the whole battlePlayerData → weapon → weapon chain is
        // non-null. The second argument is always false here.
        bool has_icon = false;
        if (this.battlePlayerData != null && this.battlePlayerData.weapon != null && this.battlePlayerData.weapon.weapon != null)
        {
            has_icon = true;
        }
        return SpriteCorrecter.GetBattleWeaponIcon(has_icon, false);
    }
}
