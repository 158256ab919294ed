/*
 * Shows the player's battle evaluation results as a sortable list dialog. Each list item reads its
 * row from GameWorkData's battleEvaluation arrays by the row's id. The dialog starts in Mode.None,
 * which lists nothing, so SetMode_View must be called before items appear. In View mode every
 * ConstBattleEvaluationData row is offered, isAdd drops rows with no positive result value, and
 * rows are ordered by sortOrder. Sort settings live in one static object shared by all instances.
 */
using UnityEngine;

//--------------------------------------------------------------
public class BattleReport_EvaluationListItem : SelectDlgItemBase<ConstBattleEvaluationData>
{
	public GameObject objectItemKind;            // type
	public GameObject objectItemPoint;           // type ポイント
	public GameObject objectItemEvaluation;      // type 評価

	///--------------------------------------------------------------
	private void Update()
	{
	}

	///--------------------------------------------------------------
	protected override void OnChangeItemData()
	{
		// Only anValue's length is checked here, but the later lookups into anMessageParam1,
		// anMessageParam2 and anEvaluation use the same id.
		if( itemData == null || this.itemData.id >= GameWorkData.Instance.battleEvaluation.anValue.Length ) {
			objectItemKind.GetComponent<Renderer>().enabled = false;
			objectItemPoint.GetComponent<Renderer>().enabled = false;
			objectItemEvaluation.SetActive( false );
			return;
		}

		// Kind
		objectItemKind.ChangeText( string.Format( itemData.name, GameWorkData.Instance.battleEvaluation.anMessageParam1[itemData.id], GameWorkData.Instance.battleEvaluation.anMessageParam2[itemData.id] ) );
		objectItemKind.GetComponent<Renderer>().enabled = true;
		// Point
		objectItemPoint.ChangeText( GameWorkData.Instance.battleEvaluation.anValue[itemData.id].ToString() );
		objectItemPoint.GetComponent<Renderer>().enabled = true;
		// Evaluation
		if( 0 < GameWorkData.Instance.battleEvaluation.anEvaluation[itemData.id] ) {
			// Index 0 is an empty placeholder, so grades 1 to 7 map to E through SS; for example,
			// grade 4 gives "C" and the text "（C）".
			string[] arrLabel = { "", "E", "D", "C", "B", "A", "S", "SS", };
			objectItemEvaluation.ChangeText( string.Format( "（{0}）", arrLabel[GameWorkData.Instance.battleEvaluation.anEvaluation[itemData.id]] ) );
			objectItemEvaluation.SetActive( true );
		} else {
			objectItemEvaluation.SetActive( false );
		}
	}
}

//--------------------------------------------------------------
public class BattleReport_EvaluationListMain : SelectDlgBase<BattleReport_EvaluationListItem, ConstBattleEvaluationData>
{
	///--------------------------------------------------------------
	/// @defgroup Get/Set
	/// @{
	
	public BattleReport_EvaluationListMain()
	{
		// While in None, GetItemNum returns 0 and no rows are built.
		this.mode = Mode.None;

		// Setting
		methodSelected = "OnSelectItem";
		methodCanceled = "OnCancelSelectItem";
	}

	// Mode
	public Mode mode{ get; private set; }
		
	/// @}
	
	///--------------------------------------------------------------
	/// @defgroup Set
	/// @{
	#region ------ Set

