/*
 * Builds and shows the text telling the player what must be cleared before a dungeon category,
 * sub-category or single detail can be challenged. Each public UpdateMessage overload calls a
 * private CreateMessage. For subs and details, CreateMessage first has UpdateDisplayedConditions
 * collect unmet prerequisites into two ID lists, then turns those IDs into lines in szExplain.
 * UpdateMessage then adds a prefix or suffix and pushes the text to objExplain. The lists and
 * szExplain are set up in OnAwake and never cleared afterwards, so the lists also de-duplicate
 * across recursive collection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//--------------------------------------------------------------
//! @brief 魔境の挑戦条件を表示するダイアログ
//--------------------------------------------------------------
public class DungeonConditionDetail : KTUIWindowBase
{
    public GameObject objExplain;   				///< 説明テキスト

    //データ
    string szExplain;                               //入手方法の説明文

    /// <summary>
    /// Sub IDs already collected as unmet conditions. Every Add is preceded by a Contains check, so
    /// each sub is listed once even when several paths or recursive calls reach it.
    /// </summary>
    private List<int> anDisplayedSubIds;            //既に入手方法が表示されている魔境のサブカテゴリを除外するためのリスト
    /// <summary>
    /// Detail IDs collected as unmet prerequisites, de-duplicated the same way. They are printed
    /// after the sub lines.
    /// </summary>
    private List<int> anDisplayedDetailIds;         //既に入手方法が表示されている魔境を除外するためのリスト

    //--------------------------------------------------------------
    //! @brief 初期化
    //! @param[in]	なし
    //! @return		戻り値なし
    //--------------------------------------------------------------
    protected override void OnAwake(){
        base.OnAwake();

        szExplain = string.Empty;
        anDisplayedSubIds = new List<int>();
        anDisplayedDetailIds = new List<int>();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    //--------------------------------------------------------------
    //! @brief ボタン押下時の処理
    //! @param[in]	name	ボタン名
    //! @return		戻り値なし
    //--------------------------------------------------------------
    public void OnPushButton( string name )
    {
        switch(name){
            case "Cancel"	: Exit(); break;
        }
    }

    /*
     * @brief 入手方法の説明を生成
     * target   : 解放条件を持つサブカテゴリ
     * eWorldType：別世界かどうか
     */
    private void CreateMessage(ConstDungeonCategory target, WorldType eWorldType = WorldType.Auto)
    {
        //別世界対応
        if ( eWorldType.ConvAuto() == WorldType.Hell )
        {
            //魔境グループ(別世界対応で増えたやつ)があったら、もう片方のグループをチェック
            if ( target.hellGroupList != null )
            {
                // This path is reached only in the Hell world; for any other world the method
                // writes nothing, so UpdateMessage adds no suffix. Each group ID indexes
                // dungeonCategory, and its Extra subs not S-rank cleared in the Normal world
                // become lines.
                foreach (int nID in target.hellGroupList)
                {
                    string first = string.Empty;
                    foreach (ConstDungeonSub sub in ConstData.Instance.dungeonCategory[nID].GetSubList())
                    {
                        // first records the last name written, so consecutive matching subs of one
                        // category add a single line. A name can repeat if a different one came
                        // between, and first restarts empty for each group.
                        if (sub.type == DungeonType.Extra && !sub.IsRankSCleard(WorldType.Normal) && first != sub.category.name)
                        {
                            first = sub.category.name;
                            szExplain += "通常の" + first + "魔境\n";
                        }
                    }
                }
            }
            else    //元の魔境グループをチェック
            {
                string first = string.Empty;
                foreach (ConstDungeonSub sub in target.GetSubList())
                {
                    if (sub.type == DungeonType.Extra && !sub.IsRankSCleard(WorldType.Normal) && first != sub.category.name)
                    {
                        first = sub.category.name;
                        szExplain += "通常の" + first + "魔境\n";
                    }
                }
            }
        }
    }

    /*
     * @brief 表示しないといけない条件を集める
     * target           : 入手方法の内容テキストを作成したい魔境サブカテゴリ
     * eWorldType       : 別世界かどうか
     */
    private void UpdateDisplayedConditions( ConstDungeonSub target, WorldType eWorldType = WorldType.Auto )
    {
        // Set only when a direct nNeedClear prerequisite is listed here; additions from recursion
        // or from the type checks below leave it false. It decides whether a Last sub also lists
        // its category's Normal subs.
        bool hasConditions = false;
        if ( target.nNeedClear != null ) {
            //このサブカテゴリの前の未クリアの魔境詳細をチェック
            for (int i = 0; i < target.nNeedClear.Length; ++i) {
                if (target.nNeedClear[i] > 0) {
                    ConstDungeonSub sub = ConstData.Instance.dungeonSub[target.nNeedClear[i]];
                    if ( sub != null && sub.isValid() ) {
                        //別世界対応
                        if ( eWorldType.ConvAuto() == WorldType.Hell && !sub.isExistHell ) {
                            // In the Hell world, a prerequisite without a Hell version is replaced
                            // by its own prerequisites. The recursion shares the same lists, so
                            // nothing is listed twice.
                            UpdateDisplayedConditions(sub, eWorldType);
                        } else if ( sub.IsCleard( eWorldType ) == false && !anDisplayedSubIds.Contains( sub.id ) ) {
                            //リストに追加し、内容用テキストにも追加
                            anDisplayedSubIds.Add( sub.id );
                            hasConditions = true;
                        }   
                    }
                }
            }
        }

        //最終魔境、裏魔境の解放条件を計算
        switch ( target.type )
        {
            case DungeonType.Last:
                // Unless it is a forced event, a Last sub lists each uncleared Normal sub of its
                // category, but only when no direct prerequisite was listed above.
                if ( !target.isForceEvent && !hasConditions )
                {
                    foreach ( ConstDungeonSub sub in target.category.GetSubList () )
                    {
                        if ( sub.type == DungeonType.Normal )
                        {
                            //別世界対応
                            if ( eWorldType.ConvAuto() == WorldType.Hell && !sub.isExistHell )
                            {
                                UpdateDisplayedConditions(sub, eWorldType);
                            }
                            else if (sub.IsCleard(eWorldType) == false && !anDisplayedSubIds.Contains(sub.id))
                            {
                                anDisplayedSubIds.Add(sub.id);
                            }
                        }
                    }
                }
                break;
                
            case DungeonType.Extra:
                // An Extra sub lists every Normal and Last sub of its category not yet S-rank
                // cleared. Unlike the branches above, subs with no Hell version are skipped in the
                // Hell world without recursing.
                foreach ( ConstDungeonSub sub in target.category.GetSubList() )
                {
                    //別世界対応
                    if ( eWorldType.ConvAuto() == WorldType.Hell && !sub.isExistHell )
                        continue;
                    if ( sub.type == DungeonType.Normal || sub.type == DungeonType.Last )
                    {
                        if ( sub.IsRankSCleard( eWorldType ) == false && !anDisplayedSubIds.Contains( sub.id ) )
                        {
                            anDisplayedSubIds.Add( sub.id );
                        }
                    }
                }
                break;
        }

        //このサブカテゴリ内の前の未クリア魔境詳細をチェック
        List<ConstDungeonDetail> aunClearNeedClearDetails = new List<ConstDungeonDetail>();
        bool all_detail_need_clear = true;
        foreach ( ConstDungeonDetail detail in target.GetDetailList( false ) )
        {
            // One playable detail is enough to turn all_detail_need_clear false, and then no
            // detail prerequisites are gathered. An empty detail list leaves it true but gathers
            // nothing.
            if ( !detail.isPlayable ( eWorldType ) )
            {
                aunClearNeedClearDetails.Add ( detail );
            }
            else
            {
                all_detail_need_clear = false;
            }
        }

        //全ての魔境詳細が挑戦不可能なら、それぞれの前の魔境詳細の条件を集める
        if (all_detail_need_clear)
        {
            foreach (ConstDungeonDetail detail in aunClearNeedClearDetails)
            {
                // Passing the detail's own sub ID drops prerequisites inside the same sub, so only
                // requirements from other subs are listed. Example: details A and B of sub 7 are
                // locked, B needs A, and A needs a detail of sub 3; only the sub-3 detail is
                // added.
                UpdateDisplayedConditions(detail, eWorldType, detail.subDungeonID);
            }
        }
    }

    /*
     * @brief 魔境詳細の表示しないといけない条件を集める
     * target           : 入手方法の内容テキストを作成したい魔境詳細
     * eWorldType       : 別世界かどうか
     * excludeSubId     : 表示しないといけない条件を除外したいサブカテゴリのID
     */
    private void UpdateDisplayedConditions(ConstDungeonDetail target, WorldType eWorldType = WorldType.Auto, int excludeSubId = -1)
    {
        // A prerequisite is listed when its ID is positive and not yet listed, and it is either
        // uncleared in the given world or the target belongs to a raid dungeon. Raid prerequisites
        // are therefore listed even when cleared.
        if ( target.nNeedClear1 > 0 && !anDisplayedDetailIds.Contains( target.nNeedClear1 ) )
        {
            if ( GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( target.nNeedClear1 ) ==  false || target.subDungeon.isRaidDungeon )
            {
                ConstDungeonDetail preDetail = ConstData.Instance.dungeonDetail[target.nNeedClear1];
                // An excluded prerequisite is not recorded either, so a later call without that
                // exclusion can still add it.
                if ( preDetail.subDungeonID != excludeSubId )
                {
                    anDisplayedDetailIds.Add( target.nNeedClear1 );
                }
            }
        }

        // The second and third slots follow the same rules. Slot order sets the order of the
        // printed lines.
        if ( target.nNeedClear2 > 0 && !anDisplayedDetailIds.Contains( target.nNeedClear2 ) )
        {
            if ( GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( target.nNeedClear2 ) ==  false || target.subDungeon.isRaidDungeon )
            {
                ConstDungeonDetail preDetail = ConstData.Instance.dungeonDetail[target.nNeedClear2];
                if ( preDetail.subDungeonID != excludeSubId )
                {
                    anDisplayedDetailIds.Add( target.nNeedClear2 );
                }
            }
        }

        if ( target.nNeedClear3 > 0 && !anDisplayedDetailIds.Contains( target.nNeedClear3 ) )
        {
            if ( GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( target.nNeedClear3 ) ==  false || target.subDungeon.isRaidDungeon )
            {
                ConstDungeonDetail preDetail = ConstData.Instance.dungeonDetail[target.nNeedClear3];
                if ( preDetail.subDungeonID != excludeSubId )
                {
                    anDisplayedDetailIds.Add( target.nNeedClear3 );
                }
            }
        }
    }

    /*
     * target           : 入手方法の内容テキストを作成したい魔境サブカテゴリ
     * eWorldType       : 別世界かどうか
     */
    private void CreateMessage(ConstDungeonSub target, WorldType eWorldType = WorldType.Auto)
    {
        // Everything printed below comes from the shared lists, including IDs gathered by earlier
        // calls on this instance.
        UpdateDisplayedConditions( target, eWorldType );

        Dictionary<int, List<int>> dict = new Dictionary<int, List<int>>();
        int conditionsNum = 0;
        int nMaxStrLen = 0;
        //リストに切り分けて説明文を作成する
        foreach (int nId in anDisplayedSubIds) {
            ConstDungeonSub sub = ConstData.Instance.dungeonSub[nId];
            if ( sub != null && sub.isValid() ) {
                if (dict.ContainsKey(sub.category.id)) {
                    dict[sub.category.id].Add(sub.id);
                }
                else {
                    dict[sub.category.id] = new List<int>() { sub.id };
                }
                conditionsNum += 1;
                // Measures the one-line form "category sub": both name lengths plus one for the
                // space. Only valid subs are counted and measured.
                nMaxStrLen = Math.Max( nMaxStrLen, sub.category.name.Length + sub.name.Length + 1 );
            }
        }

        foreach(KeyValuePair<int, List<int>> KeyValue in dict)
        {
            string catname = ConstData.Instance.dungeonCategory[KeyValue.Key].name;
            //データをテキストにまとめる
            if ( conditionsNum > 4 && nMaxStrLen > 16 ) {
                szExplain += catname + "の\n";
                foreach(var sub in KeyValue.Value)
                	szExplain += ConstData.Instance.dungeonSub[sub].name + "\n";
            }
            else {
                foreach (var sub in KeyValue.Value)
                    szExplain += catname + " " + ConstData.Instance.dungeonSub[sub].name + "\n";
            }
        }

        // Detail prerequisites are printed as "category sub detail"; invalid or missing entries
        // are skipped.
        foreach(int id in anDisplayedDetailIds) {
            ConstDungeonDetail condition = ConstData.Instance.dungeonDetail[id];
            if ( condition != null && condition.isValid() ) {
                string categoryName = condition.subDungeon.category.name;
                string subName = condition.subDungeon.name;
                szExplain += categoryName + " " + subName + " " + condition.name + "\n";
            }
        }
    }

    /*
     * target           : 入手方法の内容テキストを作成したい魔境詳細
     * eWorldType       : 別世界かどうか
     */
    private void CreateMessage ( ConstDungeonDetail target, WorldType eWorldType = WorldType.Auto)
    {
        // A detail target collects only its own nNeedClear prerequisites, with no sub-level
        // conditions.
        UpdateDisplayedConditions( target, eWorldType);
        
        foreach ( int id in anDisplayedDetailIds) {
            ConstDungeonDetail condition = ConstData.Instance.dungeonDetail[id];
            if ( condition != null && condition.isValid() ) {
                string categoryName = condition.subDungeon.category.name;
                string subName = condition.subDungeon.name;
                szExplain += categoryName + " " + subName + " " + condition.name + "\n";
            }
        }
    }

    /*
     * target           : 入手方法の内容テキストを作成したい魔境カテゴリ
     * eWorldType       : 別世界かどうか
     */
    public void UpdateMessage(ConstDungeonCategory target, WorldType eWorldType = WorldType.Auto)
    {
        // クライアントバージョンチェック
        if (target.nClientVersion <= NetConf.Instance.VERSION)
        {
            // eWorldType is passed on to CreateMessage.
            CreateMessage(target, eWorldType);

            // The S-rank suffix is added only when something was written, so a category with no
            // unmet conditions ends up with empty text.
            if (szExplain.Length > 0)
                szExplain += "を全てSランクでクリアすると\n挑戦可能です".Localize();
        }
        else
        {
            // A category that needs a newer client shows only the update prompt.
            szExplain += "アプリを最新のバージョン\n更新してください".Localize();
        }

        objExplain.ChangeText(szExplain);
    }

    /*
    * target           : 入手方法の内容テキストを作成したい魔境サブカテゴリ
    * eWorldType       : 別世界かどうか
    */
    public void UpdateMessage(ConstDungeonSub target, WorldType eWorldType = WorldType.Auto)
    {
        // As with categories, eWorldType is forwarded to CreateMessage.
        CreateMessage(target, eWorldType);

        // The prefix and suffix apply only when conditions were listed. With the Or clear
        // condition, a phrase is inserted so the sentence says clearing any one of them is enough.
        if (szExplain.Length > 0) {
            //別世界対応
            if (eWorldType.ConvAuto() == WorldType.Hell && target.isExistHell)
            {
                szExplain = "アナザーモードの\n".Localize() + szExplain;
            }

            if (target.clearCondition == ConstDungeonSub.ClearConcition.Or)
                szExplain += "のいずれか".Localize();
            szExplain += "をクリアすると挑戦可能です".Localize();
        }
        
        // A raid sub with nothing listed explains the raid state instead. Missing event work data
        // gives a cannot-attack line, and event data on a different nonzero sub asks the player to
        // clear or reset that area; otherwise the text stays empty.
        if (szExplain.Length == 0 && target.isRaidDungeon) {
            if (GameData.Instance.eventWorkData == null)
            {
                szExplain += "攻略できません";
            }
            else if (GameData.Instance.eventWorkData.nMulti_DungeonSub != 0 && GameData.Instance.eventWorkData.nMulti_DungeonSub != target.id)
            {
				szExplain += "攻略中のエリアをクリア\nまたは攻略状況をリセットすると\n挑戦可能です";
            }
        }

        objExplain.ChangeText(szExplain);
    }

    /*
    * target           : 入手方法の内容テキストを作成したい魔境詳細
    * eWorldType       : 別世界かどうか
    */
    public void UpdateMessage ( ConstDungeonDetail target, WorldType eWorldType = WorldType.Auto )
    {
        bool isCanStart = false;

        if ( target.subDungeon.isRaidDungeon && GameData.Instance.eventWorkData != null ) {
            // For a raid, a detail whose stage index is below the cleared-stage count counts as
            // reachable. The early exit below needs this because such a detail has no clear
            // condition left to list.
            int stage = target.subDungeon.GetStageByDetail(target);
            //すでに攻略中詳細をクリアしてたら、次の詳細が開放された時に、クリア条件が無いのでこれが必要
            if ( stage < GameData.Instance.eventWorkData.GetClearedStageNum() ) {
                isCanStart = true;
            }
        }

        // Every part must hold: raid sub, detail not playable, detail already cleared, event data
        // present and tied to this sub, and isCanStart. The player then sees only the
        // clear-or-reset message.
        if (target.subDungeon.isRaidDungeon && !target.isPlayable(WorldType.Auto) && GameData.Instance.GetDungeonClearFlag( eWorldType ).IsDungeonClear( target.id ) && GameData.Instance.eventWorkData != null && GameData.Instance.eventWorkData.nMulti_DungeonSub == target.subDungeonID && isCanStart != false) {
			szExplain += "攻略中のエリアをクリア\nまたは攻略状況をリセットすると\n挑戦可能です";
            objExplain.ChangeText(szExplain);
            return;
        }

        CreateMessage(target, eWorldType);

        // With no unmet detail prerequisites but a locked sub, the sub's explanation is shown
        // instead. That call writes objExplain itself, so this method returns.
        if ( szExplain.Length <= 0 && !target.subDungeon.isPlayable(WorldType.Auto, false) ) {
            UpdateMessage(target.subDungeon, eWorldType);
            return;
        }

        //別世界対応
        if (eWorldType.ConvAuto() == WorldType.Hell && target.subDungeon.isExistHell)
        {
            szExplain = "アナザーモードの\n".Localize() + szExplain;
        }

        szExplain += "をクリアすると挑戦可能です".Localize();

        objExplain.ChangeText(szExplain);
    }
}
