/// <summary>
/// Replays a recorded battle. StartPlay stores the check data and loads its saved control string
/// into a new BattleControlRecord. Each SetTurnData call then hands the record the current turn's
/// moves and advances the turn counter.
/// </summary>
public class BattleReplayLog : BattleReplayInterface
{
    public BattleData.BattleCheckData checkData;
    public BattleControlRecord controlRecord;
    public int nTurn;

    public BattleReplayLog()
    {

    }

	//再生中かどうかを返す
	public bool isPlaying
	{
		get
		{
			return (checkData != null);
		}
	}
	//記録中かどうかを返す
	public bool isRecording
	{
		get
		{
			return (false);
		}
	}
	//バージョン
	public int version
	{
		get
		{
			return 10500;
		}
	}
	//有効かどうかを返す
	public bool isValid()
	{
		return (checkData != null);
	}

    //再生開始
    public void StartPlay(BattleData.BattleCheckData data)
    {
        checkData = data;

        controlRecord = new BattleControlRecord();
        controlRecord.SetSaveString(data.cr);

        nTurn = 0;
    }
    //毎ターンデータをセット
    public void SetTurnData()
    {
        // Needs StartPlay to have created controlRecord first; turns are fed in order starting
        // from 0.
        controlRecord.SetMoveData(nTurn);
        ++nTurn;
    }
}
