using UnityEngine;

// WeaponCategory table

public class ConstWeaponCategory : ConstBaseData
{
	// ﾒﾝﾊﾞｰｵﾌﾞｼﾞｪｸﾄ
	public string	name	{ get; set; }		// ｶﾃｺﾘｰ名


	// 初期化
	public ConstWeaponCategory()
	{
		name = string.Empty;
	}


	// データの読み書きを行う
	protected override bool RW(DataRW data)
	{
		// id is written through the uint overload, followed by name.
		id		= (int)data.RW_MS((uint)id);
		name	= data.RW(name);

		// 正常に終了
		return true;
	}
}
