/*
 * Constant-table record for a story chapter: ID, chapter text, name, event flag and script ID. RW
 * moves them in that sequence, which differs from the field order.
 */
using UnityEngine;

/// <summary>
/// 生成データ規格
/// </summary>
public class ConstStoryCapter : ConstBaseData
{
	public string name = string.Empty;
	public string capter;
	public bool isEvent;
	public int scriptID;
	
	// データ読み書き
	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU(id);
		capter = data.RW(capter);
		name = data.RW(name);
		isEvent = data.RW(isEvent);
		scriptID = data.RW_MSU(scriptID);
		
		return true;
	}
}
