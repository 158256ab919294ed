/*
 * Describes one dungeon category from constant data and answers whether it can be shown, played or
 * counts as cleared in a given world. RW loads the plain fields from CSV or binary. After all rows
 * are loaded, SetupCsv derives the sub-dungeon, connection and dark-group index arrays by scanning
 * ConstData's sub-dungeon, connection and category tables, so those tables must already be filled.
 * The query methods walk those arrays, resolve Auto through ConvAuto to the client's current
 * world, and read per-world clear flags and ranks from GameData. SwitchExtra categories
 * short-circuit most queries with fixed answers.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 戦闘ダンジョン情報のカテゴリ情報
/// <para>対応したｃｓｖデータファイル：dungeon_category.csv</para>
/// </summary>
public class ConstDungeonCategory : ConstBaseData {

    /// <summary>設置可能な最大開始条件数</summary>
    public const int MAX_CONDITION = 8;

    // 一番でかいダンジョンのサブダンジョンが32以下なのを確認したので32に固定
    private const int MAX_DETAIL = 32;

    /// <summary>ダンジョンの種類（カスタム用に設置してください）</summary>
    public string name;
    /// <summary>大きな地図上の表示座標</summary>
    public int nPosX;
    /// <summary>大きな地図上の表示座標</summary>
    public int nPosY;
    /// <summary>大きな地図上での表示スケール（１＝１００％）</summary>
    private int nDispScale;
    /// <summary>同上地図上に表示するマップスチルのＩＤ</summary>
    public int nMapStillID;
    /// <summary>同士組み合わせなく、考慮しない関連付け判定不要フラグ</summary>
    public bool isAlone;
    /// <summary>最低クリアしているダンジョンＩＤ</summary>
    public int nNeedClear;
    /// <summary>出現条件</summary>
    public ConstStructArray<DungeonCondition> condition;
    /// <summary>サブダンジョン</summary>
    private int[] subList;
    /// <summary>連結ダンジョン</summary>
    private int[] connection = null;

    /// <summary>開始できるクライアントバージョン</summary>
    public int nClientVersion;

    /// <summary>
    /// Large map this category's pin belongs to; compared in IsDispOnMap.
    /// </summary>
    public int nLargeMapIndex;

    /// <summary>
    /// 0:ふつう
    /// 1:入力切り替えダンジョン(通常・闇)
    /// 2:強制イベントダンジョン
    /// 3:遭遇戦
    /// </summary>
    public int nPointType;
    /// <summary>
    /// Typed view of nPointType; stored values 0 to 3 map in order to Normal, SwitchExtra,
    /// ForceEvent and Event.
    /// </summary>
    public PointType ePointType {
        get { return (PointType)nPointType; }
        set { nPointType = (int)value; }
    }
    public bool isForceEvent {
        get {
            return ePointType == PointType.ForceEvent;
        }
    }

    /// <summary>ポイントの種類</summary>
    public enum PointType {
        Normal,
        SwitchExtra,
        ForceEvent,
        Event,
    }

    /// <summary>
    /// 闇が存在するか
    /// </summary>
    public bool isExistHell;

    /// <summary>闇のみのグルーピング（１から始まるものだけ取得するようにしてください）</summary>
    public int nHellGroup;
    /// <summary>同じグループの闇カテゴリを入れていく</summary>
    public int[] hellGroupList;


    /// <summary>開始日時</summary>
    public DateTime dateStart;
    /// <summary>終了日時</summary>
    public DateTime dateEnd;

    public int nForceEventPlayerNum;
    public int nForceEventAllSRewardID;

    public ConstDungeonCategory() {
        condition = new ConstStructArray<DungeonCondition>();
        subList = null;
        connection = null;
    }

    /// <summary>
    /// nDispScale is a percentage, so a stored 150 gives 1.5f.
    /// </summary>
    public float fDispScale {
        get { return this.nDispScale * 0.01f; }
    }

    /// <summary>
    /// Field order here is the record layout for both reading and writing and must match the data
    /// files.
    /// </summary>
    protected override bool RW(DataRW data) {
        this.id = (int)data.RW_MS((uint)id);
        this.name = data.RW(name);
        this.nPosX = data.RW_MSU(nPosX);
        this.nPosY = data.RW_MSU(nPosY);
        this.nDispScale = data.RW_MSU(nDispScale);
        this.nMapStillID = data.RW_MSU(nMapStillID);
        this.isAlone = data.RW(isAlone);
        this.nNeedClear = data.RW_MSU(nNeedClear);
        // Reads or writes up to MAX_CONDITION (8) condition entries.
        this.condition.RW(data, MAX_CONDITION);
        // The index arrays are exchanged only in binary form; a CSV load leaves them for SetupCsv
        // to fill.
        if (data.isBinary) {
            this.subList = data.RWArray_MSU2(this.subList);
            this.connection = data.RWArray_MSU2(this.connection);
        }

        this.nClientVersion = data.RW_MSU(nClientVersion);
        this.nLargeMapIndex = data.RW_MSU(nLargeMapIndex);
        this.nPointType = data.RW_MSU(nPointType);
        this.isExistHell = data.RW (isExistHell);
        this.nHellGroup = data.RW_MSU (nHellGroup);
		if( data.isBinary ) {
			this.hellGroupList = data.RWArray_MSU2 (this.hellGroupList);
		}

        // Dates travel as text: the current value is formatted with ToString, and the string that
        // comes back is parsed into the field.
        this.dateStart = GameFuncs.DateTimeParse(data.RW(this.dateStart.ToString()), null);
        this.dateEnd = GameFuncs.DateTimeParse(data.RW(this.dateEnd.ToString()), null);

        this.nForceEventPlayerNum = data.RW_MSU(nForceEventPlayerNum);
        this.nForceEventAllSRewardID = data.RW_MSU(nForceEventAllSRewardID);

        return true;
    }


    /// <summary>
    /// 指定のダンジョンカテゴリの内容物を全て返してきます
    /// </summary>
    /// <returns>The detail list.</returns>
    public IEnumerable GetDetailList () {
        foreach (ConstDungeonSub sub in GetSubList ()) {
            foreach (ConstDungeonDetail detail in sub.GetDetailList (false)) {
                yield return detail;
            }
        }
    }

    /// <summary>
    /// 指定のダンジョンカテゴリの内容物を全て返してきます
    /// </summary>
    public IEnumerable GetSubList ()
    {
        // subList holds sub-dungeon ids, which are used directly as indices into
        // ConstData.Instance.dungeonSub. Null or invalid entries are skipped, and a null list
        // yields nothing.
        if (this.subList != null) {
            for (int i = 0; i < this.subList.Length; i++) {
                var sub = ConstData.Instance.dungeonSub [this.subList [i]];
                if (sub != null && sub.isValid ()) {
                    yield return sub;
                }
            }
        }
    }

    /// <summary>
    /// イベントダンジョン込みで、プレイ可能か
    /// </summary>
    /// <param name="eWorldType"></param>
    public bool isPlayableExtra(WorldType eWorldType = WorldType.Auto) {
        // The category itself must be playable first; then at least one Extra sub-dungeon must be
        // playable in the same world.
        if (!isPlayable(eWorldType)) {
            return false;
        }
        foreach (ConstDungeonSub sub in this.GetSubList()) {
            if( sub.type == DungeonType.Extra ) {
                if( sub.isPlayable(eWorldType, false) ) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The dark side opens once any Extra sub-dungeon has an S rank in the Normal world, and never
    /// when isExistHell is false.
    /// </summary>
    private bool isPlayableHell() {
        if (!isExistHell) {
            return false;
        }
        foreach (ConstDungeonSub sub in this.GetSubList()) {
            if (sub.type == DungeonType.Extra) {
                if (sub.IsRankSCleard(WorldType.Normal)) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The dark side becomes visible once any Last sub-dungeon is cleared in the Normal world, a
    /// looser test than isPlayableHell.
    /// </summary>
    private bool isDisplayHell() {
        if (!isExistHell) {
            return false;
        }
        foreach (ConstDungeonSub sub in this.GetSubList()) {
            if (sub.type == DungeonType.Last) {
                if (sub.IsCleard(WorldType.Normal)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 指定のワールド中でプレイ可能か
    /// </summary>
    /// <param name="eWorldType"></param>
    public bool isPlayable (WorldType eWorldType = WorldType.Auto) {
        // Checks run in this order and the first failing one decides: client version, date window,
        // point type, dark grouping, connections, required clear, and finally any playable
        // sub-dungeon.
        if( nClientVersion > NetConf.Instance.VERSION ) {
            return false;
        }

		// Equal start and end dates, for example both left at their defaults, mean no time limit;
		// otherwise server time must lie inside the window, ends included.
		if( dateStart != dateEnd ) {
			if( (NetworkDateTime.ServerTimeNow < dateStart) || (NetworkDateTime.ServerTimeNow > dateEnd) ) {
                return false;
            }
        }

        // A SwitchExtra point just reports whether the opposite world is playable, so asked in
        // Normal it checks Hell. WorldType.isPlayable scans only Normal-type categories, so this
        // does not recurse into itself.
        switch (ePointType) {
        case PointType.SwitchExtra:
            if( eWorldType.ConvAuto() == WorldType.Normal ) {
                return WorldType.Hell.isPlayable ();
            } else {
                return WorldType.Normal.isPlayable ();
            }
        }

        // 闇グループ優先
        if( eWorldType.ConvAuto() == WorldType.Hell) {
			// In the dark world the result is decided here, and the connection, required-clear and
			// sub-dungeon checks below are skipped. With a group, every member, this category
			// included, must pass isPlayableHell.
			if (hellGroupList != null) {
                for (int i = 0; i < hellGroupList.Length; i++) {
                    if (!ConstData.Instance.dungeonCategory[hellGroupList[i]].isPlayableHell()) {
                        return false;
                    }
                }
				return true;
			} else {
				return isPlayableHell ();
			}
        }

        // Unless isAlone is set, a category with connections needs at least one connected category
        // cleared in the same world. Entries whose category is missing or invalid count as not
        // cleared, and a category without connections skips this check.
        if (!isAlone) {
            if (connection != null) {
                var flag = false;
                for (int i = 0; i < connection.Length; i++) {
                    var cate = ConstData.Instance.dungeonCategory [connection [i]];
                    if (cate != null && cate.isValid()) {
                        if (cate.IsCleard (eWorldType)) {
                            flag = true;
                            break;
                        }
                    }
                }
                if (!flag) {
                    return false;
                }
            }
        }

        // nNeedClear is a category index where 0 means none; a missing or invalid target category
        // is ignored rather than blocking.
        if (nNeedClear > 0) {
            var cate = ConstData.Instance.dungeonCategory [nNeedClear];
            if (cate != null && cate.isValid()) {
                if (!cate.IsCleard (eWorldType)) {
                    return false;
                }
            }
        }

        // Even when every earlier check passes, the category stays closed if no sub-dungeon is
        // playable.
        foreach (ConstDungeonSub sub in GetSubList ()) {
            if (sub.isPlayable (eWorldType, false)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
	/// 表示可能かどうか
	/// 表示可能 = 開始は出来ないが、チェックは可能
    /// </summary>
    /// <param name="eWorldType"></param>
    public bool IsDisplay (WorldType eWorldType = WorldType.Auto) {
		// Mirrors isPlayable without the client-version check, using the display variants for
		// SwitchExtra and the dark world. The remaining checks, including the final sub-dungeon
		// play test, are the same.
		if( dateStart != dateEnd ) {
			if( (NetworkDateTime.ServerTimeNow < dateStart) || (NetworkDateTime.ServerTimeNow > dateEnd) ) {
                return false;
            }
        }

        switch( ePointType ) {
        case PointType.SwitchExtra:
            if( eWorldType.ConvAuto() == WorldType.Normal ) {
                return WorldType.Hell.isDisplay();
            } else {
                return WorldType.Normal.isDisplay();
            }
        }

        // 闇グループ優先
        if( eWorldType.ConvAuto() == WorldType.Hell) {
			// Every group member must have a Last sub-dungeon cleared in the Normal world for the
			// dark point to show.
			if (hellGroupList != null) {
                for (int i = 0; i < hellGroupList.Length; i++) {
                    if (!ConstData.Instance.dungeonCategory[hellGroupList[i]].isDisplayHell()) {
                        return false;
                    }
                }
				return true;
			} else {
				return isDisplayHell ();
			}
        }

        if (!isAlone) {
            if (connection != null) {
                var flag = false;
                for (int i = 0; i < connection.Length; i++) {
                    var cate = ConstData.Instance.dungeonCategory [connection [i]];
                    if (cate != null && cate.isValid()) {
                        if (cate.IsCleard (eWorldType)) {
                            flag = true;
                            break;
                        }
                    }
                }
                if (!flag) {
                    return false;
                }
            }
        }

        if (nNeedClear > 0) {
            var cate = ConstData.Instance.dungeonCategory [nNeedClear];
            if (cate != null && cate.isValid()) {
                if (!cate.IsCleard (eWorldType)) {
                    return false;
                }
            }
        }

        foreach (ConstDungeonSub sub in GetSubList ()) {
            if (sub.isPlayable (eWorldType, false)) {
                return true;
            }
        }

        return false;
    }

    public bool IsDispOnMap(int nMapIndex) {
        // A position of (0, 0) means no map pin, so such a category is hidden even on the matching
        // map, while (0, 5) shows.
        return (nMapIndex == nLargeMapIndex) && (nPosX != 0 || nPosY != 0);
    }

    /// <summary>
    /// 指定のサブダンジョン最後のダンジョンを取得
    /// </summary>
    /// <returns>The last dungeon.</returns>
    public ConstDungeonDetail GetLastDungeon () {
        // Only the first Last-type sub-dungeon is used; with none this returns null, which
        // IsCleard treats as not cleared.
        foreach (ConstDungeonSub sub in GetSubList ()) {
            if (sub.type == DungeonType.Last) {
                return sub.GetLastDungeon ();
            }
        }
        return null;
    }

    /// <summary>
    /// 全ダンジョンがクリアされているか
    /// </summary>
    /// <param name="eWorldType"></param>
    public bool IsRankSCleard(WorldType eWorldType = WorldType.Auto) {
        return GetClearRank (eWorldType) == BattleRank.S;
    }

    public BattleRank GetClearRank(WorldType eWorldType = WorldType.Auto) {
        switch (ePointType) {
        case PointType.SwitchExtra:
            return BattleRank.None;
        }

        //最低Ｓランク
        var count = 0;
        var rank = BattleRank.S;
        var nowRank = BattleRank.None;
        // Keeps the smallest BattleRank value among Normal, Last and Extra details. In the dark
        // world only sub-dungeons with isExistHell count, and worlds other than Normal or Hell
        // count nothing.
        foreach (ConstDungeonSub sub in GetSubList ()) {
            if (sub.type == DungeonType.Normal || sub.type == DungeonType.Last || sub.type == DungeonType.Extra) {
                if(
                    eWorldType.ConvAuto()==WorldType.Normal ||
                    (eWorldType.ConvAuto()==WorldType.Hell && sub.isExistHell)
                ) {
                    foreach (ConstDungeonDetail detail in sub.GetDetailList (false)) {
                        if (detail.type == DungeonType.Normal || detail.type == DungeonType.Last || detail.type == DungeonType.Extra) {
                            count++;
                            nowRank = GameData.Instance.GetDungeonClearFlag (eWorldType).GetDungeonClearRank (detail.id);
                            if( nowRank < rank ) {
                                rank = nowRank;
                            }
                        }
                    }
                }
            }
        }
        // Without this, a category with nothing to clear would report the starting value S.
        if( count <= 0 ){
            rank = BattleRank.None;
        }
        return rank;
    }

    public bool IsCleard(WorldType eWorldType = WorldType.Auto) {
        // SwitchExtra always counts as cleared, so it satisfies other categories' connection and
        // required-clear checks; a ForceEvent never does.
        switch (ePointType) {
        case PointType.SwitchExtra:
            return true;
        case PointType.ForceEvent:
            return false;
        }
        // Cleared means the last dungeon of the first Last sub-dungeon is cleared in the given
        // world.
        var dungeon = this.GetLastDungeon ();
        return dungeon != null && GameData.Instance.GetDungeonClearFlag(eWorldType).IsDungeonClear (dungeon.id);
    }
    /// <summary>
    /// New means nothing cleared yet. Categories with no countable dungeons get a rate of 1.0, so
    /// they are never new.
    /// </summary>
    public bool IsNewDungeon(WorldType eWorldType = WorldType.Auto) {
        // A force event whose recorded entry date is later than the category start is never new.
        if(
            isForceEvent &&
            GameData.Instance.forceEventData.dEntryDate != null &&
            (GameData.Instance.forceEventData.dEntryDate.Display > this.dateStart)
        ) {
            return false;
        }
        return GetClearRate (eWorldType) < 0.0001f;//100.0f - 圧縮によって端数が出るケースがあるので、それを加味して0.0001ずらす
    }

    public float GetClearRate(WorldType eWorldType = WorldType.Auto) {
        switch (ePointType) {
        case PointType.SwitchExtra:
            return 1.0f;
        }
        // Unlike GetClearRank, Extra sub-dungeons and details are left out. For example, 3 of 4
        // Normal or Last details cleared gives 0.75.
        var countMax = 0;
        var count = 0;
        foreach (ConstDungeonSub sub in GetSubList ()) {
            if (sub.type == DungeonType.Normal || sub.type == DungeonType.Last) {
                if(
                    eWorldType.ConvAuto()==WorldType.Normal ||
                    (eWorldType.ConvAuto()==WorldType.Hell && sub.isExistHell)
                ) {
                    foreach (ConstDungeonDetail detail in sub.GetDetailList (false)) {
                        if (detail.type == DungeonType.Normal || detail.type == DungeonType.Last) {
                            countMax++;
                            if (GameData.Instance.GetDungeonClearFlag(eWorldType).IsDungeonClear (detail.id)) {
                                count++;
                            }
                        }
                    }
                }
            }
        }

        //ダンジョンがない場合は強制的にクリアしていることにする
        if( countMax <= 0 ) {
            return 1.0f;
        }

        return (float)count / (float)countMax;
    }


    #region 定数データキャッシュ
    // *************************************************************************************

    public override bool SetupCsv (ConstBaseData[] data) {
        // Runs after all tables are loaded and fills the derived index arrays for each valid
        // category. Each array is built in two passes, counting first to size it exactly and then
        // filling it in the same scan order. A zero count for sub-dungeons or connections leaves
        // that field unchanged.
        var dat = (ConstDungeonCategory[])data;
        for (int i = 0; i < dat.Length; i++) {
            if (dat [i] != null) {
                if (dat [i].isValid ()) {
                    int j, cnt;
                    cnt = 0;
                    for (j = 0; j < ConstData.Instance.dungeonSub.Length; j++) {
                        var sub = ConstData.Instance.dungeonSub [j];
                        if (sub != null) {
                            if (sub.isValid ()) {
                                if (sub.categoryID == dat [i].id) {
                                    cnt++;
                                }
                            }
                        }
                    }
                    if (cnt > 0) {
                        dat [i].subList = new int[cnt];

                        cnt = 0;
                        for (j = 0; j < ConstData.Instance.dungeonSub.Length; j++) {
                            var sub = ConstData.Instance.dungeonSub [j];
                            if (sub != null) {
                                if (sub.isValid ()) {
                                    if (sub.categoryID == dat [i].id) {
                                        dat [i].subList [cnt] = sub.id;
                                        cnt++;
                                    }
                                }
                            }
                        }
                    }


                    var cnt2 = 0;
                    // Connections are undirected: a row naming this category on either side adds
                    // the other side's id. A row with both sides equal to this id is counted once
                    // and stores nDungeon2.
                    for (j = 0; j < ConstData.Instance.dungeonConnection.Length; j++) {
                        var connection = ConstData.Instance.dungeonConnection [j];
                        if (connection != null) {
                            if (connection.isValid ()) {
                                if (connection.nDungeon1 == dat [i].id) {
                                    cnt2++;
                                } else if (connection.nDungeon2 == dat [i].id) {
                                    cnt2++;
                                }
                            }
                        }
                    }
                    if (cnt2 > 0) {
                        dat [i].connection = new int[cnt2];

                        cnt2 = 0;
                        for (j = 0; j < ConstData.Instance.dungeonConnection.Length; j++) {
                            var connection = ConstData.Instance.dungeonConnection [j];
                            if (connection != null) {
                                if (connection.isValid ()) {
                                    if (connection.nDungeon1 == dat [i].id) {
                                        dat [i].connection [cnt2] = connection.nDungeon2;
                                        cnt2++;
                                    } else if (connection.nDungeon2 == dat [i].id) {
                                        dat [i].connection [cnt2] = connection.nDungeon1;
                                        cnt2++;
                                    }
                                }
                            }
                        }
                    }

					// 闇グループ
					if( dat[i].nHellGroup > 0 ) {
						{
							// Lists the array indices of all valid categories sharing this
							// nHellGroup, this category included, so the group check in isPlayable
							// also tests itself.
							int count = 0;
							for (j = 0; j < dat.Length; j++) {
								if (dat [j] != null && dat [j].isValid() && dat[j].nHellGroup == dat[i].nHellGroup) {
									count++;
								}
							}
							dat[i].hellGroupList = new int[count];

							count = 0;
							for (j = 0; j < dat.Length; j++) {
								if (dat [j] != null && dat [j].isValid() && dat[j].nHellGroup == dat[i].nHellGroup) {
									dat[i].hellGroupList[count] = j;
									count++;
								}
							}
						}
					}
                }
            }
        }
        return true;
    }
    // *************************************************************************************
    #endregion
}
