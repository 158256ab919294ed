/*
 * Fills one expedition banner with its dungeon name and a map still, applying the still in Update
 * once DungeonStillReader finishes loading it. It also shows the discovery rate and a slash-joined
 * bonus line built from the category modifier, an aptitude line of instruction names, the block,
 * and the reserved rule as an image or as text. When the bonus line is visible, the banner's
 * KTUIBoundObject height grows by however much that text is taller than one line. The default
 * bounds and line height are captured on the first data change.
 */
using UnityEngine;

public class HomeExpeditionSelectItem : SelectDlgItemBase<ExpeditionDataOne>
{
	public SpriteRenderer		mapRenderer = null;
	public GameObject		objTextName = null;
	public GameObject		objTextBonus1 = null;
	public GameObject		objTextBonus2 = null;
	public GameObject		objTextBonus2Group = null;
	public GameObject		objTextDiscoverRate = null;
	public GameObject		objTextBlock = null;
	public GameObject		objTextRule = null;
	public GameObject[]		objRuleImages = null;

	//セットされている戦場スティルID
	private int				nMapStillID = 0;
	
	const string			SPECIAL_DUNGEON_TEXT = "初期調査進捗+{0}%";
	const string			WARGOD_TEXT = "神珠獲得率{0:0.0}倍";
	const string			GREAT_SUCCESS_TEXT = "大成功率+{0}%";
	const string			FIX_RULE_TEXT = "{0}固定";
	const string			DROP_RATE_TEXT = "ドロップ率{0:0.0}倍";
	const string			BONUS_INSTRUCTION_TEXT = "適性武将追加";
	const string			BONUS_CHARACTER = "特定武将";

	/// <summary>
	/// Defaults used to size the banner; GetBounds overwrites them with the real bound and font
	/// values on the first OnChangeItemData.
	/// </summary>
	private float			fDefaultBoundHeight	= 2.5f;
	private float			fDefaultBoundY		= 0.0f;
	private float			fDefaultLineHeight	= 0.0f;
	private bool			bFirstRun			= true;

	void Update()
	{
		if( nMapStillID != 0 )
		{
			// Polled every frame; the sprite is reassigned only after the load finishes and only
			// when it differs from the current one.
			DungeonStillReader.ResourceReadAsync r = DungeonStillReader.Instance.Get( nMapStillID, true );
			if( r.isFinish && r.resource != mapRenderer.sprite ) {
				mapRenderer.sprite	= r.resource;
			}
		}
	}

