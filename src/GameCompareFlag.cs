using System;

// 更新情報一貫処理用クラス

public class GameCompareFlag
{
    public bool isHellMode;
    public System.Collections.ArrayList result = new System.Collections.ArrayList();

    public GameCompareFlag()
    {
        dungeonEnableFlags = new GameFlags[2];
        dungeonClearFlags = new GameFlags[2];
        dungeonExtraFlags = new GameFlags[2];
        for (int i = 0; i < 2; i++)
        {
            dungeonEnableFlags[i] = new GameFlags(1024);
            dungeonClearFlags[i] = new GameFlags(1024);
            dungeonExtraFlags[i] = new GameFlags(1024);
        }
        sponsorEnableFlags = new GameFlags(4096);
    }

    public GameFlags[] dungeonEnableFlags { get; set; }
    public GameFlags[] dungeonClearFlags { get; set; }
    public GameFlags[] dungeonExtraFlags { get; set; }
    public GameFlags sponsorEnableFlags { get; set; }

    public void Reset()
    {
        for (int i = 0; i < 2; i++)
        {
            dungeonEnableFlags[i].ClearAll();
            dungeonClearFlags[i].ClearAll();
            dungeonExtraFlags[i].ClearAll();
        }
        sponsorEnableFlags.ClearAll();
        isHellMode = false;
        Update(false);
    }

