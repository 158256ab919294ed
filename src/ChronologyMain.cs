/*
 * Shows the player's activity history one calendar year at a time, as a scrolling list with a row
 * of pager dots. OnAwake starts GetChronoData, which requests the newest year. On success it takes
 * the year range from the reply, rebuilds the pager once, stores the entries in the shared
 * arChronoData buffer, indexes them by year into cChronoDataIndex, and calls Refresh. Refresh
 * rebuilds the list for the selected `year` and then relights the dots. The page buttons change
 * `year`, fetch a year missing from the index, re-index and refresh. The index holds array
 * positions, so it must be rebuilt after every copy into the buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UnityEngine;

class ChronologyMain : SceneMainBase
{
    public KTUIListBox chronoList;			// リストボックス
    public GameObject chronoDate;			// 年月表示のプレハブ
    public GameObject chronoSimpleItem;		// 1行シンプルな履歴項目
    public GameObject chronoItem;			// 項目のプレハブ

    /// <summary>
    /// Filled from slot 0 upward; every loop here treats the first ValidCount() slots as the loaded
    /// entries and appends new replies after them.
    /// </summary>
    public ChronoData[] arChronoData;	//ネットワークでもらえるデータ

    /// <summary>
    /// Maps a calendar year to the positions in arChronoData of that year's entries, in array
    /// order. For example, entries dated 2023, 2023 and 2024 give {2023: [0, 1], 2024: [2]}. The
    /// page methods skip the network request for any year already present as a key.
    /// </summary>
    public Dictionary<Int32, List<Int32>> cChronoDataIndex;

    public GameObject objDisplaySwitch;	// 表示切り替えボタン

    /// <summary>
    /// Both years start as the device's current year, so any pager built before a reply covers a
    /// single year; GetChronoData replaces them with nStartYear and nEndYear.
    /// </summary>
    private Int32 startYear = DateTime.Now.Year;  // 履歴の始まる年
    private Int32 currentYear = DateTime.Now.Year;// 履歴の終わる年
    /// <summary>
    /// GetChronoData rebuilds the pager from the server's year range only while this is false.
    /// </summary>
    private Boolean hasPager = false;   // ページャーを創ったか
    /// <summary>
    /// One pair per year, stored at slot year - startYear: element 0 is the normal dot and element
    /// 1 is the selected dot.
    /// </summary>
    private GameObject[][] objSwitches;  // ページャースイッチ
    /// <summary>
    /// The year whose entries are listed and whose dot is lit; CreatePager briefly uses it as the
    /// year count before setting it back to currentYear.
    /// </summary>
    private Int32 year;       // 現在見てる年

    public GameObject objPagerGroup;	// ページャーのスイッチボタングループ
    public GameObject objSwitchOnSample;	// ページャースイッチのOnサンプル
    public GameObject objSwitchOffSample;	// ページャースイッチのOffサンプル
    public GameObject objLeftButton;	// 前のページのボタン
    public GameObject objRightButton;	// 今のページのボタン

    //-----------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        // The request runs as a coroutine. Its success branch, not this method, sets the year
        // range, builds the pager and fills the list.
        StartCoroutine(this.GetChronoData());

        this.Hook_HelpMessage();
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (ClientUserData.Instance != null) {
            ClientUserData.Instance.SetExecFlag(ClientUserData.ExecFlag.OpenHistory);
        }

        // This builds dots for the default year range so that RefreshPageSwitches has switches to
        // index. Clearing hasPager afterwards lets the first successful reply build the pager
        // again with the server's years.
        CreatePager();
        hasPager = false;
    }

    /// <summary>
    /// 返されてきた配列のインデックスを取る
    /// </summary>
    protected void IndexChronoData()
    {
        // The dictionary is reused but cleared first, so no position from an earlier buffer layout
        // survives.
        if (this.cChronoDataIndex == null)
        {
            this.cChronoDataIndex = new Dictionary<Int32, List<Int32>>();
        }
        else
        {
            this.cChronoDataIndex.Clear();
        }
        for (Int32 i = 0; i < this.arChronoData.ValidCount(); i++)
        {
            Int32 y = this.arChronoData[i].date.Year;
            if (!this.cChronoDataIndex.ContainsKey(y))
            {
                this.cChronoDataIndex.Add(y, new List<Int32>());
            }
            // Positions are added in ascending order, so Refresh walks each year's entries in the
            // same order as the buffer.
            this.cChronoDataIndex[y].Add(i);
        }
    }

    /// <summary>
    /// ページャーを作る
    /// </summary>
    protected void CreatePager()
    {
        GameObject objPointOn = base.gameObject.FindFromNameInChildWithCache("Point_On", ref objSwitchOnSample);
        GameObject objPointOff = base.gameObject.FindFromNameInChildWithCache("Point_Off", ref objSwitchOffSample);
        GameObject objLeft = base.gameObject.FindFromNameInChildWithCache("LeftButton", ref objLeftButton);
        GameObject objRight = base.gameObject.FindFromNameInChildWithCache("RightButton", ref objRightButton);

        // Number of years the pager covers; for example, 2021 through 2024 gives 4.
        year = (currentYear - startYear + 1);

        //現在生成されてるのを取る
        if (objSwitches != null)
        {
            // Rebuilding destroys every dot made by an earlier call before new ones are created.
            foreach (GameObject[] arObj in objSwitches)
            {
                foreach (GameObject obj in arObj)
                {
                    GameObject.Destroy(obj);
                }
            }
        }

        // The dots are laid out and the buttons and pager group are placed only when both sample
        // dots are found.
        if (objPointOn && objPointOff)
        {
            objSwitches = new GameObject[year][];

            float fSlideSpace;
            Bounds spriteBounds = objPointOn.GetComponent<SpriteRenderer>().bounds;
            // Dots are spaced one width of the selected-dot sprite apart.
            fSlideSpace = spriteBounds.size.x;

            // Centres the row. With a spacing of 1 and 4 years, fOffset starts at -1.5, and the
            // dots for slots 0 to 3 land at x = 1.5, 0.5, -0.5 and -1.5. startYear is therefore at
            // the right and newer years run to the left.
            float fOffset = (-fSlideSpace / 2f) * (year - 1);
            // The left button sits one spacing beyond the last dot, but never nearer the centre
            // than -2 spacings. With 4 years this is min(-2.5, -2) = -2.5; with one year it is
            // min(-1, -2) = -2.
            float fEndLeftButtonPos =  Math.Min((fOffset - fSlideSpace), (fSlideSpace * -2f));

            // 親を探す
            GameObject pager = base.gameObject.FindFromNameInChildWithCache("PagerParts", ref objPagerGroup);

            // その場でスプライトアニメを初期化するために一瞬だけ走らせます
            objPointOn.SetActive(true);
            objPointOff.SetActive(true);

            // ページャーのスイッチ作成
            for (Int32 index = 0; index < year; index++)
            {
                objSwitches[index] = new GameObject[2];
                objSwitches[index][0] = Instantiate(objPointOff, new Vector3(-fOffset, objPointOff.transform.localPosition.y, objPointOff.transform.localPosition.z), objPointOff.transform.localRotation) as GameObject;
                objSwitches[index][1] = Instantiate(objPointOn, new Vector3(-fOffset, objPointOn.transform.localPosition.y, objPointOn.transform.localPosition.z), objPointOn.transform.localRotation) as GameObject;

                // 親の子にします
                objSwitches[index][0].transform.SetParent(pager.transform, false);
                objSwitches[index][1].transform.SetParent(pager.transform, false);

                // After the loop fOffset is one spacing past the last dot; in the 4-year example
                // it is 2.5.
                fOffset += fSlideSpace;
            }

            // 描画しなくする
            objPointOn.SetActive(false);
            objPointOff.SetActive(false);

            if (objLeft)
            {
                objLeft.transform.localPosition = new Vector3(fEndLeftButtonPos, objLeft.transform.localPosition.y, objLeft.transform.localPosition.z);
            }

            // Mirrors the left button: max(2.5, 2) = 2.5 for 4 years, and 2 for a single year.
            fEndLeftButtonPos = Math.Max(fOffset, (fSlideSpace * 2f));

            if (objRight)
            {
                objRight.transform.localPosition = new Vector3(fEndLeftButtonPos, objRight.transform.localPosition.y, objRight.transform.localPosition.z);
            }

            //１件しかないのであればページャー要素を消す
            if (currentYear <= startYear)
            {
                pager.SetActive(false);
            }
            else
            {
                pager.SetActive(true);
            }
        }
        // Each rebuild selects the newest year in the range.
        year = currentYear;
        hasPager = true;

        RefreshPageSwitches();
    }

    /**
     * ページ切り替え処理含めたリフレッシュ
     */
    public void Refresh()
    {
		    //まず表示内容リストをクリアします
		    if(this.chronoList != null)
			    {
				    // Every item is removed first, so each call rebuilds the list from scratch.
				    this.chronoList.DeleteAllItems();
			    }

		    //データからリストに追加していく
		    if((this.arChronoData != null)&&(this.arChronoData.ValidCount() > 0)&&(this.cChronoDataIndex.ContainsKey(year)))
			    {
				    List<Int32> lstIndex = this.cChronoDataIndex[year];

				    foreach(Int32 i in lstIndex) 
					    {
						    // Master data for the entry, looked up by its id; it decides the item
						    // style and the image condition below.
						    ConstChronologyData chrono = ConstData.Instance.chronologyData[this.arChronoData[i].id];

						    Boolean sameDay = false;
						    // The date header is skipped when the previous buffer slot falls on
						    // the same calendar day. For example, entries at positions 3 and 4
						    // dated the same day produce one header followed by two items.
						    // Position 0 always gets a header.
						    if((i > 0)&&(arChronoData[i].date.Date == arChronoData[i-1].date.Date))
							    {
								    sameDay = true;
							    }

						    if(!sameDay)
							    {
								    //日付オブジェクト生成
								    DateTime val = arChronoData[i].date;
								    GameObject goDate = GameObject.Instantiate(this.chronoDate) as GameObject;
								    goDate.GetComponent<ChronoDate>().date = val;
								    this.chronoList.AddListItem(goDate);
							    }
						    // Entries whose master data has a still id above 0 get the large item;
						    // the others get the one-line simple item.
						    if(chrono.nStillID > 0)
							    {
								    //項目オブジェクト生成するよ
								    GameObject goItem = GameObject.Instantiate(this.chronoItem) as GameObject;
								    goItem.FindTextObject().ChangeText(this.arChronoData[i].GetMsg()); // メッセージ挿入

								    //イベントスチル項目の場合、読み込んだデータを貼り付け
								    if( chrono.nCondition == (Int32)ConstChronologyData.E_CHRONO_CONDITION.AREA_START )
									    {
										    StartCoroutine(this.SetAreaImage(goItem, arChronoData[i].param, false));
									    }
								    if( chrono.nCondition == (Int32)ConstChronologyData.E_CHRONO_CONDITION.AREA_CLEAR )
									    {
										    StartCoroutine(this.SetAreaImage(goItem, arChronoData[i].param, true));
									    }
		
								    //作った後リストに追加する
								    this.chronoList.AddListItem(goItem);
							    }
						    else
							    {
								    // 簡易項目オブジェクト生成するよ
								    GameObject goItem = GameObject.Instantiate(this.chronoSimpleItem) as GameObject;
								    goItem.FindTextObject().ChangeText(this.arChronoData[i].GetMsg()); // メッセージ挿入
								    //テキストの行数によって高さが変わる
								    SetChronoItemHeight(goItem, this.arChronoData[i].GetMsg());
		
								    //作った後リストに追加する
								    this.chronoList.AddListItem(goItem);
							    }

					    }
			    }

        RefreshPageSwitches();
    }

    /**
     * ページャーの色替え
     * (ネットワークにはとくに関係ない但し表示内容には影響あるはず)
     */
    private void RefreshPageSwitches()
    {

        //アニメと色を切り替える
        for (Int32 index = currentYear; index >= startYear; index--)
        {
            Int32 index_rev = (index - startYear);

            if (year == index)
            {
                this.objSwitches[index_rev][0].SetActive(false);            //通常
                this.objSwitches[index_rev][1].SetActive(true);             //選状態オブジェクトを出す
            }
            else
            {
                this.objSwitches[index_rev][0].SetActive(true);             //通常
                this.objSwitches[index_rev][1].SetActive(false);            //選状態オブジェクトを出す
            }
        }
    }

    // 「戻る」ボタンの処理
    public void OnPushButton(String name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_ChronologyCancel();
        }
        else if (name == "LeftButton")
        {
            // The dots run from startYear at the right to newer years at the left, so LeftButton
            // steps forward to the following year and RightButton steps back to the preceding one.
            StartCoroutine(this.NextPage());
        }
        else if (name == "RightButton")
        {
            StartCoroutine(this.PrevPage());
        }
    }

    /**
     *  足りない年情報読み込み
     */
    protected IEnumerator LoadMissingChronoData()
    {       
        // 何回も回す
        for (Int32 i = currentYear; i >= startYear; i--)
        {
            // Each year from currentYear down to startYear that has no key is requested in turn.
            // Each request waits for the previous one to finish.
            if (!cChronoDataIndex.ContainsKey(i))
            {
                AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetChronology, NetworkReceiveData_GetChronology>(new NetworkSendData_GetChronology(i)));
                yield return async.WaitEnd();
                if (async.isSuccess)
                {
                    // 通信結果を読み出す
                    AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology>;
                    // New entries are appended after the slots already filled.
                    Int32 valid = this.arChronoData.ValidCount();
                    ChronoData[] arData = new ChronoData[result.recieveData.chrono.Length];
                    arData = SavedBaseDataExtension.RecieveData(arData, result.recieveData.chrono);
                    // The reply is copied only when the buffer has more room than needed. For
                    // example, with a length of 2048, 100 slots filled and 30 new entries, 2048 >
                    // 130, so slots 100 to 129 are filled; otherwise the reply is dropped.
                    if ((this.arChronoData.Length) > (arData.Length + valid))
                    {
                        arData.CopyTo(this.arChronoData, valid);
                    }
                    // The empty list marks the year as requested for this loop. IndexChronoData
                    // afterwards rebuilds the whole dictionary from the buffer contents.
                    cChronoDataIndex.Add(i, new List<Int32>());
                }
            }
        }
        IndexChronoData();
        this.Refresh();
    }

    /**
     * 前のページ
     */
    protected IEnumerator PrevPage()
    {
        // まずは参照する年を考える
        Int32 newYear = ((year - 1) >= startYear ? year - 1 : DateTime.Now.Year);

        // When the range holds a single year, newYear equals year and nothing happens.
        if (year != newYear)
        {
            year = newYear;
            if (!cChronoDataIndex.ContainsKey(year))
            {
                AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetChronology, NetworkReceiveData_GetChronology>(new NetworkSendData_GetChronology(year)));
                yield return async.WaitEnd();
                if (async.isSuccess)
                {
                    // 通信結果を読み出す
                    AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology>;
                    Int32 valid = this.arChronoData.ValidCount();
                    ChronoData[] arData = new ChronoData[result.recieveData.chrono.Length];
                    arData = SavedBaseDataExtension.RecieveData(arData, result.recieveData.chrono);
                    if ((this.arChronoData.Length) > (arData.Length + valid))
                    {
                        arData.CopyTo(this.arChronoData, valid);
                    }

                    // The appended entries sit at new positions, so the index has to be rebuilt
                    // before Refresh reads it.
                    IndexChronoData();
                }
            }
            // Refresh also runs when the request fails; the year then has no key, and the list is
            // left empty.
            this.Refresh();
        }
    }

    /**
     * 次のページ
     */
    protected IEnumerator NextPage()
    {
        // まずは参照する年を考える
        Int32 newYear = ((year + 1) <= DateTime.Now.Year ? year + 1 : startYear);

        if (year != newYear)
        {
            year = newYear;
            if (!cChronoDataIndex.ContainsKey(year))
            {
                AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetChronology, NetworkReceiveData_GetChronology>(new NetworkSendData_GetChronology(year)));
                yield return async.WaitEnd();
                if (async.isSuccess)
                {
                    // 通信結果を読み出す
                    AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology>;
                    Int32 valid = this.arChronoData.ValidCount();
                    ChronoData[] arData = new ChronoData[result.recieveData.chrono.Length];
                    arData = SavedBaseDataExtension.RecieveData(arData, result.recieveData.chrono);
                    if ((this.arChronoData.Length) > (arData.Length + valid))
                    {
                        arData.CopyTo(this.arChronoData, valid);
                    }

                    IndexChronoData();
                }
            }
            this.Refresh();
        }
    }

    /**
     *  通信して履歴情報を貰ってくる
     */
    public IEnumerator GetChronoData()
    {

        // Before any reply arrives, currentYear is still the device's year, so that is the year
        // requested.
        Int32 requestYear = currentYear;

        AsyncProcess async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetChronology, NetworkReceiveData_GetChronology>(new NetworkSendData_GetChronology(requestYear)));
        yield return async.WaitEnd();
        if (async.isSuccess)
        {
            // 通信結果を読み出す
            AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology> result = async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetChronology>;

            // The pager is built from the server's start and end years only while hasPager is
            // false; CreatePager then sets it to true.
            if (!hasPager)
            {
                startYear = result.recieveData.nStartYear;
                currentYear = result.recieveData.nEndYear;
                CreatePager();
            }
    

            // 通信おわったら表示切り替えボタンを隠す
            GameObject objDisplaySwitch = base.gameObject.FindFromNameInChildWithCache("DisplayMode", ref this.objDisplaySwitch);	// 表示切り替えボタン
            // The display-mode button is hidden only after a successful reply.
            objDisplaySwitch.SetActive(false);

			if(arChronoData == null)
			{
				// The 2048-slot buffer is allocated on the first successful reply and reused by
				// every later fetch.
				arChronoData = new ChronoData[2048];
			}
            ChronoData[] arData = SavedBaseDataExtension.RecieveData(arChronoData, result.recieveData.chrono);
            if ((this.arChronoData.Length) > (arData.Length + this.arChronoData.ValidCount()))
            {
                arData.CopyTo(this.arChronoData, 0);
            }

            // Indexing and refreshing follow the copy, so the list shows the newest year's
            // entries.
            IndexChronoData();
            this.Refresh();
        }
    }

    /**
     * リストアイテムの高さ設定。
     * テキストの行数によって項目下部の空白調整
     * ※基本サイズは２行として調整　prefab調整で変える場合は見直し*/
    public void SetChronoItemHeight(GameObject objItem, string msg)
    {
        // Counts the line breaks; a three-line message has 2 matches, so line_cnt + 1 = 3 lines.
        int line_cnt = new Regex(Regex.Escape("\n")).Matches(msg).Count;

        // A ref local, so the assignment below writes straight into the component's size field.
        ref Vector2 size = ref objItem.GetComponentInChildren<KTUIDrawWindow>().size;
        // The prefab height is for two lines; each line beyond two adds half of it, so 3 lines give
        // one and a half times the height.
        size.y = size.y * Math.Max(2, line_cnt + 1) / 2f;
    }

    /** ヘルプ説明文を返す
     */
    public override string GetHelpMessage()
    {
        return "あなたのこれまでの活動を振り返ります。".Localize();
    }


    public IEnumerator SetAreaImage(GameObject objItem, Int32 areaID, Boolean isClear)
    {
        // Looks up the map still of the area given by the entry's param, in its cleared or
        // uncleared form, and polls every frame until loading finishes before assigning the sprite
        // to the child named "Image".
        var texture = DungeonStillReader.Instance.Get(ConstData.Instance.dungeonCategory[areaID].nMapStillID, isClear);
        while (!texture.isFinish)
        {
            yield return null;
        }

        objItem.FindFromNameInChild("Image").GetComponent<SpriteRenderer>().sprite = texture.resource;

    }

}