	/// <summary>
	/// 項目データの変更通知
	/// </summary>
	protected override void OnChangeItemData()
	{
		// Captures the unmodified bounds before any row is resized, so every later resize measures
		// from the same base.
		if ( bFirstRun )
		{
			GetBounds ();
			bFirstRun = false;
		}

		ConstExpeditionDungeon	dungeon = ConstData.Instance.expeditionDungeon[itemData.nDungeonID];
		// Returns before any text is changed, so a row with an unknown dungeon keeps its previous
		// contents.
		if ( dungeon == null )
			return;


		ConstDungeonCategory	category = ConstData.Instance.dungeonCategory[dungeon.nDungeonID];
		
		// Clears the old still first so that a recycled row never shows the previous map while the
		// new one loads.
		nMapStillID = 0;
		mapRenderer.sprite = null;
		if ( category != null ) {
			nMapStillID = category.nMapStillID;
			// This call starts the asynchronous load, and Update picks up the result.
			DungeonStillReader.Instance.Get( nMapStillID, true );
		}
		
		objTextName.ChangeText( dungeon.name );

		//成功によってダンジョン・ドロップ率が変化する場合。
		ExpeditionModifierOne modifier = GameWorkData.Instance.expedition.GetModifierByCategory( itemData.nCategory );
		
		int		newDiscoveryRate = 0;
		if ( modifier != null )
			newDiscoveryRate = modifier.nSpecialDungeonRate;

		// The shown rate is capped at 100, so a base of 80 plus a bonus of 30 displays 100%. The
		// highlight color is used when the uncapped sum reaches 100 or when any bonus applies.
		objTextDiscoverRate.ChangeText ( string.Format ("{0}%", Mathf.Min(100,itemData.nDiscoveryRate + newDiscoveryRate)));
		if( itemData.nDiscoveryRate + newDiscoveryRate >= 100 || newDiscoveryRate > 0 )
			objTextDiscoverRate.SetObjectColor( GameColor.PlusValue);
		else
			objTextDiscoverRate.SetObjectColor( GameColor.YellowNum);
		
		string		valueBonus2	= string.Empty;

		float		value = 0f;

		bool		bVisibleBonus2 = false;
		string 		szBonusInstruction = string.Empty;

		if ( modifier != null )
		{
			// Each bonus present appends a fragment prefixed with separate, which becomes "/"
			// after the first. Special dungeon 10 and great success 5 thus give
			// SPECIAL_DUNGEON_TEXT, then "/", then GREAT_SUCCESS_TEXT.
			string separate = string.Empty;
			if ( modifier.nSpecialDungeonRate > 0 )
			{
				valueBonus2 += string.Format ( separate + SPECIAL_DUNGEON_TEXT.Localize(), modifier.nSpecialDungeonRate).Localize ();
				separate = "/";
				bVisibleBonus2 = true;
			}

			if (modifier.nWargodRate > 0) {

				// The rate is stored in hundredths: 150 gives 1.5, while 200 gives 2.0, whose ".0"
				// is stripped from this fragment only.
				value = (float)modifier.nWargodRate / 100;
				valueBonus2 += string.Format(separate + WARGOD_TEXT.Localize (), value).Replace(".0", string.Empty).Localize ();
				separate = "/";
				bVisibleBonus2 = true;
			}

			if ( modifier.nGreatSuccessRate > 0 )
			{
				valueBonus2 += string.Format ( separate + GREAT_SUCCESS_TEXT.Localize(), modifier.nGreatSuccessRate).Localize ();
				separate = "/";
				bVisibleBonus2 = true;
			}

			if (modifier.nDropRate > 0) {

				value = (float)modifier.nDropRate / 100;
				valueBonus2 += string.Format( separate + DROP_RATE_TEXT.Localize (), value).Replace(".0", string.Empty).Localize ();
				separate = "/";
				bVisibleBonus2 = true;
			}
			if ( modifier.nFixRule > 0 )
			{
				ConstExpeditionSpecialDungeonRule	rule = ConstData.Instance.expeditionSpecialDungeonRule[modifier.nFixRule];
				if ( rule != null )
				{
					valueBonus2 += string.Format( separate + FIX_RULE_TEXT.Localize(), rule.name).Localize ();
					separate = "/";
					bVisibleBonus2 = true;

				}
				
			}
			// The modifier's bonus instruction is used only when the expedition has no event
			// instruction, and only its first entry is used. Its name is kept for the aptitude
			// line further down.
			if( itemData.nEventPowerInstruction == 0 && modifier.aBonusInstructions.Length > 0 )
			{

				int	nInstructionID = modifier.aBonusInstructions[0];
				
				ConstExpeditionInstruction	instruction = ConstData.Instance.expeditionInstruction[nInstructionID];
				
				if ( instruction != null )
					szBonusInstruction = instruction.name;
				valueBonus2 += string.Format ( separate + BONUS_INSTRUCTION_TEXT.Localize()).Localize ();
				separate = "/";
				bVisibleBonus2 = true;
			}
		}
		
		// A row with no bonus hides the group and restores the default banner size.
		if ( bVisibleBonus2 )
		{
			objTextBonus2.ChangeText( valueBonus2 );
			objTextBonus2Group.SetActive( true );
			// Must run after the text is changed, since it measures the rendered height of the new
			// text.
			UpdateBannerBounds();
		}
		else
		{
			objTextBonus2.ChangeText( string.Empty );
			objTextBonus2Group.SetActive( false );
			KTUIBoundObject defaultBounds = this.gameObject.GetComponent<KTUIBoundObject> ();
			if (defaultBounds) {
				defaultBounds.bound.height = fDefaultBoundHeight;
				defaultBounds.bound.y = fDefaultBoundY;
			}
		}
		//適性ボーナス
		string		szBonus = string.Empty;
		// The aptitude line appends instruction 2 after instruction 1 with " / ". It then adds
		// exactly one of the event instruction, the modifier's bonus instruction, or
		// BONUS_CHARACTER when the dungeon has bonus characters, checked in that order.
		if ( itemData.nInstructionID1 > 0 )
		{
			ConstExpeditionInstruction	instruction = ConstData.Instance.expeditionInstruction[itemData.nInstructionID1];
			if ( instruction != null )
				szBonus = instruction.name;
		}
		
		if ( itemData.nInstructionID2 > 0 )
		{
			ConstExpeditionInstruction	instruction = ConstData.Instance.expeditionInstruction[itemData.nInstructionID2];
			if ( instruction != null )
				szBonus = szBonus + " / " + instruction.name;
		}
		
		if( itemData.nEventPowerInstruction > 0 )
		{
			ConstExpeditionInstruction	instruction = ConstData.Instance.expeditionInstruction[itemData.nEventPowerInstruction];
			if ( instruction != null )
				szBonus = szBonus + " / " + instruction.name;
		}
		else if (szBonusInstruction.Length > 0)
		{
			szBonus = szBonus + " / " + szBonusInstruction;
		}
		else if (GameWorkData.Instance.expedition.GetBonusCharacterForDungeon(dungeon.nDungeonID).Count> 0)
		{
			szBonus += " / " + BONUS_CHARACTER;
		}

		objTextBonus1.ChangeText ( szBonus );
		
		objTextBlock.ChangeText( "ブロック".Localize() + itemData.szBlock );
		string		szRule = string.Empty;
		// All rule images are hidden first so that only the current row's rule can show.
		if ( objRuleImages != null )
		{
			foreach ( GameObject objRuleImage in objRuleImages )
			{
				if ( objRuleImage != null )
					objRuleImage.SetActive( false );
			}
		}
		
		if ( itemData.nReservedSpecialDungeonRule > 0 )
		{
			bool	isLoadRule = false;

			// Rule N uses image slot N-1, which is shown only when it has a sprite. Otherwise the
			// rule's name is written as text instead, so image and text never both appear.
			if ( objRuleImages [itemData.nReservedSpecialDungeonRule - 1] != null )
			{
				SpriteRenderer	ruleImage = objRuleImages [itemData.nReservedSpecialDungeonRule - 1].GetComponent<SpriteRenderer> ();
				if ( (ruleImage != null) && (ruleImage.sprite != null) )
				{
					isLoadRule = true;

				}
			}

			if( isLoadRule )
			{
				objRuleImages [itemData.nReservedSpecialDungeonRule-1].SetActive (true);

			}
			else
			{
				ConstExpeditionSpecialDungeonRule	rule = ConstData.Instance.expeditionSpecialDungeonRule[itemData.nReservedSpecialDungeonRule];
				if ( rule != null )
					szRule = rule.name;
			}
		}
		
		objTextRule.ChangeText( szRule );

	}