	// Setting
	private static SelectDlgSettings __Settings = null;
	public override SelectDlgSettings GetSettings()
	{
		if( __Settings == null ) {	
			ResetSettings();
		}
		return __Settings;
	}
	/// <summary>
	/// Creates the settings when needed and resets only the sort type; the narrow type and the
	/// reverse flag keep any earlier values.
	/// </summary>
	public static void ResetSettings()
	{
		if( __Settings == null ) {	
			__Settings = new SelectDlgSettings();
		}
		
		__Settings.nSortType   = (int)SortType.Default;
	}
	/// <summary>
	/// Writes straight to __Settings, so ResetSettings or GetSettings must have run first, as
	/// SetMode_View ensures.
	/// </summary>
	private void SetSettingsInside( int sortType, int narrowType, bool bReverseSort )
	{
		__Settings.nSortType    = sortType;
		__Settings.nNarrowType  = narrowType;
		__Settings.isReverseSort = bReverseSort;

		SetSortButtonText();
	}
	public enum Mode
	{
		None = 0,
		View,
	}
	protected enum SortType {
		None = 0,
		Default,
	};
	#endregion
	/// @}
	
	///--------------------------------------------------------------

	protected override  void  OnAwake()
	{
		base.OnAwake();
	}

	protected override  void  OnStart()
	{
		base.OnStart();
		//== 表示文言を設定する。 =====
		{
			// The total score goes to the label, and nResult is cast to BattleRank to pick the
			// marker sprite.
			int iValue = GameWorkData.Instance.battleEvaluation.nScore;
			gameObject.ChangeText( "Evaluation_Param", iValue.ToString() );
			GameObject objCollider = gameObject.FindFromNameInChild( "Evaluation_Marker", int.MaxValue );
			SpriteRenderer spr = objCollider.GetComponent<Renderer>() as SpriteRenderer;
			spr.sprite = SpriteCorrecter.GetBattleWeaponIcon( (BattleRank)GameWorkData.Instance.battleEvaluation.nResult );
		}
	}

	/// <summary>
	/// 各modeセット処理
	/// </summary>
	public void SetMode_View()
	{
		// The mode is set before the settings are reset and applied, with -1 as the narrow type.
		this.mode = Mode.View;
		ResetSettings();
		SetSettingsInside( (int)SortType.Default, -1, false );
	}

	protected override int GetItemNum()
	{
		switch( mode ) {
		case Mode.View:
			return ConstData.Instance.battleEvaluationData.Length;
		default:
			break;
		}
		return 0;
	}
	
	protected override ConstBattleEvaluationData GetItemData( int nID )
	{
		switch( mode ) {
		case Mode.View:
			return ConstData.Instance.battleEvaluationData[nID];
		default:
			break;
		}
		
		return null;
	}

	protected override bool isAdd( ConstBattleEvaluationData battleEvaluationData )
	{
		switch( mode ) {
		case Mode.View:
			// 指定項目の結果データがなければ非表示
			if( GameWorkData.Instance.battleEvaluation.anValue.Length <= battleEvaluationData.id || GameWorkData.Instance.battleEvaluation.anValue[battleEvaluationData.id] <= 0 ) {
				return false;
			}
			return true;
		default:
			break;
		}

		return true;
	}
	protected override bool isEnabled(  ConstBattleEvaluationData battleEvaluationData ,out string text)
	{
		text = null;
		switch( mode ) {
		case Mode.View:
			return true;
		default:
			break;
		}
		
		return true;
	}

	protected override void OnAddItem()
	{
		switch( mode ) {
		case Mode.View:
		{
		}
			break;
		default:
			break;
		}

		base.OnAddItem();
	}

	/// <summary>
	/// ソート処理
	/// </summary>
	/// <returns>ソート結果“Comp - Data”</returns>
	/// <param name="battleEvaluationData">Battle evaluation data.</param>
	/// <param name="battleEvaluationDataComp">Battle evaluation data comp.</param>
	protected override int  GetItemSortResult( ConstBattleEvaluationData battleEvaluationData, ConstBattleEvaluationData battleEvaluationDataComp )
	{
		int iResult = 0;
		switch( (SortType)GetSettings().nSortType ) {
		case SortType.Default:
		{
			// デフォルト：表示順。
			iResult = battleEvaluationDataComp.sortOrder - battleEvaluationData.sortOrder;
		}
			break;
		}

		return iResult;
	}
}