    public void Update(bool isResult = true)
    {
        if (isResult) ClearResult();

        // ダンジョンカテゴリーの解放フラグチェック
        {
            for(int k = 0; k < 2; ++k)
            { 
                WorldType type = (WorldType)k;
                for (int i = ConstData.Instance.dungeonCategory.Length; --i >= 0;)
                {
                    ConstDungeonCategory cd = ConstData.Instance.dungeonCategory[i];
                    if (cd == null || cd.isValid() == false) continue;

                    // 演出用
                    if (cd.ePointType == ConstDungeonCategory.PointType.SwitchExtra) continue;

                    // チュートリアルが終わっているか
                    if (false == ProgressManager.IsTutorialFinished())
                    {
                        // 終わっていないなら帰る
                        continue;
                    }

                    // 有効チェックは終わっているか
                    if (dungeonEnableFlags[k].isSet(i) == false)
                    {
                        // 訓練所は特殊なので、（ID = 1)に関しては、現在のリソース値による条件を外した
                        // 条件は解放ルールに従い、自動で解放されるように修正依頼もでているが。
                        if (cd.id != 1)
                        {
                            // 無効フラグが無く、
                            if (cd.IsDisplay(type) && cd.IsDispOnMap(ClientUserData.Instance.nMapIndex))
                            {
                                // 表示条件を満たしている
                                dungeonEnableFlags[k].Set(i, true);

                                if (isResult)
                                {
                                    if (type != WorldType.Hell || isHellMode)
                                        result.Add(new Result(Result.Type.Dungeon, i, k));
                                }
                            }
                        }
                    }

                    // クリア条件をチェックしていなくて、条件を満たしているか
                    if (dungeonClearFlags[k].isSet(i) == false && cd.IsCleard(type) && cd.IsDispOnMap(ClientUserData.Instance.nMapIndex))
                    {
                        dungeonClearFlags[k].Set(i, true);

                        if (isResult)
                        {
                            result.Add(new Result(Result.Type.Dungeon_Clear, i, k));
                        }
                    }

                    // エクストラチェック
                    if (dungeonExtraFlags[k].isSet(i) == false && cd.isPlayable(type) && cd.isPlayableExtra(type) && cd.IsDispOnMap(ClientUserData.Instance.nMapIndex))
                    {
                        dungeonExtraFlags[k].Set(i, true);

                        // 演出を繋げる
                        if (isResult)
                        {
                            result.Add(new Result(Result.Type.Dungeon_Extra, i, k));
                        }
                    }
                }
            }
        }

        // スポンサーカテゴリーの解放フラグチェック
        if (GameData.Instance.sponsorData != null)
        {
            SponsorDataOne[] dataList = GameData.Instance.sponsorData.sponsorList;
            for (int i = 0; i < dataList.Length; i++)
            {
                if (dataList[i] == null || dataList[i].sponsor == null)
                    continue;
                int nID = dataList[i].sponsor.id;

                if (nID > 0)    // スポンサーのIDは1〜
                {
                    // 無効フラグが無く、
                    if (sponsorEnableFlags.isSet(nID) == false)
                    {
                        sponsorEnableFlags.Set(nID, true);

                        if (isResult)
                        {
                            result.Add(new Result(Result.Type.Sponsor, dataList[i]));
                        }
                    }
                }
            }
        }


        // 地獄解放は、ctrl_chapter.csvのHellOpenで指定されたステージに
        // 到達した時に開放されるため、スポンサー開放後に行う必要がある
        if ((isHellMode == false) && WorldTypeExtension.isDisplay(WorldType.Hell))
        {
            isHellMode = true;
            if (isResult)
            {
                result.Add(new Result(Result.Type.HellMode));
            }
        }

        if(isResult)
        {
            // 緊急告知
            if(GameWorkData.Instance.nEmergencyReportID > 0)
            {
                if(GameWorkData.Instance.nEmergencyReportID != ClientSettingData.Instance.nEmergencyReportID_Direction
#if DEVELOPMENT_BUILD || UNITY_EDITOR
                             || HomeMain.debugAlwaysEmergencyReportEffect
#endif
                    )
                {
                    result.Add(new Result(Result.Type.EmergencyReport, GameWorkData.Instance.nEmergencyReportID, 0));
                    // 演出回数の保存(記録しないとログインするたびに演出がでます。)
                    ClientSettingData.Instance.nEmergencyReportID_Direction = GameWorkData.Instance.nEmergencyReportID;
                    ClientSettingData.Instance.Save();
                }
            }

            // ガチャ開放
            if (ProgressManager.IsTutorialFinished() && (GameWorkData.Instance.SearchOpen != null))
            {
                foreach (SearchOpenData data in GameWorkData.Instance.SearchOpen)
                {
                    result.Add(new Result(Result.Type.Search, data.nBannerID, 0));
                }
                GameWorkData.Instance.ClearSearchOpen();
            }
            // 力を分ける Open
            if (GameWorkData.Instance.PowerBuffOpen != null)
            {
                foreach (PowerBuffOpenData powerBuff in GameWorkData.Instance.PowerBuffOpen)
                {
                    result.Add(new Result(powerBuff));
                }
                GameWorkData.Instance.ClearPowerBuffOpen();
            }
            // 更新情報の取得
            if (NetConf.IsUpdateDownloadPath && ProgressManager.IsTutorialFinished() && !ScriptController.Instance.IsRunScript())
            {
                result.Add(new Result(Result.Type.UpdateData, 0, 0));
            }
			else
            {
                // 特典サービス期限切れ
                if(GameController.Instance!= null && GameWorkData.Instance.loginBonus != null && GameWorkData.Instance.loginBonus.HasExpiredService())
                {
                    result.Add(new Result(Result.Type.PremiumService, 0, 0));
                }

                // 課金上限
                if (GameWorkData.Instance.costLimitData != null && GameWorkData.Instance.costLimitData.HasExpiredCost())
                {
                    result.Add(new Result(Result.Type.CostLimit, 0, 0));
                }

                // 中断データがあるなら確認ポップアップ表示
                // 最後に持ってくる
                if (GameController.Instance != null && GameController.Instance.IsBreakedBattle())
                {
                    result.Add(new Result(Result.Type.BattleContinue, 0, 0));
                }
            }
        }

        // 特殊ルール
        if(isResult && ProgressManager.IsTutorialFinished())
        {
            // 新規ユーザのかけ放題ガチャ解放アラート
            if(GameWorkData.Instance.specialRule.isShowNewUserKakinItem == true)
            {
                GameWorkData.Instance.specialRule.isShowNewUserKakinItem = false;
                result.Add(new Result(Result.Type.NewUserKakinItem, 0, 0));
            }
            // 初週ボーナスガチャ解放アラート
            if(GameWorkData.Instance.specialRule.isShowStartGacha == true)
            {
                GameWorkData.Instance.specialRule.isShowStartGacha = false;

                if(GameWorkData.Instance.freeSearchInfo != null && GameWorkData.Instance.freeSearchInfo.Length > 0)
                {
                    // 初週ボーナス日付のバナーを取得
                    SearchInfoOutlineData banner = System.Array.Find(GameWorkData.Instance.freeSearchInfo, (x)=> { return x != null && x.bStartWeekOnly == true && x.nResourceKind == (int)SearchInfoOutlineData.E_RESOURCE_KIND.NONE; });
                    
                    // ある場合は、ガチャ解放アラート 解放する場合はOPEN_SEARCHで一緒に来る
                    if(banner != null)
                    {
                        result.Add(new Result(Result.Type.StartGacha, banner.nBannerID, 0));
                    }
                }
            }
        }

        // ソートしておく
        if (isResult && result.Count > 0)
        {
            result.Sort();
        }
    }

