/*
 * Shows a confirmation page for changing a player's class, with the current player on one frame
 * and a preview of the same player in the chosen job and rank on the other. Refresh stores the
 * chosen job, rank and reset flag, then fills both frames, colours each stat and action line by
 * how it changes, and shows the cost panel. A reset shows an item or stone cost, and a normal
 * class change shows a credit cost. The Decide button is enabled or disabled from the same cost.
 * Pressing it sends methodSelect to objReceiver.
 */
using UnityEngine;

public class SetupCorpsClassChangeCheckState : ExMonoBehaviour
{
	/// <summary>
	/// Frame bound to the player as they are now; RefreshParam clears it and gives it the live
	/// PlayerData.
	/// </summary>
	public PlayerFrameN				playerScript;

	/// <summary>
	/// Frame bound to the preview copy built in RefreshParam, and the one whose stat colours are
	/// changed.
	/// </summary>
	public PlayerFrameN				playerAfterScript;
	public GameObject				objectCredit;
	public GameObject				objectStone;
	public GameObject				objectItem;
	public GameObject				objectJob;
	public GameObject				objectJobAfter;
	public GameObject				objectAction;
	public GameObject				objectActionAfter;
	public GameObject				objectExp;
	public GameObject				objectResetExp;
	
	protected PlayerData			playerData;

	protected bool					bReset;
	/// <summary>
	/// Job and rank default to 1 until Refresh overwrites them; both the preview and the credit
	/// cost read these fields, not the player's own job.
	/// </summary>
	protected int					nJob = 1;
	protected int					nRank = 1;
	
	public GameObject				objReceiver;
	/// <summary>
	/// Name of the method invoked on objReceiver when Decide is pressed; SetupCorpsClassChangeMain
	/// sets both fields when it builds its pages.
	/// </summary>
	public string					methodSelect = "OnSelectCheck";
	
	
	
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	public void Refresh(PlayerData targetPlayer , int job , int rank , bool reset)
	{
		// The fields are assigned first because RefreshParam and RefreshButton read them rather
		// than taking parameters.
		this.playerData	= targetPlayer;
		this.nJob		= job;
		this.nRank		= rank;
		this.bReset		= reset;
		RefreshParam();
		RefreshButton();
	}

