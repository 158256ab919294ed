/*
 * Shows how one weapon stat changes with an upgrade, as a before and after pair. Set first hides
 * everything through ResetAll. For the given UpgradeType it then shows the matching icons, writes
 * the old and new values into the two texts and colors the new value by the direction of change;
 * type None hides the whole panel. For special effects it also enables detail buttons.
 * OnPushButton then opens one detail popup at a time from prefabDetail for the old or new effect,
 * and CloseDetail closes it. prevType keeps the last type so the text shift made for LimitBreak
 * can be undone on the next call.
 */
using UnityEngine;

public class ShopTargetWeaponParam : MonoBehaviour {
    public GameObject	objParamText;
    public GameObject	objParamAfText;

    public GameObject	objWeaponAttack;
    public GameObject	objWeaponSpeed;
    public GameObject	objWeaponWait;
    public GameObject	objWeaponCri;
    public GameObject	objWeaponPassive;

    public GameObject	objWeaponAfAttack;
    public GameObject	objWeaponAfSpeed;
    public GameObject	objWeaponAfWait;
    public GameObject	objWeaponAfCri;
    public GameObject	objWeaponAfPassive;

    public GameObject	objArrow;

    public GameObject	objDetailBtn;
    public GameObject	objAfDetailBtn;

    public GameObject	prefabDetail;
    /// <summary>
    /// Only one detail popup exists at a time; any previous one is closed before a new one is
    /// created.
    /// </summary>
    GameObject			objDetail;

    /// <summary>
    /// Set only in the SpecialEffect case, and the detail buttons use whatever values were stored
    /// last.
    /// </summary>
    ConstWeaponSpecialEffect	oldSpecialEffect;//武器特殊効果
    ConstWeaponSpecialEffect	newSpecialEffect;//武器特殊効果

    /// <summary>
    /// Last non-None type passed to Set, used to reverse the LimitBreak text offset.
    /// </summary>
    ConstWeaponCustomizeData.UpgradeType	prevType;

	public void Start () {
	
	}
	
	public void Update () {
	
	}

    public void ResetAll()
    {
        objWeaponAttack.SetActive(false);
        objWeaponSpeed.SetActive(false);
        objWeaponWait.SetActive(false);
        objWeaponCri.SetActive(false);
        objWeaponPassive.SetActive(false);

        objWeaponAfAttack.SetActive(false);
        objWeaponAfSpeed.SetActive(false);
        objWeaponAfWait.SetActive(false);
        objWeaponAfCri.SetActive(false);
        objWeaponAfPassive.SetActive(false);

        // The detail buttons are optional and null-checked, while every stat icon must be
        // assigned.
        if (objDetailBtn != null)
        {
            objDetailBtn.SetActive(false);
        }

        if (objAfDetailBtn != null)
        {
            objAfDetailBtn.SetActive(false);
        }
    }

