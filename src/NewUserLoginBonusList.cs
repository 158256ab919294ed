/*
 * Builds the new user login bonus board from the day list in GameWorkData. Each day's icon gets
 * its reward, days before the current bonus day are marked as received, and three text rows
 * announce today's reward and the nearest later one, laid out from their measured widths. OnUpdate
 * spawns the title animation after 0.5 seconds and plays the get effect on today's icon once the
 * timer passes 4.1 seconds. A mouse press jumps the timer forward to skip the wait. RewardMessage
 * turns a gift type and ID into the reward text used in the rows.
 */
using UnityEngine;

//--------------------------------------
//  NewUserLoginBonusList.cs
//  新規ユーザー向けログインボーナス表示
//--------------------------------------

public class NewUserLoginBonusList : ExMonoBehaviour {
    public AudioClip					seLoginBonus		= null;			//!< SE ログインボーナス
	public AudioClip					seGetItem			= null;			//!< SE アイテムGET
    public GameObject                   prefabEffectGet     = null;         //!< アイコンエフェクトプレハブ
    /// <summary>
    /// Icons are indexed by nDay - 1, so the array needs at least as many elements as the highest
    /// day number in the list.
    /// </summary>
    public NewUserLoginBonus_BonusItem[]bonusIcon           = null;         //!< ボーナスアイコン
    /// <summary>
    /// Each of these arrays holds the three parts of one text row: lead, middle and tail. OnStart
    /// fills them and places them left to right, so each array needs three elements that carry a
    /// KTUIDrawFont.
    /// </summary>
    public GameObject[]                 objGiftText1        = null;         //!< GIFT名テキスト情報
    public GameObject[]                 objGiftText2        = null;         //!< GIFT名テキスト情報
    public GameObject[]                 objGiftText3        = null;         //!< GIFT名テキスト情報
    public GameObject                   objLoginDesc        = null;         //!< ログインボーナスは毎日送られる
    public GameObject                   prefabTitleAnimation= null;
    public GameObject                   objTitleParent      = null;
    private bool                        isSSAnimeStart      = false;
    private EffectSpriteStudio          ssLoginAnimation    = null;
    private float                       fTimeTotal          = 0.0f;
    private const float                 fAnimeStart         = 0.5f;
    /// <summary>
    /// fAnimeStart2 is measured on the same timer as fAnimeStart, so it counts from when the board
    /// starts, not from when the animation spawns.
    /// </summary>
    private	const float					fAnimeStart2		= 4.1f;
    private bool                        isSkipEnable        = true;

