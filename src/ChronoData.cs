/*
 * Records one chronology entry, made of an id into ConstData's chronology table, an integer
 * parameter and a timestamp, as received from the server. It builds its display text by formatting
 * the table's explanation string.
 */
using System;

[System.Serializable]
public class ChronoData : SavedBaseData{

	public class NetworkData : NetworkData_Base
	{
        public int id;
        public int pa;
        public string tm;
        public NetworkData() { }
	}

	public int		id;
	public int		param;
	public DateTime	date;



	public ChronoData(){
		id = 0;
		param = 0;
        date = DateTime.Now;
	}

	public override bool isValid ()
	{
		return (this != null && id > 0);
	}
	/// <summary>
	/// Reads and writes nothing, so only RecieveData fills this object.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
	return this;
	}

    public override SavedBaseData RecieveData(NetworkData_Base _data)
    {
        NetworkData data = _data as NetworkData;

        id = data.id;
        param = data.pa;

        date = GameFuncs.DateTimeParse(data.tm);

        return this;
    }

	public string GetMsg(){
		// How param is read depends on nCondition: a player index for 6, a dungeon category index
		// for 1 and 3, and a dungeon sub index for 2. Condition 14 formats with the local player's
		// name, and any other condition returns strExplain unformatted.
		ConstChronologyData chrono = ConstData.Instance.chronologyData [id];
		string retVal = chrono.strExplain;

		switch(chrono.nCondition){
		case 6:	//ユーザーがロード
			ConstPlayerData player = ConstData.Instance.playerData[param];
			retVal = string.Format(chrono.strExplain, player.name);
			break;
		case 14:	//2者間勝利
			retVal = string.Format (chrono.strExplain, GameData.Instance.selfData.name);
			break;
		case 1:	//ダンジョンカテゴリー クリア
		case 3:	//ダンジョンカテゴリー 制覇
			retVal = string.Format(chrono.strExplain, ConstData.Instance.dungeonCategory[param].name);
			break;
		case 2:	//ダンジョンサブ クリア
			ConstDungeonSub sub = ConstData.Instance.dungeonSub[param];
			retVal = string.Format(chrono.strExplain, sub.category.name, sub.name);
			break;
		}

		return retVal;
	}

}
