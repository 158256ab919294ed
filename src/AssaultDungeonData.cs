/*
 * Holds one assault event received from the server and turns it into an event dungeon entry for
 * listing. RecieveData fills the event ID, image ID, start and end times and display flag. isValid
 * checks that the event has an ID and that the current local time falls inside its window.
 * CreateEventDungeonDataOne builds the entry from these fields and the constant assault-dungeon
 * table.
 */
using UnityEngine;
using System;

public class AssaultDungeonData : SavedBaseData
{
    public class NetworkData : NetworkData_Base
    {
        public int id;
        public int wid;
        public NetworkDateTime.NetworkData start;
        public NetworkDateTime.NetworkData end;
        public int show;
    }

    public AssaultDungeonData()
        : base()
    {
        nEventID = 0;
        nWebID = 0;
        // The date objects are created once here, and RecieveData writes into these same
        // instances, since their setters are private.
        dStart = new NetworkDateTime();
        dEnd = new NetworkDateTime();
        nShow = 0;
    }

    public int nEventID;       // アサルトイベントID
    public int nWebID;         // WEB画像ID
    public NetworkDateTime dStart { get; private set; }     // 開始日時
    public NetworkDateTime dEnd { get; private set; }       // 終了日時
    public int nShow;           // 重要なので即日反映：0, 2週間後反映(更新で表示だけ許可):1

    public override bool isValid()
	{
        // True only for a positive event ID with a start at or before now and an end strictly
        // after now, so an event ending exactly now is already invalid.
        return(
            (this != null) &&
            (nEventID > 0) &&
            (dStart.Actual <= DateTime.Now) && (DateTime.Now < dEnd.Actual)
            );
	}

    public override SavedBaseData RecieveData(NetworkData_Base _data)

    {
        NetworkData data = _data as NetworkData;
        nEventID = data.id;
        nWebID = data.wid;
        dStart.RecieveData(data.start);
        dEnd.RecieveData(data.end);
        nShow = data.show;
        return this;
    }

    /// <summary>
    /// データ更新に必要なデータセットを用意
    /// </summary>
    /// <returns></returns>
    public EventDungeonDataOne CreateEventDungeonDataOne()
    {
        if (!isValid())
        {
            return null;
        }

        ConstAssaultDungeon constAssault = ConstData.Instance.assaultDungeon[nEventID];
        if (constAssault == null)
        {
            return null;
        }

        EventDungeonDataOne dataOne = new EventDungeonDataOne();
        dataOne.name = constAssault.name;
        dataOne.nEventID = nEventID;
        dataOne.dungeonType = EventDungeonDataOne.DungeonType.AssaultEvent;
        dataOne.bannerID = constAssault.nBannerID;
        dataOne.nSortID = constAssault.nSort;
        // Remaining seconds are truncated to int, so an end two hours from now gives 7200.
        dataOne.SetRemainTime((int)(dEnd.Actual - DateTime.Now).TotalSeconds);

        return dataOne;
    }



}