	private const float					fGetInterval		= 0.5f;
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void OnStart() {
		base.OnStart();
		// With no day list nothing is filled in or laid out, and the rows keep their prefab
		// content.
		if (GameWorkData.Instance.newUserLoginBonus != null) {
			NewUserLoginBonusData	todayPresentData	= null;
			NewUserLoginBonusData	nextPresentData		= null;
			NewUserLoginBonusData[]	bonusList			= GameWorkData.Instance.newUserLoginBonus;
			for(int i = 0; i < bonusList.Length; i++) {
				NewUserLoginBonusData newUserLoginBonus = bonusList[i];
                // Set puts the icon back into its inactive state before any reward is applied to
                // it.
                bonusIcon[i].Set(newUserLoginBonus.nDay-1);
				// Entries with gift type 0 are skipped here. Their icon stays hidden, and such an
				// entry can become neither today's reward nor the next one.
				if(newUserLoginBonus.nGiftType!=0){
					bonusIcon[newUserLoginBonus.nDay-1].SetBonus(newUserLoginBonus);
                    bonusIcon[newUserLoginBonus.nDay-1].gameObject.SetActive(true);
                    // Earlier days are activated without a sound, which shows the done stamp and
                    // no effect. Today's icon is left for OnUpdate to activate with the effect.
                    if(newUserLoginBonus.nDay<GameWorkData.Instance.newUserLoginBonusDay) {
						bonusIcon[newUserLoginBonus.nDay - 1].Activate(prefabEffectGet, null);
                    }
                    if(newUserLoginBonus.nDay==GameWorkData.Instance.newUserLoginBonusDay) {
                        todayPresentData    =   newUserLoginBonus;
                    }else if(newUserLoginBonus.nDay>GameWorkData.Instance.newUserLoginBonusDay) {
                        if(nextPresentData!=null) {
                            if(newUserLoginBonus.nDay<nextPresentData.nDay) {
                                nextPresentData = newUserLoginBonus;
                            }
                        }else{
                            nextPresentData = newUserLoginBonus;
                        }
                    }
				}
			}

            // A bonus day of zero or less selects the second layout, which says the beginner bonus
            // starts from the next login.
            if( GameWorkData.Instance.newUserLoginBonusDay>0){
	            objGiftText1[0].ChangeText(StringExtension.Localize("ログイン"));
	            // todayPresentData is null here when today has no entry or a gift type of zero;
	            // the day number comes from the work data and RewardMessage accepts null.
	            objGiftText1[1].ChangeText(string.Format(StringExtension.Localize("{0}日目"),GameWorkData.Instance.newUserLoginBonusDay));
	            objGiftText1[2].ChangeText(StringExtension.Localize("！"));
	            objGiftText2[0].ChangeText(StringExtension.Localize(string.Empty));
	            // true appends the amount to today's reward. The next reward on the row below is
	            // shown by name only.
	            objGiftText2[1].ChangeText(RewardMessage(todayPresentData,true));
	            objGiftText2[2].ChangeText(StringExtension.Localize("をプレゼント！"));                
	            if(nextPresentData!=null) {
		            objGiftText3[0].ChangeText(StringExtension.Localize("次回は"));
		            objGiftText3[1].ChangeText(RewardMessage(nextPresentData,false));
	            	objGiftText3[2].ChangeText(StringExtension.Localize("をプレゼント！"));
                }else{
                    objGiftText3[0].ChangeText(string.Empty);
                    objGiftText3[1].ChangeText(string.Empty);
                    objGiftText3[2].ChangeText(string.Empty);
                }
	            objLoginDesc.SetActive(false);
	        } else {
	            objGiftText1[0].ChangeText(StringExtension.Localize(string.Empty));
	            objGiftText1[1].ChangeText(StringExtension.Localize("次回"));
	            objGiftText1[2].ChangeText(StringExtension.Localize("ログインから"));
	            objGiftText2[0].ChangeText(StringExtension.Localize(string.Empty));
	            objGiftText2[1].ChangeText(StringExtension.Localize("初心者ログインボーナス"));
	            objGiftText2[2].ChangeText(StringExtension.Localize("がもらえます！"));                
	            if(nextPresentData!=null) {
		            objGiftText3[0].ChangeText(StringExtension.Localize("次回は"));
		            objGiftText3[1].ChangeText(RewardMessage(nextPresentData,false));
	            	objGiftText3[2].ChangeText(StringExtension.Localize("をプレゼント！"));
                }else{
                    objGiftText3[0].ChangeText(string.Empty);
                    objGiftText3[1].ChangeText(string.Empty);
                    objGiftText3[2].ChangeText(string.Empty);
                }
	        }
			int nLength = 0;
			// Warning Avoidance.
			nLength	= objGiftText1[0].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText1[1].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText1[2].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText2[0].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText2[1].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText2[2].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText3[0].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText3[1].GetComponent<KTUIDrawFont>().totalLength;
			nLength	= objGiftText3[2].GetComponent<KTUIDrawFont>().totalLength;
			nLength+=1;

			float fWidth = 0.0f;
			float fOfs = 0.0f;

			// Worked example: part widths summing to 2.0 give fOfs = (4.0 - 2.0) * 0.7 = 1.4, so
			// the first part sits at x = -1.4. Each later part starts at the previous x plus the
			// previous width times 1.5. A total wider than 4.0 makes fOfs negative and shifts the
			// row left.
			fWidth = (objGiftText1[0].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText1[1].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText1[2].GetComponent<KTUIDrawFont>().m_fStringWidth);
			fOfs = (4.0f - fWidth)*0.7f;
			objGiftText1[0].transform.localPosition = new Vector3(-2.8f+fOfs,0,0);
			objGiftText1[1].transform.localPosition = new Vector3(objGiftText1[0].transform.localPosition.x+objGiftText1[0].GetComponent<KTUIDrawFont>().m_fStringWidth*1.5f,0,0);
			objGiftText1[2].transform.localPosition = new Vector3(objGiftText1[1].transform.localPosition.x+objGiftText1[1].GetComponent<KTUIDrawFont>().m_fStringWidth*1.5f,0,0);

			fWidth = (objGiftText2[0].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText2[1].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText2[2].GetComponent<KTUIDrawFont>().m_fStringWidth);
			// Rows two and three use a target width of 5.0, a factor of 0.6, a base of -3 and a
			// spacing factor of 1.2. For example, a total width of 3.0 gives an offset of 1.2 and
			// a first part at x = -1.8.
			fOfs = (5.0f - fWidth)*0.6f;
			objGiftText2[0].transform.localPosition = new Vector3(-3f+fOfs,0,0);
			objGiftText2[1].transform.localPosition = new Vector3(objGiftText2[0].transform.localPosition.x+objGiftText2[0].GetComponent<KTUIDrawFont>().m_fStringWidth*1.2f,0,0);
			objGiftText2[2].transform.localPosition = new Vector3(objGiftText2[1].transform.localPosition.x+objGiftText2[1].GetComponent<KTUIDrawFont>().m_fStringWidth*1.2f,0,0);

			fWidth = (objGiftText3[0].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText3[1].GetComponent<KTUIDrawFont>().m_fStringWidth+objGiftText3[2].GetComponent<KTUIDrawFont>().m_fStringWidth);
			fOfs = (5.0f - fWidth)*0.6f;
			objGiftText3[0].transform.localPosition = new Vector3(-3f+fOfs,0,0);
			objGiftText3[1].transform.localPosition = new Vector3(objGiftText3[0].transform.localPosition.x+objGiftText3[0].GetComponent<KTUIDrawFont>().m_fStringWidth*1.2f,0,0);
			objGiftText3[2].transform.localPosition = new Vector3(objGiftText3[1].transform.localPosition.x+objGiftText3[1].GetComponent<KTUIDrawFont>().m_fStringWidth*1.2f,0,0);
        }
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void OnUpdate() {
		base.OnUpdate();
        // Before 0.5 seconds the timer only accumulates. After the spawn, the else branch below
        // keeps it advancing.
        if(fTimeTotal<fAnimeStart) {
            fTimeTotal+=GameMath.DeltaTime();
        }else{
            if(!isSSAnimeStart) {
                // アニメーション開始
                GameObject obj   = GameObject.Instantiate(prefabTitleAnimation)as GameObject;
                obj.transform.parent = objTitleParent.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = new Vector3(0.01f,0.01f,1f);
                ssLoginAnimation     = obj.AddComponent<EffectSpriteStudio>();
                ssLoginAnimation.isAutoDelete   = false;
                ssLoginAnimation.nSortingLayerOffset = 10;
                isSSAnimeStart       = true;
                // The timer exceeds 100 only after a mouse press has set it to 100000 before the
                // spawn, so after a skip the animation starts looping at once.
                if(fTimeTotal>100f) {
                    ssLoginAnimation.Play(EffectSpriteStudio.AnimationType.Loop);
                }
				SoundManager.Instance.PlaySE(seLoginBonus,1,false,0);
            }else{
                // アニメーション
                fTimeTotal+=GameMath.DeltaTime();
                // fTimer stays negative until 4.1 seconds in total have passed since start.
                float   fTimer      =   fTimeTotal - fAnimeStart2;

                if(fTimer>=0.0f) {
                    // This loop runs on every frame after the threshold. Activate does nothing
                    // once an icon is active, so the effect and the delayed sound play only once.
                    foreach(NewUserLoginBonusData newUserLoginBonus in GameWorkData.Instance.newUserLoginBonus) {
                        if(newUserLoginBonus.nGiftType!=0) {
                            if(newUserLoginBonus.nDay==GameWorkData.Instance.newUserLoginBonusDay) {
                                // 今日もらえる物
								bonusIcon[newUserLoginBonus.nDay - 1].Activate(prefabEffectGet, seGetItem);
                            }
                        }
                    }
                }
            }
        }
    }
    
    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p) {
        if(isSkipEnable) {
            // 100000 passes both thresholds. On the next frame the animation spawns if it has not
            // already, and today's icon is activated. An animation that already exists switches to
            // looping at once.
            fTimeTotal = 100000.0f;
            if(ssLoginAnimation!=null) {
                    ssLoginAnimation.Play(EffectSpriteStudio.AnimationType.Loop);
            }
	    }
	}
	