	private void GetBounds()
	{
		// Without a KTUIBoundObject, the field defaults of height 2.5 and y 0 stay in place.
		KTUIBoundObject bounds = this.gameObject.GetComponent<KTUIBoundObject> ();
		if (bounds) {
			fDefaultBoundY = bounds.bound.y;
			fDefaultBoundHeight = bounds.bound.height;
		}

		if (objTextBonus2) {
			KTUIDrawFont fontUI = objTextBonus2.GetComponent<KTUIDrawFont>();
			// One line's height of the bonus text, which UpdateBannerBounds treats as zero extra
			// height.
			fDefaultLineHeight = fontUI.m_fStringHeight;
		}
	}

	private void UpdateBannerBounds()
	{

		if (objTextBonus2) {
			KTUIDrawFont fontUI = objTextBonus2.GetComponent<KTUIDrawFont>();
			if (fontUI) {
				// Rebuilds the mesh first so that m_fStringHeight reflects the text just set.
				fontUI.UpdateMesh (false, false);

				// The bound grows by the extra text height and its y shifts by half of that. With
				// a default height of 2.5, a line of 0.4 and text of 1.2, dy is 0.8, giving height
				// 3.3 and y lowered by 0.4.
				float		dy = fontUI.m_fStringHeight - fDefaultLineHeight;

				KTUIBoundObject bounds = this.gameObject.GetComponent<KTUIBoundObject> ();
				if (bounds) {
					bounds.bound.height = fDefaultBoundHeight + dy;
					bounds.bound.y = fDefaultBoundY - ( dy * 0.5f );
				}
			}
		}

	}

}
