/*
 * Drives one stone-purchase list button. Refresh fills the icon, name, description, price and
 * limited-offer labels from itemData, greys and disables the button when the price exceeds the
 * remaining allowance, and then shows server-supplied boost text and badge icons. OnStart records
 * the badge base position before its first Refresh. OnUpdate reruns the countdown every frame for
 * the first-press-limited item with id 10. The countdown measures 72 hours from the player's
 * first-press start time against server time. Once that time has passed, it disables the button
 * and pushes both limited labels to a fixed depth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金専用ショップ内ストーン購入ボタンコンポーネント
/// </summary>
public class ShopSelectStoneItem : KTUIListButton
{
	/// <summary>
	/// Inspectorで設定した商品データ
	/// </summary>
	public ConstBillingItemData itemData;
	/// <summary>
	/// コマンド背景
	/// </summary>
	public GameObject objCommandFrame;
	/// <summary>
	/// アイテムアイコン
	/// </summary>
	public GameObject objIcon;
	/// <summary>
	/// アイテム名
	/// </summary>
	public GameObject objName;
	/// <summary>
	/// アイテムの値段
	/// </summary>
	public GameObject objPrice;
	/// <summary>
	/// アイテムの説明文
	/// </summary>
	public GameObject objExplain;
	public GameObject objBase;
    public GameObject objMixiIcon;
	/// <summary>
	/// ブースト中アイコン
	/// </summary>
	public GameObject objBoost;
	/// <summary>
	/// おねだり付商品アイコン
	/// </summary>
	public GameObject objPresentIcon;
    
    public GameObject objRakutenIcon;
	/// <summary>
	/// ブースト、おねだりアイコン表示の基準位置
	/// </summary>
	/// <remarks>
	/// ブースト、おねだりの有無に応じてアイコン位置を変更する
	/// ブーストのみならx + 0.0f、おねだりのみならx + 0.4f
	/// 両方ならブーストがx + 0.0f、おねだりx + 0.4f
	/// </remarks>
	private Vector3 vIconPos = new Vector3();
	
	/// <summary>
	/// 「一回限り」の文字
	/// </summary>
	public GameObject objFirstPress_Limited;
	
	/// <summary>
	/// 残り時間
	/// </summary>
	public GameObject objRestTime_Limited;
	
	/// <summary>
	/// Depth taken from the "FirstPress_Limited" label when the offer expires; later countdown
	/// calls put both labels at this value minus one, so the depth stays fixed rather than
	/// drifting. If that label is missing, -10 is kept and they land at -11.
	/// </summary>
	private float fZ = -10.0f;

	
	protected override void OnStart ()
	{
		base.OnStart();
		// The badge position must be read here, before Refresh moves the badge, because
		// UpdateServerMessage offsets badges from this stored position on every call.
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "PresentIcon", ref objPresentIcon);
		if (objPresentIcon != null) {
			vIconPos = objPresentIcon.transform.localPosition;
		}
		Refresh();
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
		
		//ブースト時刻はリアルタイム更新！
		if(itemData.isFirstPressLimited && itemData.id == 10) {
			UpdateRestTime();
		}
	}

	public void Refresh ()
	{
		// Re-enables the button first, so an earlier over-allowance disable is cleared and the
		// check further down decides again from the current allowance.
		enable = true;
		
		int nFrameIdx = 0;
		
		Color textFrameColor = GameColor.StoneTextFrame;
		
		// Special items use command-frame sprite 1 and the special text-frame colour, and every
		// label frame below shares that colour.
		if (itemData.isSpecial) {
			nFrameIdx = 1;
			textFrameColor = GameColor.SpecialTextFrame;
		}
		
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "CommandFrame", ref objCommandFrame);
		
		if (objCommandFrame != null) {
			objCommandFrame.GetComponent<SpriteRenderer>().sprite = SpriteCorrecter.GetCommandFrame(nFrameIdx);
		}
		
		//アイコンをセット
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Icon", ref objIcon)
			.GetComponent<ItemIcon>().iconID = itemData.nIcon;
		
		//アイテム名
		GameObject objTextName
			= GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Name", ref objName);
		objTextName.ChangeText(itemData.strNameNew);
		
		//アイテム名テキスト枠を変更
		SetTextFrameColor(objName, textFrameColor);
		
		//説明文テキスト枠を変更
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Explain", ref objExplain);
		SetTextFrameColor(objExplain, textFrameColor);

		
		//「一回限り」
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "FirstPress_Limited", ref objFirstPress_Limited);
		if(objFirstPress_Limited != null) {
			SetTextFrameColor(objFirstPress_Limited, textFrameColor);
		}
		
		//「期間限定」
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "RestTime_Limited", ref objRestTime_Limited);
		if(objRestTime_Limited != null) {
			SetTextFrameColor(objRestTime_Limited, textFrameColor);
		}
		
		//アイテムの値段
		int nPrice = itemData.nPrice;
		string strPrice = StringExtension.Localize("無料");
		// Zero or negative prices stay labelled free. Positive prices get group separators before
		// the localized yen suffix, for example 1200 becomes "1,200" plus the suffix.
		if (0 < nPrice) {
			strPrice = nPrice.ToString("N0");
			strPrice += StringExtension.Localize("円");
		}

		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Price", ref objPrice).ChangeText(strPrice);
		
		if (itemData.isFirstPressLimited) {

			string strFirstPressLimited = StringExtension.Localize("一回限り");
			// Item id 10 gets the combined once-only and 72-hour label. Its countdown is drawn
			// immediately so it does not show stale text until the next update.
			if (itemData.id == 10) {
				strFirstPressLimited = StringExtension.Localize("一回限り・72時間限定");
				UpdateRestTime ();
				
				if (objRestTime_Limited != null) {
					objRestTime_Limited.SetActive (true);
				}
			} else {
				if (objRestTime_Limited != null) {
					objRestTime_Limited.SetActive (false);
				}
			}
			
			if(objFirstPress_Limited != null) {
				objFirstPress_Limited.ChangeText(strFirstPressLimited);
				objFirstPress_Limited.SetActive(true);
			}
		} else {
			if(objFirstPress_Limited != null) {
				objFirstPress_Limited.SetActive(false);
			}
		}
		
		objName.ChangeText(itemData.strNameNew);
		objExplain.ChangeText(itemData.strExplain);
		
		// When the price exceeds the remaining allowance, the price turns to the minus colour, the
		// name and description turn grey, and the button is disabled. A free item can only be
		// blocked this way if the allowance is negative.
		if (nPrice > GameData.Instance.shopData.RemainingAllowance()) {
			objPrice.SetObjectColor(GameColor.MinusValue);
			objName.SetObjectColor(Color.gray);
			objExplain.SetObjectColor(Color.gray);
			SetButtonDisableOnly();
		} else {
			objPrice.SetObjectColor(GameColor.NormalText);
			objName.SetObjectColor(GameColor.NormalText);
			objExplain.SetObjectColor(GameColor.NormalText);
		}
		
		UpdateServerMessage(nPrice, itemData.isFirstPressLimited);
	}
	
	private void UpdateServerMessage(int nPrice, bool isFirstPressLimited)
	{
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Boost", ref objBoost);
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "PresentIcon", ref objPresentIcon);
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "RakutenIcon", ref objRakutenIcon);
		// Boost text and badges appear only when server messages are loaded and the item is not
		// first-press limited; otherwise all three objects are hidden.
		if (GameData.Instance.serverMessage != null  && (!isFirstPressLimited)) {
			if (objBoost != null) {
                bool boosted = false;

				ServerMessage[] messages = GameData.Instance.serverMessage.GetAll(ServerMessage.Type.ChargeButtonMessage, nPrice);
				if (messages != null && messages.Length > 0) {
					// Several messages are handed to the text switcher for cycling. If the
					// switcher component is missing, the code falls back to showing only the first
					// message as static text.
					if (messages.Length > 1) {
						AnimationCosTextSwitcher cos = objBoost.GetComponent<AnimationCosTextSwitcher>();
						if (cos) {
							cos.SetTextList(messages);
                            boosted = true;
						}
					}
					if (!boosted  && messages[0] != null) {
						objBoost.SetActive(true);
						objBoost.ChangeText(messages[0].message);
                        boosted = true;
                    }
				}

                // Covers the cases of no messages, a null first message, and a switcher that was
                // given the list; in that last case boosted is already true, so the object is left
                // as it is.
                if (!boosted)
                {
                    objBoost.SetActive(false);
                }
            }
			
			ServerMessage[] iconMessage = GameData.Instance.serverMessage.GetAll(ServerMessage.Type.ChargeIcon, nPrice);
			List<ServerMessage.Icon> icons = new List<ServerMessage.Icon>();
			if (iconMessage != null && iconMessage.Length > 0) {
				// Collects the distinct non-None icon kinds across all ChargeIcon messages, so a
				// kind repeated in several messages gives one badge.
				foreach (ServerMessage message in iconMessage) {
					if (message != null && message.icon != ServerMessage.Icon.None) {
						if (!icons.Contains(message.icon)) {
							icons.Add(message.icon);
						}
					}
				}
			}
			
			// Each badge that is shown takes the next slot, 0.4 units further along x. The present
			// badge is placed first, at offset 0. The second badge sits at 0.4 if the present
			// badge is shown and at 0 if it is not.
			int offsetCount = 0;
			
			//おねだり
			if (objPresentIcon != null) {
				if (icons.Contains(ServerMessage.Icon.Present)) {
					objPresentIcon.SetActive(true);
					objPresentIcon.transform.localPosition = vIconPos + new Vector3(0.4f, 0.0f, 0.0f) * offsetCount++;
				} else {
					objPresentIcon.SetActive(false);
				}
			}
			
			if (objRakutenIcon != null) {
				if (icons.Contains(ServerMessage.Icon.RakutenPoint)) {
					objRakutenIcon.SetActive(true);
					objRakutenIcon.transform.localPosition = vIconPos + new Vector3(0.4f, 0f, 0f) * offsetCount++;
				} else {
					objRakutenIcon.SetActive(false);
				}
			}
		} else {
			//ブーストメッセージ
			if (objBoost != null) {
				objBoost.SetActive(false);
			}
			//おねだりアイコン
			if (objPresentIcon != null) {
				objPresentIcon.SetActive(false);
			}
			//楽天アイコン
			if (objRakutenIcon != null) {
				objRakutenIcon.SetActive(false);
			}
		}
	}

    private static void SetTextFrameColor(GameObject obj, Color color)
    {
        if (obj != null) {
            KTUIDrawFontSetting kuds = obj.GetComponent<KTUIDrawFontSetting>();
            if (kuds != null) {
                kuds.cTextFrameColor = color;
            }
        }
    }


	private void UpdateRestTime ()
	{

		DateTime firstPressStartTime = GameData.Instance.selfData.firstPressStartTime;
		DateTime endTime = firstPressStartTime.AddHours(72);
		TimeSpan ts = default(TimeSpan);
		ts = endTime - NetworkDateTime.ServerTimeNow;
		string hour;
		string min;
		string sec;
		// Days are folded into the hour count, and negative parts clamp to zero. For example, 1
		// day, 3 h, 5 m and 9 s left becomes "27:05:09", and any time past the deadline shows
		// "00:00:00".
		int nHour = ((ts.Days * 24) + ts.Hours) <= 0 ? 0 : (ts.Days * 24) + ts.Hours;
		hour = nHour.ToString("00");
		
		int n = ts.Minutes <= 0 ? 0 : ts.Minutes;
		min = n.ToString("00");
		int n2 = ts.Seconds <= 0 ? 0 : ts.Seconds;
		sec = n2.ToString("00");
		
		string strBoostNow = string.Format(StringExtension.Localize("あと{0}:{1}:{2}"), hour, min , sec);
		
		
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "FirstPress_Limited", ref objFirstPress_Limited);
		GameObjectExtension.FindFromNameInChildWithCache(gameObject, "RestTime_Limited", ref objRestTime_Limited);
		
		if(objRestTime_Limited != null) {
			objRestTime_Limited.ChangeText(strBoostNow);
		}
		
		
	
		if(endTime < NetworkDateTime.ServerTimeNow) {
			
			// The first call after expiry sets disable, greys both labels and records the depth.
			// Every later call only re-applies the depth.
			if(! disable) {
				disable = true; 
				
				if(objFirstPress_Limited != null) {
					objFirstPress_Limited.SetObjectColor(Color.gray);
					fZ = objFirstPress_Limited.transform.position.z;
				}
				if(objRestTime_Limited != null) {
					objRestTime_Limited.SetObjectColor(Color.gray);
				}
				
			} else {
				if(objFirstPress_Limited != null) {
					objFirstPress_Limited.transform.position = new Vector3 (objFirstPress_Limited.transform.position.x, objFirstPress_Limited.transform.position.y, fZ - 1);
				}
				if(objRestTime_Limited != null) {
					objRestTime_Limited.transform.position = new Vector3 (objRestTime_Limited.transform.position.x, objRestTime_Limited.transform.position.y, fZ - 1);
				}
			}
		}
	}	
}
