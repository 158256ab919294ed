/*
 * Fills one list cell for a war god and picks among three layouts. When isConst is set, the cell
 * shows a placeholder built from the constant data only. Otherwise the cell looks up the owned
 * record by id, and a missing record gives an empty frame. An owned record shows a level tag and a
 * frame chosen by level. With no item data, the cell shows an empty frame with emptyString text.
 * SetDemoteLevel, called after the data is set, overwrites the level text to preview a reduced
 * level.
 */
using UnityEngine;

public class WarGodFrame : SelectDlgItemBase<ConstWarGodData>
{
	public GameObject objFrame;
	public GameObject objFrameSilver;
	public GameObject objFrameGold;
	public GameObject objFrameNone;
	
	public FaceIcon scriptFace;

	public GameObject objFace; 		// 武将の画像
	public GameObject objTypeIcon;	// 属性アイコン
	public GameObject objTypeUnder;	// 属性のフレーム
	public GameObject objText;		// 名前
	public GameObject objLevel;		// レベル
	public GameObject objEquipped;  // 装備中
	public GameObject objNew;       // 新規入手表示

	public bool isConst;			// 仮表示か？

	/// <summary>
	/// This field is stored only when SetDemoteLevel gets a positive level.
	/// </summary>
	private int demoteLevel;		// 技略降格時のレベル表示用
	
	///--------------------------------------------------------------
	// Use this for initialization
	private void Awake()
	{
		this.AwakeBase();
	}
	
	// Use this for initialization
	private void Start()
	{

	}
	
	// Update is called once per frame
	private void Update()
	{
		
	}
	
	///--------------------------------------------------------------
	protected override void OnChangeItemData()
	{
		if (this.itemData != null) {

			// A null result means the war god is not owned, and the else branch below then shows
			// the empty frame.
			WarGodData warGodData = GameData.Instance.warGodData.Get(this.itemData.id);

			if (isConst) {
				objLevel.ChangeText(string.Empty);
				objLevel.SetObjectColor(GameColor.NormalText);
				scriptFace.faceID = this.itemData.nImageID;
				objFace.SetActive(true);
				objFrame.SetActive(true);
				objTypeUnder.SetActive(true);
				objTypeIcon.SetActive(true);
				SpriteRenderer spriteRenderer = objTypeIcon.GetComponent<SpriteRenderer>();
				if (spriteRenderer != null) {
					spriteRenderer.color = this.itemData.iconColor;
				}
			}
			else {
				// 現在のUI上の仮実装。ランクにより色が異なる想定
				if (warGodData != null) {
					// レベル表示、-のみの表示はやめる
					objLevel.ChangeText(warGodData.nLevel > 0 ? "+" + warGodData.nLevel : string.Empty);
					// Once the level reaches nMaxLevel, the text is drawn in the MinusValue color.
					objLevel.SetObjectColor(warGodData.nLevel >= this.itemData.nMaxLevel ? GameColor.MinusValue : GameColor.NormalText);
					scriptFace.faceID = this.itemData.nImageID;
					objFace.SetActive(true);
					// For example, level 12 gets the silver frame, level 20 or more the gold
					// frame, and any level below 10 the plain frame.
					if (warGodData.nLevel >= 20)
						objFrameGold.SetActive(true);
					else if (warGodData.nLevel >= 10)
						objFrameSilver.SetActive(true);
					else
						objFrame.SetActive(true);
					objTypeUnder.SetActive(true);
					objTypeIcon.SetActive(true);
					SpriteRenderer spriteRenderer = objTypeIcon.GetComponent<SpriteRenderer>();
					if (spriteRenderer != null) {
						spriteRenderer.color = this.itemData.iconColor;
					}
				}
				else {
					objFrameNone.SetActive(true);
					objLevel.ChangeText(string.Empty);
					scriptFace.faceID = 0;
					objFace.SetActive(false);
					objTypeIcon.SetActive(false);
					objTypeUnder.SetActive(false);
				}
			}
		}
		else
		{
			// Without item data, the text cell is filled only when objNormalText is assigned.
			if( objNormalText != null)
			{
				objFrameNone.SetActive(true);
				objNormalText.SetActive(true);
				objNormalText.ChangeText(emptyString);
			}
		}
	}
	
	///--------------------------------------------------------------
	/// 重複した技略を降格させる時に表示する降格数値をセット
	public void SetDemoteLevel(int level)
	{
		if(level > 0) {
			this.demoteLevel = level;
			WarGodData warGodData = GameData.Instance.warGodData.Get(this.itemData.id);
			if(warGodData != null) {
				// For example, level 8 with a demotion of 3 shows "+5". The empty check uses the
				// stored level, while the color test uses the reduced one.
				int currentLevel = warGodData.nLevel - this.demoteLevel;
				objLevel.ChangeText(warGodData.nLevel<=0 ? string.Empty : "+" + currentLevel);
				objLevel.SetObjectColor(currentLevel >= this.itemData.nMaxLevel ? GameColor.MinusValue : GameColor.NormalText);
			}
		}
	}
}
