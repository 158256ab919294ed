/*
 * Constant-table record for a story event, holding a chapter reference and five script IDs. The
 * capter property resolves capterID through ConstData and caches the result until the ID changes;
 * an ID of zero or less gives null.
 */
using UnityEngine;

/// <summary>
/// 生成データ規格
/// </summary>
public class ConstStoryEvent : ConstBaseData
{
	public const int NUM_SCRIPT = 5; 

	public string name = string.Empty;
	public int capterID;
	private int __capterID_bak = 0;
	private ConstStoryCapter __capter_bak = null;
	public int[] scriptID;
	
	// コンストラクタ
	public ConstStoryEvent()
	{
		this.name = string.Empty;
		this.scriptID = new int[NUM_SCRIPT];
		ValueExtension.Fill(this.scriptID, 0, 0);
	}
	
	// エピソードデータ取得
	public ConstStoryCapter capter
	{
		get
		{
			if (capterID != __capterID_bak)
			{
				__capterID_bak = capterID;
				__capter_bak = capterID <= 0 ? null : ConstData.Instance.storyCapter[capterID];
			}
			return __capter_bak;
		}
	}
	
	// データ読み書き
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		capterID = data.RW_MSU(capterID);
		name = data.RW(name);
		
		// RW writes into scriptID in place, so the array built in the constructor must keep
		// NUM_SCRIPT entries.
		for (int i = 0; i < NUM_SCRIPT; i++)
		{
			scriptID[i] = data.RW_MSU(scriptID[i]);
		}
		
		return true;
	}
}
