/*
 * Shows a confirmation dialog listing players and passes the answer on to objReciever through
 * SendMessage. InitializeList must run first. It sets the mode, filters the players, sorts them by
 * rarity, builds the list rows, and picks the message names and text for that mode. OnPushButton
 * handles the "Decide" and "Cancel" button messages. It sends okMethod, with the player array in
 * ForceEntry mode, or noMethod in the salvage modes, and then removes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSelectSYesNo : MonoBehaviour {
    public enum Mode
	{
		RareWarning,			//レア⭐３以上選択時のみ
		ForceEntry,				//強制出撃
        ForceSalvageItem,       // 出撃撤退不可
        ForceSalvageStone,      //　　同上　＊アイテムと貴石で諸々Window文言変えてます
        SellWarning,            // 売却時のみ
    };
	
	//
	public KTUIListBox UI_List;
	
	// リストボックスの雛形
	public GameObject objText;
	public GameObject objUIListButton;
	public GameObject objHaveParamNum;
	public GameObject objHaveParamMax;
	public GameObject objDecide;
	public GameObject objCancel;
	public GameObject objBottomText;

    /// <summary>
    /// IsAdd reads this, so InitializeList sets it before filtering.
    /// </summary>
    private Mode eMode = Mode.RareWarning;

    public GameObject objReciever { get; set; }

    //

    List<PlayerData>	AllPlayerList   = new List<PlayerData>();
	/// <summary>
	/// The delegate is built on the first sort and shared by every instance, so later sorts
	/// allocate no new delegate.
	/// </summary>
	private static System.Comparison< PlayerData > cvt;
    private string okMethod = "RareCheckProceed";
    /// <summary>
    /// Only the salvage modes change noMethod, and only those modes send it.
    /// </summary>
    private string noMethod = "Cancel";

    public void InitializeList(PlayerData[] aPlayers, Mode mode = Mode.RareWarning) {
        eMode = mode;

        AllPlayerList.Clear();
        
		for (int i = 0; i < aPlayers.Length; ++i) {
			// Null entries are skipped. The list is cleared first, so calling InitializeList again
			// replaces the rows rather than adding to them.
			if(aPlayers[i] != null && IsAdd(aPlayers[i]) == true) {
				AllPlayerList.Add(aPlayers[i]);
			}
		}
        
		// Sorts rarest first; rarities 3, 5, 4 become 5, 4, 3. List.Sort is unstable, so ties can
		// come out in any order.
		AllPlayerList.Sort( cvt ?? ( cvt = SortFunction ) );

		RefreshList();

        switch (eMode)
        {
            case Mode.ForceEntry:
                okMethod = "OnForceEventPlayersSelected";
                objText.ChangeText(StringExtension.Localize("この魔境はクリアするまで\n以下の武将しか編成できません\nよろしいですか？"));
                break;

            case Mode.ForceSalvageItem:
                okMethod = "OnForceSalvageConfirm";
                noMethod = "OnForceSalvageCancel";
                objText.ChangeText(string.Format(StringExtension.Localize("{0}で\n以下の武将の撤退が\n無効となります。"), ConstData.Instance.consumablesData[GameDefine.FORCE_EVENT_SALVAGE_ITEM_ID].name));
                if (objBottomText != null)
                    objBottomText.ChangeText(string.Format(StringExtension.Localize("よろしいですか？\n（現在の所持数：{0}個）"),
                        GameData.Instance.consumableData.GetConsumableCount(GameDefine.FORCE_EVENT_SALVAGE_ITEM_ID)));
                // In both salvage modes, Decide stays disabled for one second until
                // EnableDecideAfter turns it back on.
                objDecide.GetComponent<KTUIButton>().disable = true;
                StartCoroutine(EnableDecideAfter(1f));
                break;
            case Mode.ForceSalvageStone:
                okMethod = "OnForceSalvageConfirm";
                noMethod = "OnForceSalvageCancel";
                objText.ChangeText(string.Format(StringExtension.Localize("貴石{0}個で\n以下の武将の撤退が\n無効となります。"), 25));
                if (objBottomText != null)
                    objBottomText.ChangeText(string.Format(StringExtension.Localize("よろしいですか？\n" + "（現在の貴石：{0}個）"), GameData.Instance.selfData.nStone));
                objDecide.GetComponent<KTUIButton>().disable = true;
                StartCoroutine(EnableDecideAfter(1f));
                break;

            case Mode.SellWarning:
                okMethod = "SellCheckProceed";
                objText.ChangeText(StringExtension.Localize("以下の武将と離別しますが、\nよろしいですか？"));
                break;

            case Mode.RareWarning:
            default:
                okMethod = "RareCheckProceed";
                objText.ChangeText(StringExtension.Localize("以下の☆３以上の武将を\n選択していますがよろしいですか？"));
                break;

        }
	}

    private IEnumerator EnableDecideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        objDecide.GetComponent<KTUIButton>().enable = true;
    }

    private bool IsAdd(PlayerData player) {
        switch (eMode) {
            case Mode.ForceEntry:
            case Mode.ForceSalvageItem:
            case Mode.ForceSalvageStone:
                return true;
            case Mode.RareWarning:
                // Only RareWarning filters, keeping rarity 3 and up; SellWarning falls to default
                // and keeps everyone.
                return player.nRare > 2;

            default:
                return true;
        }
    }

	private void RefreshList() {
		//--------------------
		UI_List.DeleteAllItems();

		//--------------------
		for(int i=0; i<AllPlayerList.Count; ++i) {
			SE_ID se_id = SE_ID.Default;

			// Each row is a clone of the objUIListButton template, named after the player's
			// uniqueID.
			GameObject obj = (GameObject)Instantiate(objUIListButton, new Vector3(0,0,0), Quaternion.identity);

			//
			PlayerFrameSN frame = obj.GetComponent<PlayerFrameSN>();
			if(frame != null) {
				obj.name = "Frame_"+AllPlayerList[i].uniqueID;
				frame.playerData = AllPlayerList[i];

				// R2のベースがない
				frame.SetBaseParts(true);
				frame.UpdateItem();
			}

			// ボタンのコンポーネント
			KTUIListButton button = obj.GetComponent<KTUIListButton>();
			if(button == null) {
				// A plain KTUIButton on the template is swapped for a KTUIListButton so the row
				// can still be pressed.
				KTUIButton btnPrev = obj.GetComponent<KTUIButton>();
				if(btnPrev != null) {
					UnityEngine.Object.Destroy(btnPrev);
				}

				// 親がPanelectImageなので追加しておかないと押せない
				button = obj.AddComponent<KTUIListButton>();
				button.se_ButtonDown = se_id;
			}
            
			// Long touches are routed to OnPushButtonLong, which is empty, so a long press does
			// nothing here.
			button.mouseProcessType = MouseProcessType.LongTouch;
			button.messageReciever = this.gameObject;
			if(button != null) {
				button.messageReciever = this.gameObject;
			}

			UI_List.AddListItem(obj);
		}
		
		//
		UI_List.ScrollToTop();
	}
	
	public void OnPushButton(string name) {
		if(name == "Decide") {
			// If no receiver is set, Decide does nothing and the dialog stays open.
			if(objReciever != null) {
				switch(eMode)
				{
				case Mode.ForceEntry:
					// Only ForceEntry passes the listed players; every other mode sends okMethod
					// with no argument.
					objReciever.SendMessage(okMethod, AllPlayerList.ToArray(), SendMessageOptions.DontRequireReceiver);
					break;
                default:
                    objReciever.SendMessage(okMethod, SendMessageOptions.DontRequireReceiver);
					break;
				}

                // Destroying the dialog right after sending means a second press cannot send the
                // answer twice.
                Destroy(gameObject);
				return;
			}
		}
        else if(name == "Cancel")
        {
			if(objReciever != null) {
                switch(eMode)
                {
                    // Other modes send nothing on cancel and only close the dialog.
                    case Mode.ForceSalvageItem:
                    case Mode.ForceSalvageStone:
                        objReciever.SendMessage(noMethod, SendMessageOptions.DontRequireReceiver);
                        break;
              }
                gameObject.Close();
                return;
			}

		}

	}
    public void OnPushButtonLong(string name)
    {
      
    }
    static int SortFunction( PlayerData a, PlayerData b ){
        // A positive result when b is rarer puts b first, which gives descending rarity.
        return b.nRare - a.nRare;
    }
}