	protected void RefreshParam()
	{
		// With no player, none of the panels are touched, but RefreshButton still runs afterwards
		// and sets the button from credits.
		if(playerData != null)
		{
			playerScript.ClearItemData();
			playerScript.playerData = playerData;
			// シンボルアイコンをセットする
			int	nSymbolID = ConstData.Instance.jobData[playerData.nJob].nIconID;
			SpriteRenderer	iconSymbol = objectJob.FindFromNameInChild( "Icon_Job" ).GetComponent<SpriteRenderer>();
			// An icon ID of zero or less clears the sprite instead of keeping the previous job's
			// icon.
			if( nSymbolID > 0 ) 
			{
				iconSymbol.sprite = SpriteCorrecter.GetJobIcon( nSymbolID );
			}
			else 
			{
				iconSymbol.sprite = null;
			}
			objectJob.FindFromNameInChild("Name_Job").ChangeText( ConstData.Instance.jobData[playerData.nJob].GetRankName(playerData.nJobRank) );
			objectAction.FindFromNameInChild("Param_Line0F").ChangeText( playerData.job.actionExplain(PlayerLine.Front) );
			objectAction.FindFromNameInChild("Param_Line1M").ChangeText( playerData.job.actionExplain(PlayerLine.Middle) );
			objectAction.FindFromNameInChild("Param_Line2B").ChangeText( playerData.job.actionExplain(PlayerLine.Back) );
			
			// The preview player copies identity, level, enlightenment, equipment and the three
			// Reiso values, and swaps in the chosen job and rank. It is only handed to the
			// right-hand frame and is not written back to game data.
			PlayerData	afterPlayer = new PlayerData();
			afterPlayer.uniqueID		= playerData.uniqueID;
			afterPlayer.id				= playerData.id;
			afterPlayer.nLevel			= playerData.nLevel;
			afterPlayer.nAddMaxLevel	= playerData.nAddMaxLevel;
			afterPlayer.nJob			= nJob;
			afterPlayer.nJobRank		= nRank;
			afterPlayer.nEnlighten		= playerData.nEnlighten;
			afterPlayer.equipedWeapon	= playerData.equipedWeapon;
			afterPlayer.equipedSWeapon1	= playerData.equipedSWeapon1;
			afterPlayer.equipedSWeapon2	= playerData.equipedSWeapon2;
			afterPlayer.nReisoHP		= playerData.nReisoHP;
			afterPlayer.nReisoStr		= playerData.nReisoStr;
			afterPlayer.nReisoSpd		= playerData.nReisoSpd;
			// Five passive slots are copied. The fix flag is only copied for slots holding a valid
			// passive, so empty slots keep whatever the new PlayerData starts with.
			for(int i = 0;i < 5;i++)
			{
				afterPlayer.passive[i]	= playerData.passive[i];
				if(afterPlayer.passive[i]!=null && afterPlayer.passive[i].isValid())
				{
					afterPlayer.isFixPassive[i]=playerData.isFixPassive[i];
				}
			}
			nSymbolID = ConstData.Instance.jobData[afterPlayer.nJob].nIconID;
			iconSymbol = objectJobAfter.FindFromNameInChild( "Icon_Job" ).GetComponent<SpriteRenderer>();
			if( nSymbolID > 0 ) 
			{
				iconSymbol.sprite = SpriteCorrecter.GetJobIcon( nSymbolID );
			}
			else 
			{
				iconSymbol.sprite = null;
			}
			objectJobAfter.FindFromNameInChild("Name_Job").ChangeText( ConstData.Instance.jobData[afterPlayer.nJob].GetRankName(afterPlayer.nJobRank) );
			playerAfterScript.ClearItemData();
			playerAfterScript.playerData = afterPlayer;
			
			// Both players are wrapped the same way so that their HP, attack and speed come from
			// the same battle formulas and can be compared.
			BattlePlayerData	leftBattlePlayerData = new BattlePlayerData(playerData, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			BattlePlayerData	rightBattlePlayerData = new BattlePlayerData(afterPlayer, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);

			int					hp		= rightBattlePlayerData.GetMaxHP();
			int					atk		= rightBattlePlayerData.GetAttack(false);
			int					spd		= rightBattlePlayerData.GetBattleSpeed(null);
			
			// Values of zero or less become 10, 10 and 1 before the comparison. For example, a
			// preview HP of 0 against a current 500 becomes 10 and is coloured as a drop.
			hp							= hp  <= 0 ? 10 : hp;
			atk							= atk <= 0 ? 10 : atk;
			spd							= spd <= 0 ? 1  : spd;
			

			// A higher preview value shows PlusValue, a lower one MinusValue, and an equal one
			// NormalText. For example, attack 120 now and 150 after gives PlusValue.
			if(leftBattlePlayerData.GetMaxHP() < hp)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eHP, GameColor.PlusValue);
			else if(leftBattlePlayerData.GetMaxHP() > hp)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eHP, GameColor.MinusValue);
			else playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eHP, GameColor.NormalText);
			if(leftBattlePlayerData.GetAttack(false) < atk)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eAttack, GameColor.PlusValue);
			else if(leftBattlePlayerData.GetAttack(false) > atk)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eAttack, GameColor.MinusValue);
			else playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eAttack, GameColor.NormalText);
			if(leftBattlePlayerData.GetBattleSpeed(null) < spd)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eSpeed, GameColor.PlusValue);
			else if(leftBattlePlayerData.GetBattleSpeed(null) > spd)playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eSpeed, GameColor.MinusValue);
			else playerAfterScript.ChangeParamColor(PlayerFrameN.E_CHANGE_COLOR_PARAM.eSpeed, GameColor.NormalText);
			objectActionAfter.FindFromNameInChild("Param_Line0F").ChangeText( afterPlayer.job.actionExplain(PlayerLine.Front) );
			objectActionAfter.FindFromNameInChild("Param_Line1M").ChangeText( afterPlayer.job.actionExplain(PlayerLine.Middle) );
			objectActionAfter.FindFromNameInChild("Param_Line2B").ChangeText( afterPlayer.job.actionExplain(PlayerLine.Back) );
			// Each line's skill ID is compared, and any different skill is highlighted with
			// PlusValue whether or not it is stronger.
			if(playerData.job.skill(PlayerLine.Front).id != afterPlayer.job.skill(PlayerLine.Front).id)
			{
				objectActionAfter.FindFromNameInChild("Param_Line0F").SetObjectColor( GameColor.PlusValue );
			}else{
				objectActionAfter.FindFromNameInChild("Param_Line0F").SetObjectColor( GameColor.NormalText );
			}
			if(playerData.job.skill(PlayerLine.Middle).id != afterPlayer.job.skill(PlayerLine.Middle).id)
			{
				objectActionAfter.FindFromNameInChild("Param_Line1M").SetObjectColor( GameColor.PlusValue );
			}else{
				objectActionAfter.FindFromNameInChild("Param_Line1M").SetObjectColor( GameColor.NormalText );
			}
			if(playerData.job.skill(PlayerLine.Back).id != afterPlayer.job.skill(PlayerLine.Back).id)
			{
				objectActionAfter.FindFromNameInChild("Param_Line2B").SetObjectColor( GameColor.PlusValue );
			}else{
				objectActionAfter.FindFromNameInChild("Param_Line2B").SetObjectColor( GameColor.NormalText );
			}
			// A reset never charges credits. If a reset item is held, it costs one item; otherwise
			// it costs 25 stones, shown in MinusValue when the player has fewer.
			if(bReset)
			{
				objectCredit.SetActive(false);	
				if(GameData.Instance.consumableData.isHaveResetItem())
				{
					objectStone.SetActive(false);
					objectItem.SetActive(true);
					int	needItem 			= 1;
					
					//必要素材は１固定らしい
					objectItem.FindFromNameInChild("Param_Item").ChangeText(needItem.ToString());
					objectItem.FindFromNameInChild("Param_Item").SetObjectColor( GameColor.NormalText );
				
				}else{
					objectCredit.SetActive(false);
					objectStone.SetActive(true);
					objectItem.SetActive(false);
					
					// This matches the 25 used as nNeedStone in the main scene's payment dialog.
					int	needStone 			= 25;
					objectStone.FindFromNameInChild("Param_Stone").ChangeText(needStone.ToString());
					if(GameData.Instance.selfData.nStone < needStone)
					{
						objectStone.FindFromNameInChild("Param_Stone").SetObjectColor( GameColor.MinusValue );
					}else{
						objectStone.FindFromNameInChild("Param_Stone").SetObjectColor( GameColor.NormalText );
					}
				
				}
				objectExp.ChangeText(StringExtension.Localize("初期職業")+ConstData.Instance.jobData[afterPlayer.nJob].GetRankName(afterPlayer.nJobRank)+StringExtension.Localize("に戻しますか？"));
				objectResetExp.SetActive(true);
			}else{
				objectCredit.SetActive(true);	
				objectStone.SetActive(false);
				objectItem.SetActive(false);
				// The cost is 10 × 10^rank, so rank 1 costs 100, rank 2 costs 1,000 and rank 3
				// costs 10,000. "N0" adds group separators. RefreshButton repeats the same
				// formula.
				int	needCredit = (int)(10f * Mathf.Pow(10, nRank));
				objectCredit.FindFromNameInChild("Param_Credit").ChangeText(needCredit.ToString("N0"));
				if(GameData.Instance.selfData.nCredit < needCredit)
				{
					objectCredit.FindFromNameInChild("Param_Credit").SetObjectColor( GameColor.MinusValue );
				}else{
					objectCredit.FindFromNameInChild("Param_Credit").SetObjectColor( GameColor.NormalText );
				}
				objectExp.ChangeText(ConstData.Instance.jobData[afterPlayer.nJob].GetRankName(afterPlayer.nJobRank)+StringExtension.Localize("にクラスチェンジしますか？"));
				objectResetExp.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// A reset keeps Decide enabled even when stones are short, because the main scene then offers
	/// a stone purchase. A normal change disables Decide when credits are below 10 × 10^rank.
	/// </summary>
	protected void RefreshButton()
	{
		if(bReset)
		{
			gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().disable = false;	
		}else{
			int	needCredit = (int)(10f * Mathf.Pow(10, nRank));
			if(GameData.Instance.selfData.nCredit < needCredit)
			{
				gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().disable = true;	
			}else{
				gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().disable = false;	
			}
		}
	}
	
	public void OnPushButton(string name)
	{
		// Only the Decide button forwards anything. DontRequireReceiver suppresses the error if
		// the receiver lacks the method.
		if(name == "Decide")
		{
			objReceiver.SendMessage(methodSelect,SendMessageOptions.DontRequireReceiver);
		}
	}
}
