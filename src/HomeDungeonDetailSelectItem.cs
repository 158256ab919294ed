/// <summary>
/// Shows one dungeon row in a list: its name, energy or stone cost, new or first-time badges, clear
/// rank and race icons. OnChangeItemData fills every part when itemData changes. Update re-applies
/// the cost colour every frame so it follows energy changes. ItemData works out the
/// campaign-adjusted cost when it is built, and the row compares that cost against the base cost.
/// </summary>
public class HomeDungeonDetailSelectItem : SelectDlgItemBase<HomeDungeonDetailSelectItem.ItemData> {
	public UnityEngine.GameObject objText;			//文字
	public UnityEngine.GameObject objNeedPower;		//必要体力
	public UnityEngine.SpriteRenderer spriteIcon;   //アイコ
	public UnityEngine.GameObject objNew;           //初回表示
	public UnityEngine.GameObject objFirstOnly;     //初回表示（未クリア時のみ表示）
	public UnityEngine.Sprite spritePower;          //アイコ（パワー）
	public UnityEngine.Sprite spriteStone;          //アイコ（精霊石）
	public UnityEngine.Sprite[] spriteRank;         //ランクスプライト
	public UnityEngine.SpriteRenderer srRank;        //ランクスプライト
	public UnityEngine.SpriteRenderer[] spriteRaceIcon;     //属性

	/// <summary>
	/// The base energy cost before any campaign change, kept so the row can tell whether the
	/// current cost is discounted.
	/// </summary>
	private int nOriginalPower;

	//文字をセットする
	public void SetText(string text) {
		objText.ChangeText(text);
	}
	protected override void OnChangeItemData() {
		// A null item clears the texts and badges, but leaves the icon, rank and race sprites as
		// they were.
		if( (itemData == null) ) {
			objText.ChangeText(string.Empty);
            objNeedPower.ChangeText( string.Empty);
			objNew.SetActive(false);
            objFirstOnly.SetActive(false);
		}
		else {
			ConstDungeonDetail dungeonDetail = itemData.dungeonDetail;

			objText.ChangeText(dungeonDetail.name);
			nOriginalPower = dungeonDetail.nNeedEnergy;

			// Daily dungeons show a fixed 3 stones once a daily clear exists, or else a free label
			// with no icon. They get no cost colouring.
			if (itemData.isDaily) {
				//1日1回無料対象
				if (GameData.Instance.selfData.nDailyDungeonClear > 0) {
					//クリア後は精霊石が必要
					objNeedPower.ChangeText(3.ToString());
					spriteIcon.sprite = spriteStone;
				}
				else {
					//1日１回無料
					objNeedPower.ChangeText(StringExtension.Localize("1日1回無料"));

					spriteIcon.sprite = null;
				}
			}
			else {
				//必要体力
				objNeedPower.ChangeText( itemData.nEnergyNeed.ToString());
				spriteIcon.sprite = spritePower;
            
				// Red wins when the cost is above current energy or the energy cap; e.g. cost 30
				// with energy 20 is red even if discounted. Otherwise green marks a cost below
				// base, or a cost equal to a nonzero first-time cost.
				if (itemData.nEnergyNeed > GameData.Instance.selfData.nEnergy || itemData.nEnergyNeed > GameData.Instance.selfData.nEnergyLimit) {
					//現在の体力以上なので赤字
					objNeedPower.SetObjectColor(UnityEngine.Color.red);
				}
				else if (itemData.nEnergyNeed < nOriginalPower || (dungeonDetail.nFirstNeedEnergy > 0 && itemData.nEnergyNeed == dungeonDetail.nFirstNeedEnergy)) {
					//割引中なので緑字
					objNeedPower.SetObjectColor(GameColor.PlusValue);
				}
				else {
					objNeedPower.SetObjectColor(UnityEngine.Color.white);
				}
			}

			//NEW/NEW(再挑戦可)表示
			bool bAlreadyClear = GameData.Instance.dungeonClearFlags.IsDungeonClear(dungeonDetail.id);
			// A zero first-time cost uses the NEW badge, otherwise the first-only badge. Each path
			// sets only its own badge.
			if (dungeonDetail.nFirstNeedEnergy == 0) {
				objNew.SetActive(!bAlreadyClear);
			}
			else {
				objFirstOnly.SetActive(!bAlreadyClear);
			}

			//ランク表示
			if( bAlreadyClear ) {
				// The rank sprite is set only for cleared dungeons.
				BattleRank rank = GameData.Instance.dungeonClearFlags.GetDungeonClearRank(dungeonDetail.id);

				SetRank( rank);
			}

			//属性
			for (int i = 0; i < spriteRaceIcon.Length; ++i)
			{
				// Icon slots past the end of nRaceList count as race 0.
				int nRace = 0;
				if( i < dungeonDetail.nRaceList.Length ) {
					nRace = dungeonDetail.nRaceList[i];
				}

				// Only positive race values get an icon; other slots are hidden.
				if (nRace > 0) {
					spriteRaceIcon[i].sprite = SpriteCorrecter.GetEnemyRaceIcon( nRace);
					spriteRaceIcon[i].gameObject.SetActive(true);
				}
				else {
					spriteRaceIcon[i].sprite = null;
					spriteRaceIcon[i].gameObject.SetActive(false);
				}
			}
		}
	}
	private void Update() {
		// Repeats the colour rules from OnChangeItemData every frame for non-daily rows.
		if (this.itemData != null && !this.itemData.isDaily) {
			ConstDungeonDetail dungeonDetail = this.itemData.dungeonDetail;
			if (this.itemData.nEnergyNeed > GameData.Instance.selfData.nEnergy || this.itemData.nEnergyNeed > GameData.Instance.selfData.nEnergyLimit) {
				//現在の体力以上なので赤字
				objNeedPower.SetObjectColor(UnityEngine.Color.red);
			}
			else if (this.itemData.nEnergyNeed < this.nOriginalPower || (dungeonDetail.nFirstNeedEnergy > 0 && this.itemData.nEnergyNeed == dungeonDetail.nFirstNeedEnergy)) {
				//割引中なので緑字
				objNeedPower.SetObjectColor(GameColor.PlusValue);
			}
			else {
				objNeedPower.SetObjectColor(UnityEngine.Color.white);
			}
		}
	}
	//ランク表示
	public void SetRank (BattleRank rank){
		// The rank value indexes spriteRank directly, so the array needs an entry for each rank
		// value it may receive.
		srRank.sprite = spriteRank [(int)rank]; 
	}

    public class ItemData
    {
        public ConstDungeonDetail dungeonDetail;
        public int nEnergyNeed;
        public bool isDaily;
        public ItemData(ConstDungeonDetail detail, bool daily = false)
        {
            dungeonDetail = detail;
            isDaily = daily;
            // The cost comes from the base energy and the dungeon id via the campaign lookup.
            this.nEnergyNeed = LimitEventData.GetNeedEnergy_LimitCampaign(detail.nNeedEnergy, detail.id);
        }
    }

}
