/*
 * Constant-table record that pairs an ID with a resource name, moved through DataRW by RW in that
 * order.
 */
using UnityEngine;

/// <summary>
/// エフェクト再生テストに使用するリソース名表示データ規格
/// </summary>
public class ConstDebugEffectResourceName : ConstBaseData
{
	public string name = string.Empty;

	// データ読み書き
	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);

		return true;
	}
}
