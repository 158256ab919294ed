/// <summary>
/// 攻略情報 管理テーブル
/// </summary>
public class ConstGuideData : ConstBaseData
{
	/// <summary>
	///	条件数
	/// </summary>
	public const int CONDITION_NUM = 3;
	public ConstGuideData()
	{
		category = 0;
		sort = 0;
		link = 0;
		linkID = 0;
		newsID = 0;
		title = string.Empty;
		// Both arrays are allocated here because RW fills them in place and expects CONDITION_NUM
		// slots.
		condition = new int[CONDITION_NUM];
		conditionParam = new int[CONDITION_NUM];
	}

	/// <summary>
	/// カテゴリ
	/// </summary>
	public int category
	{
		get; 
		private set;
	}

	/// <summary>
	/// ソート
	/// </summary>
	public int sort
	{
		get;
		private set;
	}

	/// <summary>
	/// リンク先(0なら無し)
	/// </summary>
	public int link
	{
		get;
		private set;
	}

	/// <summary>
	///リンク先ID 
	/// </summary>
	public int linkID
	{
		get;
		private set;
	}

	/// <summary>
	/// お知らせID
	/// </summary>
	public int newsID
	{
		get;
		private set;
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
	/// 条件
	/// </summary>
	public int[] condition
	{
		get;
		private set;
	}

	/// <summary>
	/// 条件の生
	/// </summary>
	public int[] conditionParam
	{
		get;
		private set;
	}

	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		category = data.RW_MSU(category);
		sort = data.RW_MSU(sort);
		link = data.RW_MSU(link);
		linkID = data.RW_MSU(linkID);
		newsID = data.RW_MSU(newsID);
		title = data.RW(title);
		// Each condition and its parameter alternate in the data, so they are read as pairs rather
		// than as two whole arrays.
		for(int i = 0; i < CONDITION_NUM; i++)
		{
			condition[i] = data.RW_MSU(condition[i]);
			conditionParam[i] = data.RW_MSU(conditionParam[i]);
		}
		return(true);
	}
}