    public void Set(EquipItemData.Weapon weapon, EquipItemData.Weapon newWeapon, ConstWeaponCustomizeData.UpgradeType type)
    {
        if(type == ConstWeaponCustomizeData.UpgradeType.None)
        {
            ResetAll();

            if(objArrow != null)
            { 
                objArrow.SetActive(false);
            }

            objParamText.ChangeText(string.Empty);
            objParamAfText.ChangeText(string.Empty);

            // Returns before prevType is updated, so the last non-None type is kept.
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
			ResetAll();

            if(objArrow != null)
            { 
                objArrow.SetActive(true);
            }

			// LimitBreak moved both texts by -0.3 on x, and this +0.3 moves them back. Example:
			// LimitBreak followed by Attack leaves the texts at their starting x, and LimitBreak
			// twice leaves them offset once.
			if (prevType == ConstWeaponCustomizeData.UpgradeType.LimitBreak)
			{
				objParamText.transform.localPosition += new Vector3(0.3f, 0, 0);
				objParamAfText.transform.localPosition += new Vector3(0.3f, 0, 0);
			}
        }

        prevType = type;

        int old = 0, cur = 0;
        switch(type)
        {
            case ConstWeaponCustomizeData.UpgradeType.AttackFlat:
            case ConstWeaponCustomizeData.UpgradeType.AttackPercent:
                objWeaponAttack.SetActive(true);
                objWeaponAfAttack.SetActive(true);

                old = weapon.GetAttack();
                cur = newWeapon.GetAttack();

                objParamText.ChangeText(old.ToString());
                objParamAfText.ChangeText(cur.ToString());

                // Example: attack going from 120 to 135 colors the new value PlusValue, 135 to 120
                // gives MinusValue, and equal values give NormalText.
                if(old < cur)
                {
                    objParamAfText.SetObjectColor(GameColor.PlusValue);
                }
                else if(old > cur)
                {
                    objParamAfText.SetObjectColor(GameColor.MinusValue);
                }
                else
                {
                    objParamAfText.SetObjectColor(GameColor.NormalText);
                }

                break;

            case ConstWeaponCustomizeData.UpgradeType.WaitFlat:
            case ConstWeaponCustomizeData.UpgradeType.WaitPercent:
                objWeaponWait.SetActive(true);
                objWeaponAfWait.SetActive(true);

                // Wait compares display values, so the color follows the numbers the player sees.
                old = weapon.GetWaitDisplay();
                cur = newWeapon.GetWaitDisplay();

                objParamText.ChangeText(old.ToString());
                objParamAfText.ChangeText(cur.ToString());

                if(old < cur)
                {
                    objParamAfText.SetObjectColor(GameColor.PlusValue);
                }
                else if(old > cur)
                {
                    objParamAfText.SetObjectColor(GameColor.MinusValue);
                }
                else
                {
                    objParamAfText.SetObjectColor(GameColor.NormalText);
                }

                break;

            case ConstWeaponCustomizeData.UpgradeType.Critical:
                objWeaponCri.SetActive(true);
                objWeaponAfCri.SetActive(true);

                old = weapon.GetCritical();
                cur = newWeapon.GetCritical();

                // Critical is shown as a percentage with a plus sign, so 5 is shown as +5%.
                objParamText.ChangeText(string.Format("+{0}%".Localize() ,old));
                objParamAfText.ChangeText(string.Format("+{0}%".Localize() ,cur));

                if(old < cur)
                {
                    objParamAfText.SetObjectColor(GameColor.PlusValue);
                }
                else if(old > cur)
                {
                    objParamAfText.SetObjectColor(GameColor.MinusValue);
                }
                else
                {
                    objParamAfText.SetObjectColor(GameColor.NormalText);
                }

                break;

            case ConstWeaponCustomizeData.UpgradeType.Speed:
                objWeaponSpeed.SetActive(true);
                objWeaponAfSpeed.SetActive(true);

                old = weapon.GetSpeed();
                cur = newWeapon.GetSpeed();

                objParamText.ChangeText(old.ToString());
                objParamAfText.ChangeText(cur.ToString());

                if(old < cur)
                {
                    objParamAfText.SetObjectColor(GameColor.PlusValue);
                }
                else if(old > cur)
                {
                    objParamAfText.SetObjectColor(GameColor.MinusValue);
                }
                else
                {
                    objParamAfText.SetObjectColor(GameColor.NormalText);
                }

                break;
            case ConstWeaponCustomizeData.UpgradeType.SpecialEffect:
                oldSpecialEffect = weapon.weaponSpecialEffect;
                newSpecialEffect = newWeapon.weaponSpecialEffect;

                objWeaponPassive.SetActive(true);
                objWeaponAfPassive.SetActive(true);
                if (objDetailBtn != null)
                { 
                    // Each detail button is shown only when its side has an effect to describe.
                    objDetailBtn.SetActive(oldSpecialEffect != null);
                }

                if (objAfDetailBtn != null)
                {
                    objAfDetailBtn.SetActive(newSpecialEffect != null);
                }

                objParamText.ChangeText(oldSpecialEffect == null ? "なし".Localize() : oldSpecialEffect.name.ToString());
                objParamAfText.ChangeText(newSpecialEffect == null ? "なし".Localize() : newSpecialEffect.name.ToString());

                // The color depends only on whether the new effect exists, not on a comparison
                // with the old one.
                objParamAfText.SetObjectColor((newSpecialEffect == null ? GameColor.MinusValue : GameColor.PlusValue));
                break;
            case ConstWeaponCustomizeData.UpgradeType.LimitBreak:
                old = weapon.nCustomizeLimit;
                cur = newWeapon.nCustomizeLimit;

				// Moves both texts 0.3 left on x; the next Set undoes this through prevType.
				objParamText.transform.localPosition += new Vector3(-0.3f, 0, 0);
				objParamAfText.transform.localPosition += new Vector3(-0.3f, 0, 0);

				objParamText.ChangeText(string.Format("改造上限 {0}".Localize(), old));
                objParamAfText.ChangeText(string.Format("改造上限 {0}".Localize(), cur));

                // Always PlusValue, whatever the old and new limits are.
                objParamAfText.SetObjectColor(GameColor.PlusValue);
                break;
        }
    }

    public void OnPushButton(string name)
    {
        // Presses are matched by GameObject name, so the two detail buttons need distinct names.
        if(objDetailBtn != null && name == objDetailBtn.name)
        {
            if (objDetail != null)
            {
                objDetail.Close();
            }

            objDetail = (GameObject)Object.Instantiate(prefabDetail);
            WeaponSpecialEffectDetail det = objDetail.GetComponent<WeaponSpecialEffectDetail>();
            det.weaponSpecialEffect = oldSpecialEffect;
            // messageReciever points the popup back at this panel.
            det.messageReciever = gameObject;
            objDetail.Open();
        }

        if (objAfDetailBtn != null && name == objAfDetailBtn.name)
        {
            if (objDetail != null)
            {
                objDetail.Close();
            }

            objDetail = (GameObject)Object.Instantiate(prefabDetail);
            WeaponSpecialEffectDetail det = objDetail.GetComponent<WeaponSpecialEffectDetail>();
            det.weaponSpecialEffect = newSpecialEffect;
            det.messageReciever = gameObject;
            objDetail.Open();
        }
    }

    public void CloseDetail()
    {
        // Closing is skipped when no popup has been opened.
        if (objDetail != null)
        {
            objDetail.Close();
        }
    }
}
