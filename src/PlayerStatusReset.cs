/*
 * Builds a comparison screen for a character reset. Name, rubi, family and the search button come
 * from playerData, the state before the reset; the other values come from afterPlayerData, the
 * state after it. OnStart fills in texts, icons, the experience bar and the passive slots, then
 * UpdateParamColor recolors the fields where the two states differ. OnPushButton opens detail
 * windows fed with afterPlayerData, or on Decide asks messageReciever to send the request and
 * exits. Both data properties must be set before OnStart runs.
 */
using UnityEngine;
using System.Collections;

//======================================================================================
/*
	キャラクターリセット時の表示（MenuPlayerReset のサブ扱い）
*/
//======================================================================================
public class PlayerStatusReset : KTUIWindowBase
{
	/// <summary>
	/// Receives SendRequest when Decide is pressed.
	/// </summary>
	public UnityEngine.GameObject messageReciever = null;
	public bool isNoAnime = false;

	/// <summary>
	/// Prefabs created by the matching detail buttons. A null prefab makes its button do nothing.
	/// </summary>
	public UnityEngine.GameObject PrefabJobDetail = null;
	public UnityEngine.GameObject PrefabPassiveDetail = null;
	public UnityEngine.GameObject PrefabSkillDetail = null;

	/// <summary>
	/// Hidden in OnStart unless NetConf.IsYahooCollab and the character's bShowYahooSearch are both
	/// true. OnPushButton reads its name, so it must be assigned.
	/// </summary>
	public UnityEngine.GameObject objSearchButton = null;

	/// <summary>
	/// Holds the most recently opened detail window, which OnExit closes.
	/// </summary>
	UnityEngine.GameObject objDetail = null;
	
	public UnityEngine.GameObject objName;
	public UnityEngine.GameObject objRubi;
	public UnityEngine.GameObject objParam_Family;
	public UnityEngine.GameObject objPower_Bonus;
	public UnityEngine.GameObject objEnlighten_Bonus;
	
	public UnityEngine.GameObject objPlayerFace;
	public UnityEngine.GameObject objFace;
	/// <summary>
	/// Optional rank badges, indexed by rarity minus one. With fewer than four entries, OnStart
	/// finds a DecRank child by name instead.
	/// </summary>
	public UnityEngine.GameObject[] objDecRank;

	public UnityEngine.GameObject objIcon_Job;
	public UnityEngine.GameObject objName_Job;
	public UnityEngine.GameObject objParam_Lv;
	public UnityEngine.GameObject objParam_LvSlash;
	public UnityEngine.GameObject objParam_LvMax;
	public UnityEngine.GameObject objParam_Cost;
	public UnityEngine.GameObject objParam_Hp;
	public UnityEngine.GameObject objParam_HpMax;
	public UnityEngine.GameObject objParam_Attack;
	public UnityEngine.GameObject objParam_Speed;
	public UnityEngine.GameObject objParam_Skill;
	public UnityEngine.GameObject objParam_ReisoHP;
	public UnityEngine.GameObject objParam_ReisoStr;
	public UnityEngine.GameObject objParam_ReisoSpd;

	public UnityEngine.GameObject[] objParam_Passive;
	public UnityEngine.GameObject[] objParam_EnlightenPassive;

	// EXPバー
	public UnityEngine.GameObject objExpBar;

	/// <summary>
	/// Set by the opening animation in OnStart. While it is non-null, Cancel and Decide are
	/// ignored.
	/// </summary>
	public AnimationShow openAnimation = null;
	public UnityEngine.GameObject objWindowParent = null;

	public UnityEngine.GameObject objDecide = null;

	// キャラクターリセットで使うオブジェクトのテクスチャ
	public Texture2D txtCharacter7 = null;
	/// <summary>
	/// Font textures for reiso values: txtCharacter8 for values of 10 or more, txtCharacter7 for 1
	/// to 9.
	/// </summary>
	public Texture2D txtCharacter8 = null;
	private bool bRender = true;

	/// <summary>
	/// State before the reset. afterPlayerData holds the state after it, and UpdateParamColor
	/// compares the two.
	/// </summary>
	public BattlePlayerData playerData { get; set; }
	public BattlePlayerData afterPlayerData { get; set; }

	protected override void OnAwake()
	{
		base.OnAwake();
	}