	/// <summary>
	/// ボーナス報酬メッセージ
	/// </summary>
	/// <returns>The message.</returns>
	/// <param name="bonus">Bonus.</param>
    public string RewardMessage(NewUserLoginBonusData bonus,bool bShowValue) {
		// A null entry gives an empty string. This covers a bonus day with no usable entry and the
		// case where no later reward exists.
		if (bonus == null) {
			return string.Empty;
		}
		
		string	msg	= string.Empty;
		// An unknown gift type, or a type 1 ID outside 1 to 7, leaves msg empty.
		switch(bonus.nGiftType) {
		case 1:
			switch(bonus.nGiftID) {
			case 1:		// クレジット
				msg	= StringExtension.Localize("クレジット");
				if(bShowValue){
					// Credits, support points, coins and tickets show the amount with N0
					// separators after a space. Gems, letters and magatama use "x" with the raw
					// number.
					msg	+= " " + bonus.nGiftNum.ToString("N0");
				}
				break;
			case 3:	//支援ポイント
				msg	= StringExtension.Localize("支援ポイント");
				if(bShowValue){
					msg	+= " " + bonus.nGiftNum.ToString("N0");
				}
				break;
			case 2:		// 貴石
				msg	= StringExtension.Localize("貴石");
				if(bShowValue){
					msg	+= "x" + bonus.nGiftNum;
				}
				break;
			case 4:		// 名将紹介状
				msg	= StringExtension.Localize("名将紹介状");
				if(bShowValue){
					msg	+= "x" + bonus.nGiftNum;
				}
				break;
			case 5:		// 勾玉
				msg	= StringExtension.Localize("勾玉");
				if(bShowValue){
					msg	+= "x" + bonus.nGiftNum;
				}
				break;
			case 6: // 永楽銭
				msg	= StringExtension.Localize("永楽銭");
				if(bShowValue){
					msg	+= " " + bonus.nGiftNum.ToString("N0");
				}
				break;
			case 7: // 強行チケット
				msg	= StringExtension.Localize("強行チケット");
				if(bShowValue){
					msg	+= " " + bonus.nGiftNum.ToString("N0");
				}
				break;
			}
			break;
		case 2:
			// Types 2, 5, 3, 4 and 8 take the name from the matching ConstData table by gift ID. A
			// null entry leaves the text empty, and the amount follows a full-width ×.
			ConstWeaponData weaponData	= ConstData.Instance.weaponData[bonus.nGiftID];
			if (weaponData != null) {
				msg	= weaponData.name;
				if(bShowValue){
					msg	+= "×"+bonus.nGiftNum;
				}
			}
			break;
		case 5:
			ConstSengokuEquipData equipData	= ConstData.Instance.sengokuEquipData[bonus.nGiftID];
			if (equipData != null) {
				msg	= equipData.name;
				if(bShowValue){
					msg	+= "×"+bonus.nGiftNum;
				}
			}
			break;
		case 3:
			ConstPlayerData playerData	= ConstData.Instance.playerData[bonus.nGiftID];
			if (playerData != null) {
				msg	= playerData.name;
				if(bShowValue){
					msg	+= "×"+bonus.nGiftNum;
				}
			}
			break;
		case 4:
			ConstConsumablesData consumablesData = ConstData.Instance.consumablesData[bonus.nGiftID];
			if (consumablesData != null) {
				msg	= consumablesData.name;
				if(bShowValue){
					msg	+= "×"+bonus.nGiftNum;
				}
			}
			break;
		case 8:
			ConstWarGodData warGodData = ConstData.Instance.warGodData[bonus.nGiftID];
			if (warGodData != null) {
				msg	= warGodData.name;
				if(bShowValue){
					msg	+= "×"+bonus.nGiftNum;
				}
			}
			break;
		}
		return msg;
	}
}