    /// <summary> 存在チェック </summary>
    public bool isExist(Result.Type type)
    {
        foreach (var item in result)
        {
            Result d = item as Result;
            if (d.type == type) return true;
        }

        return false;
    }

    public void ClearResult()
    {
        result.Clear();
    }

    // 開放結果(前回とのステータスの差分から検出)
    public class Result : IComparable
    {
        // 開放済みになった種別(アイコンのタイプ)
        public enum Type : int
        {
            // なし
            None = 0,
            // クエストクリア
            Dungeon_Clear = 1,
            // クエストエクストラ
            Dungeon_Extra = 2,
            // クエスト解放
            Dungeon = 3,
            // 地獄解放
            HellMode = 4,
            // ガチャ解放
            Search = 5,
            // スポンサー解放
            Sponsor = 6,
            // 力をわける
            PowerBuff = 7,
            // 緊急告知
            EmergencyReport = 8,
            // 更新情報
            UpdateData = 9,
            // 戦闘継続(中断データ)
            BattleContinue = 10,

            // 特典サービス
            PremiumService = 11,
            // 課金上限
            CostLimit = 12,

            // 新規ユーザのかけ放題ガチャ解放通知
            NewUserKakinItem = 13,

            // 初週ボーナスガチャ解放通知
            StartGacha = 14,
        };

        public Type type;
        public int id;
        public int param;
        // イベントスポンサーのみ設定
        public SponsorDataOne sponsorData;
        // 力をわける追加のみ設定
        public PowerBuffOpenData powerBuffData;
        public Result(Type _type)
        {
            type = _type;
            id = 0;
            param = 0;
        }
        public Result(Type _type, int _id, int _param = 0)
        {
            type = _type;
            id = _id;
            param = _param;
        }
        public Result(Type _type, SponsorDataOne _sponsor)
        {
            type = _type;
            sponsorData = _sponsor;
            id = _sponsor.sponsor.id;
            param = 0;
        }
        public Result(PowerBuffOpenData _data)
        {
            type = Type.PowerBuff;
            powerBuffData = _data;
        }
        public int CompareTo(object obj)
        {
            if ((obj as Result).type != type)
            {
                return (int)type - (int)(obj as Result).type;
            }
            else
            {
                if((type == Type.Dungeon || type == Type.Dungeon_Extra || type == Type.Dungeon_Clear))
                {
                    ConstDungeonCategory dc = this.category;
                    ConstDungeonCategory target = (obj as Result).category;
                    if(dc != null && target != null)
                    {
                        return id - (obj as Result).id;
                    }
                }
                return id - (obj as Result).id;
            }

        }
        public ConstDungeonCategory category
        {
            get
            {
                if (((type == Type.Dungeon || type == Type.Dungeon_Extra || type == Type.Dungeon_Clear)) && id > 0)
                {
                    return ConstData.Instance.dungeonCategory[id];
                }

                return null;
            }
        }

        public ConstSponsorData sponsor
        {
            get
            {
                if (type == Type.Sponsor && id > 0)
                {
                    return ConstData.Instance.sponsorData[id];
                }
                return null;
            }
        }
    };
}