	protected override void OnStart()
	{
		base.OnStart();

		// カメラレイヤーの指定
		gameObject.SetLayerChildAll(gameObject, 0);

		//-------------------------------------------------------------------
		// 名前を表示
		SetParam("Name", ref objName, playerData.playerData.name);
		SetParam("Rubi", ref objRubi, playerData.playerData.rubi);


		//-------------------------------------------------------------------
		// ステータスを表示
		if (playerData.playerData.nPower == 0) {
			// A zero nPower leaves the family text blank and skips the bonus line.
			SetParam("Param_Family", ref objParam_Family, string.Empty);
		} else {
			SetParam("Param_Family", ref objParam_Family, playerData.playerData.szPower);
			// The bonus line appears only for non-friends with a positive buff, e.g. szPower
			// followed by +10%.
			if (!playerData.isFriend && GameData.Instance.powerBuffData[playerData.playerData.nPower] > 0) {
				SetParam("Power_Bonus", ref objPower_Bonus, playerData.playerData.szPower + "+" + GameData.Instance.powerBuffData[playerData.playerData.nPower] + "%");
			}
		}

		// Shown when the enlighten value changes or stays positive. The value is divided by 100
		// and printed with one decimal, so 250 becomes 2.5%.
		if (afterPlayerData.playerData.nEnlighten != playerData.playerData.nEnlighten || afterPlayerData.playerData.nEnlighten > 0)
		{
			SetParam( "Enlighten_Bonus", ref objEnlighten_Bonus, "開眼+".Localize() + string.Format("{0:F1}", afterPlayerData.playerData.nEnlighten*0.01f) + "%");
		}

		// 顔
		UnityEngine.GameObject objFaceBase = gameObject.FindFromNameInChildWithCache("PlayerFace", ref objPlayerFace);
		FaceIcon faceIcon = objFaceBase.FindFromNameInChildWithCache("Face",  ref objFace).GetComponent<FaceIcon>();
		faceIcon.faceID = afterPlayerData.playerData.nFaceID;
		faceIcon.isLarge = true;

		if (objDecRank != null && objDecRank.Length >= 4)
		{

			// Rarity indexes the badge array starting from 1, e.g. rarity 3 turns on objDecRank[2]
			// and its Rare child.
			int nRank = ConstData.Instance.playerData[afterPlayerData.playerData.id].nRare;
			objDecRank[nRank - 1].SetActive(true);
			objDecRank[nRank - 1].FindFromNameInChild("Rare").SetActive(true);
		}
		else
		{
			// レアの表示
			string targetObj = string.Empty;
			int	nRank_Cloth = ConstData.Instance.playerData[afterPlayerData.playerData.id].nRare;
			// Builds the child name from rarity, e.g. DecRank3, then turns on that child and its
			// Rare child.
			targetObj = "DecRank" + nRank_Cloth;
			objFaceBase.FindFromNameInChild(targetObj).SetActive(true);
			objFaceBase.FindFromNameInChild(targetObj).FindFromNameInChild("Rare").SetActive(true);
		}


		// 職業の表示
		int iconID = ConstData.Instance.jobData[afterPlayerData.playerData.nJob].nIconID;
		UnityEngine.SpriteRenderer jobIcon = gameObject.FindFromNameInChildWithCache("Icon_Job", ref objIcon_Job).GetComponent<UnityEngine.SpriteRenderer>();
		// Icon ids of zero or below clear the sprite instead of loading one.
		if (iconID > 0)
		{
			jobIcon.sprite = SpriteCorrecter.GetJobIcon(iconID);
		}
		else
		{
			jobIcon.sprite = null;
		}

		// EXPバー
		KTUIBar bar = gameObject.FindFromNameInChildWithCache("ExpBar", ref objExpBar).GetComponent<KTUIBar>();

		float nExpRate = 0f;
		{
			// Experience is divided by the threshold for the current level and capped at 1, e.g.
			// 150 of 100 gives a full bar. Float division makes a zero threshold with positive
			// experience infinite, and the cap also brings that down to 1.
			nExpRate = (float)afterPlayerData.playerData.nExp / (float)ConstData.Instance.playerLevel[afterPlayerData.playerData.nLevel].unExp;
			if (nExpRate > 1f) nExpRate = 1f;
		}
		bar.rate = nExpRate;
		
		
		SetParam("Name_Job", ref objName_Job, ConstData.Instance.jobData[afterPlayerData.playerData.nJob].GetRankName(afterPlayerData.playerData.nJobRank));
		SetParam( "Param_Lv", ref objParam_Lv, afterPlayerData.GetLevel());
		SetParam("Param_LvMax", ref objParam_LvMax, afterPlayerData.playerData.nMaxLevel);
		SetParam("Param_Cost", ref objParam_Cost, afterPlayerData.playerData.nCost);

		// ステータス変動があるので、画面整合のために再計算
		playerData.RefreshEquipEffectParam();

		// Equipment effects on playerData are refreshed just above, before UpdateParamColor reads
		// its getters. Both HP fields show the after-reset maximum.
		SetParam("Param_Hp", ref objParam_Hp, afterPlayerData.GetMaxHP());
		SetParam("Param_HpMax", ref objParam_HpMax, afterPlayerData.GetMaxHP());
		SetParam("Param_Attack", ref objParam_Attack, afterPlayerData.GetAttack());
		SetParam("Param_Speed", ref objParam_Speed, afterPlayerData.GetBattleSpeed());
		SetParam("Param_Skill", ref objParam_Skill, afterPlayerData.playerData.skill.name );
		// Each reiso bonus is shown as +N only when it is positive, using the wider font for
		// two-digit values such as +12. Zero or below blanks the text.
		if(afterPlayerData.playerData.nReisoHP > 0 ) {
			SetParam("Reiso_Hp", ref objParam_ReisoHP, "+"+afterPlayerData.playerData.nReisoHP);
			if (afterPlayerData.playerData.nReisoHP >= 10)	objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else											objParam_ReisoHP.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else {
			SetParam("Reiso_Hp", ref objParam_ReisoHP, string.Empty);
		}
		if(afterPlayerData.playerData.nReisoStr > 0 ) {
			SetParam("Reiso_Attack", ref objParam_ReisoStr, "+"+afterPlayerData.playerData.nReisoStr);
			if (afterPlayerData.playerData.nReisoStr >= 10)	objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else											objParam_ReisoStr.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else {
			SetParam("Reiso_Attack", ref objParam_ReisoStr, string.Empty);
		}
		if(afterPlayerData.playerData.nReisoSpd > 0 ) {
			SetParam("Reiso_Speed", ref objParam_ReisoSpd, "+"+afterPlayerData.playerData.nReisoSpd);
			if (afterPlayerData.playerData.nReisoSpd >= 10)	objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter8;
			else											objParam_ReisoSpd.GetComponent<KTUIDrawFont>().cFontTexture = txtCharacter7;
		}
		else {
			SetParam("Reiso_Speed", ref objParam_ReisoSpd, string.Empty);
		}

		// パッシブの表示
		if( objParam_Passive != null )
		{
			// Three normal slots. A named passive shows its name, and a slot at or past
			// nMaxPassive shows a localized dash. Any other empty slot shows the name of
			// passiveSkill[0]. All slots start grey, and UpdateParamColor later recolors slots
			// whose id changed.
			for( int i = 0; i < 3; i++ )
			{
				if( i < objParam_Passive.Length && afterPlayerData.playerData.passive[i] != null && afterPlayerData.playerData.passive[i].id != 0 )
				{
					SetParam( "Param_Passive"+(i+1).ToString(), ref objParam_Passive[i], afterPlayerData.playerData.passive[i].name );
				}
				else if( afterPlayerData.playerData.nMaxPassive <= i )
				{
					// まだ習得できないパッシブ枠はハイフン表記
					SetParam( "Param_Passive"+(i+1).ToString(), ref objParam_Passive[i], "-".Localize() );
				}
				else
				{
					// なぜかパッシブデータがnullなので新人クラスパッシブ
					ConstPassiveSkill classPassive = ConstData.Instance.passiveSkill[0];
					SetParam( "Param_Passive"+(i+1).ToString(), ref objParam_Passive[i], classPassive.name );
				}
				SetColor( "Param_Passive"+(i+1).ToString(), ref objParam_Passive[i], Color.grey );
			}
		}

		// 開眼パッシブの表示
		if( objParam_EnlightenPassive != null )
		{
			for( int i = 0; i < 2; i++ )
			{
				// Enlighten passives sit at passive indexes 3 and 4, e.g. i = 1 reads passive[4].
				// A missing or empty entry shows the localized none text in grey, while a named
				// one gets PlusValue.
				int id2 = i+3;
				if( id2 < afterPlayerData.playerData.passive.Length && afterPlayerData.playerData.passive[id2] != null && afterPlayerData.playerData.passive[id2].id != 0 )
				{
					SetParam( "Param_E_Passive"+(i+1).ToString(), ref objParam_EnlightenPassive[i], afterPlayerData.playerData.passive[id2].name );
					SetColor( "Param_E_Passive"+(i+1).ToString(), ref objParam_EnlightenPassive[i], GameColor.PlusValue );
				}
				else
				{
					SetParam( "Param_E_Passive"+(i+1).ToString(), ref objParam_EnlightenPassive[i], "なし".Localize() );
					SetColor( "Param_E_Passive"+(i+1).ToString(), ref objParam_EnlightenPassive[i], Color.grey );
				}
			}
		}

		// Must run after all texts are set, because it recolors the same objects and overrides the
		// grey and PlusValue colors chosen above.
		UpdateParamColor();

		// オープンアニメーション
		if (!isNoAnime) {
			// With isNoAnime set, openAnimation stays null and Cancel and Decide work at once.
			openAnimation = gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).Open();
		}

		// The search check uses the before-reset character id.
		if( !NetConf.IsYahooCollab || !ConstData.Instance.playerData[playerData.playerData.id].bShowYahooSearch )
		{
			objSearchButton.SetActive( false );
		}
	}


	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	//=================================================
	private void SetParam(string name, ref UnityEngine.GameObject cache, int nValue)
	{
		// The cached overloads pass the field by ref to FindFromNameInChildWithCache. The int
		// overload turns the value into text with ToString.
		gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(nValue.ToString());
	}
	//=================================================
	private void SetParam(string name, ref UnityEngine.GameObject cache, string value)
	{
		gameObject.FindFromNameInChildWithCache(name, ref cache).ChangeText(value);
	}
	//=================================================
	private void SetColor(string name, ref UnityEngine.GameObject cache, Color color)
	{
		gameObject.FindFromNameInChildWithCache(name, ref cache).SetObjectColor(color);
	}
	private void SetParam(string name, int nValue)
	{
		// These overloads search the children by name on every call and keep no cache.
		gameObject.FindFromNameInChild(name).ChangeText(nValue.ToString());
	}
	//=================================================
	private void SetParam(string name, string value)
	{
		gameObject.FindFromNameInChild(name).ChangeText(value);
	}
	//=================================================
	private void SetColor(string name, Color color)
	{
		gameObject.FindFromNameInChild(name).SetObjectColor(color);
	}
	//=================================================
	public IEnumerator OnPushButton( string name )
	{
		if ( name == "Cancel" )
		{
			// Cancel exits at once unless the opening animation reference is still set.
			if(openAnimation != null) yield break;
			Exit();
		}
		else if ( name == "Button_Detail_Job" )
		{
			if( PrefabJobDetail != null && playerData != null )
			{
				// Each detail button builds its window from a prefab, gives it afterPlayerData and
				// this object as receiver, and stores it in objDetail. playerData must be non-null
				// even though the window receives afterPlayerData.
				objDetail = Instantiate( PrefabJobDetail ) as GameObject;
				JobDetail detail = objDetail.GetComponent<JobDetail>();
				detail.playerData = afterPlayerData;
				detail.messageReciever = gameObject;
			}
		}
		else if ( name == "Button_Detail_Passive" )
		{
			if( PrefabPassiveDetail != null && playerData != null )
			{
				objDetail = Instantiate( PrefabPassiveDetail ) as GameObject;
				PassiveDetail detail = objDetail.GetComponent<PassiveDetail>();
				detail.playerData = afterPlayerData;
				detail.messageReciever = gameObject;
				// Both passive detail buttons use the same prefab and level override; only
				// bIsEnlightenPassive differs.
				detail.nDisplayLevelOverride = afterPlayerData.playerData.nLevel;
				detail.bIsEnlightenPassive = false;
			}
		}
		else if ( name == "Button_Detail_EnlightenPassive" )
		{
			if( PrefabPassiveDetail != null && playerData != null )
			{
				objDetail = Instantiate( PrefabPassiveDetail ) as GameObject;
				PassiveDetail detail = objDetail.GetComponent<PassiveDetail>();
				detail.playerData = afterPlayerData;
				detail.messageReciever = gameObject;
				detail.nDisplayLevelOverride = afterPlayerData.playerData.nLevel;
				detail.bIsEnlightenPassive = true;
			}
		}
		else if ( name == "Button_Detail_Skill" )
		{
			if( PrefabSkillDetail != null && playerData != null )
			{
				objDetail = Instantiate( PrefabSkillDetail ) as GameObject;
				SkillDetail detail = objDetail.GetComponent<SkillDetail>();
				detail.playerData = afterPlayerData;
				detail.messageReciever = gameObject;
			}
		}
		else if ( name == objSearchButton.name )
		{
			// Searches with the before-reset character name. Any name not matched above is
			// compared with objSearchButton's name, so that field must be assigned.
			YahooTweetSearch.Search( playerData.playerData.name );
		}
		else if ( name == "Decide" )
		{
			if(openAnimation != null) yield break;
			// Sends SendRequest before Exit. DontRequireReceiver stops a missing handler from
			// raising an error.
			messageReciever.SendMessage( "SendRequest", SendMessageOptions.DontRequireReceiver );
			Exit();
		}

		yield break;
	}

	protected override void OnExit(){
		if( objDetail != null )
		{
			// The open detail window is closed along with this screen, and the reference is
			// cleared afterwards.
			objDetail.Close();
			objDetail = null;
		}

		// 描画を消す
		if(!bRender) {
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent).EnableRendererChildAll(false);
		}
		// Closes the WindowParent child, found through the objWindowParent cache.
		gameObject.CloseDirect(gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent));
	}

	protected override void OnDestroyCalled(){
		base.OnDestroyCalled();
	}

	//-------------------------------------------------------------------
	// 色を更新
	void UpdateParamColor()
	{
		// HP, attack, speed, cost and job are marked MinusValue on any difference. Enlighten,
		// level and added max level are marked only when they drop, e.g. level 40 to 1 but not 1
		// to 40.
		if ( afterPlayerData.GetMaxHP() != playerData.GetMaxHP() )
		{
			SetColor( "Param_Hp",		ref objParam_Hp,	GameColor.MinusValue );
			SetColor( "Param_HpMax",	ref objParam_HpMax,	GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_Hp",		ref objParam_Hp,	GameColor.NormalText );
			SetColor( "Param_HpMax",	ref objParam_HpMax,	GameColor.NormalText );
		}
		if ( afterPlayerData.GetAttack() != playerData.GetAttack() )
		{
			SetColor( "Param_Attack",	ref objParam_Attack,	GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_Attack",	ref objParam_Attack,	GameColor.NormalText );
		}
		if ( afterPlayerData.GetBattleSpeed() != playerData.GetBattleSpeed() )
		{
			SetColor( "Param_Speed",	ref objParam_Speed,		GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_Speed",	ref objParam_Speed,		GameColor.NormalText );
		}

		if ( afterPlayerData.playerData.nCost != playerData.playerData.nCost )
		{
			SetColor( "Param_Cost",		ref objParam_Cost,		GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_Cost",		ref objParam_Cost,		GameColor.NormalText );
		}

		if ( afterPlayerData.playerData.nEnlighten < playerData.playerData.nEnlighten )
		{
			SetColor( "Enlighten_Bonus",	ref objEnlighten_Bonus,		GameColor.MinusValue );
		}
		else
		{
			SetColor( "Enlighten_Bonus",	ref objEnlighten_Bonus,		GameColor.NormalText );
		}
		if ( afterPlayerData.GetLevel() < playerData.GetLevel() )
		{
			SetColor( "Param_Lv",		ref objParam_Lv,			GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_Lv",		ref objParam_Lv,			GameColor.NormalText );
		}
		if ( afterPlayerData.playerData.nAddMaxLevel < playerData.playerData.nAddMaxLevel )
		{
			SetColor( "Param_LvMax",	ref objParam_LvMax,			GameColor.MinusValue );
		}
		else
		{
			SetColor( "Param_LvMax",	ref objParam_LvMax,			GameColor.NormalText );
		}

		if ( afterPlayerData.playerData.nJob != playerData.playerData.nJob || afterPlayerData.playerData.nJobRank != playerData.playerData.nJobRank )
		{
			SetColor( "Name_Job",		ref objName_Job,			GameColor.MinusValue );
		}
		else
		{
			SetColor( "Name_Job",		ref objName_Job,			GameColor.NormalText );
		}

		// 通常パッシブ色変更
		for( int i = 0; i < 3; i++ )
		{
			// Assumes the first three passive entries are non-null in both states.
			if( afterPlayerData.playerData.passive[i].id != playerData.playerData.passive[i].id )
			{
				SetColor( "Param_Passive"+(i+1).ToString(), ref objParam_Passive[i], GameColor.MinusValue );
			}
		}
		// 開眼パッシブ色変更
		for( int i = 0; i < 2; i++ )
		{
			int id2 = i+3;
			// The length check looks only at afterPlayerData, so playerData's passive array must
			// be at least as long.
			if( id2 < afterPlayerData.playerData.passive.Length && afterPlayerData.playerData.passive[id2].id != playerData.playerData.passive[id2].id )
			{
				SetColor( "Param_E_Passive"+(i+1).ToString(), ref objParam_EnlightenPassive[i], GameColor.MinusValue );
			}
		}
		// スキル色変更
		if( playerData.playerData.isBasicSkill )
		{
			// The skill color follows isBasicSkill on playerData, the before-reset state, not on
			// afterPlayerData.
			SetColor( "Param_Skill", ref objParam_Skill, Color.white );
		}
		else
		{
			SetColor( "Param_Skill", ref objParam_Skill, GameColor.PlusValue );
		}
	}


}
