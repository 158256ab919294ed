/// <summary>
/// 攻略情報 詳細 管理テーブル
/// </summary>
public class ConstGuideDetail : ConstBaseData
{
	public ConstGuideDetail()
	{
		title = string.Empty;
		text = string.Empty;
		imageID = 0;
		missionID = 0;
	}

	/// <summary>
	/// タイトル
	/// </summary>
	public string title
	{
		get;
		private set;
	}

	/// <summary>
	/// テキスト
	/// </summary>
	public string text
	{
		get;
		private set;
	}

	/// <summary>
	/// 画像のID
	/// </summary>
	public int imageID
	{
		get;
		private set;
	}

	/// <summary>
	/// リンク先（ミッションID）
	/// </summary>
	public int missionID
	{
		get;
		private set;
	}

	protected override bool RW(DataRW data)
	{
		// The order id, title, text, imageID, missionID is the record layout; keep it in step with
		// the table.
		id = data.RW_MSU(id);
		title = data.RW(title);
		text = data.RW(text);
		imageID = data.RW_MSU(imageID);
		missionID = data.RW_MSU(missionID);
		return(true);
	}
}
