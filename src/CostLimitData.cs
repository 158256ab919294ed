/*
 * Holds four per-cost expiry counters, filled either from the server's NetworkData through
 * RecieveData or from saved bytes through RWInside. It answers whether any cost slot, or one given
 * slot, is flagged. A counter above zero marks its slot, while zero means nothing expires, which
 * the constructor and ClearExpiredAll both restore.
 */
using System;

// Cost制限データクラスのみ切り出し
public class CostLimitData : SavedBaseData
{
	//
	// メンバ変数
	//
	public int nCostExpire1;			// 【制限期間残時間(Cost1専用)】 

	public int nCostExpire2;			// 【制限期間残時間(Cost2専用)】 

	public int nCostExpire3;			// 【制限期間残時間(Cost3専用)】 

	public int nCostExpire4;			// 【制限期間残時間(Cost4専用)】 
	

	//
	// メソッド
	//
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CostLimitData() : base() 
	{
		nCostExpire1	= 0;
		nCostExpire2	= 0;
		nCostExpire3	= 0;
		nCostExpire4	= 0;
	}

	/// <summary>
	/// ReadWrite
	/// </summary>
	/// <param name="data"></param>
	/// <param name="param"></param>
	/// <returns>自身のクラスを返却</returns>
	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		// The four counters are read or written in this fixed order, so the save layout depends on
		// it; swapping two lines would load each value into the other slot.
		nCostExpire1 = data.RW_MSU(nCostExpire1);
		nCostExpire2 = data.RW_MSU(nCostExpire2);
		nCostExpire3 = data.RW_MSU(nCostExpire3);
		nCostExpire4 = data.RW_MSU(nCostExpire4);

		return this;
	}
	
	/// <summary>
	/// 受け取ったデータをメンバにコピー
	/// </summary>
	/// <param name="data">受け取ったデータ</param>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// _data must be a CostLimitData.NetworkData; any other type makes the as-cast yield null
		// and the next line throw.
		NetworkData data = _data as NetworkData;
		nCostExpire1 = data.ce1;
		nCostExpire2 = data.ce2;
		nCostExpire3 = data.ce3;
		nCostExpire4 = data.ce4;

		return this;
	}

	/// <summary>
	/// 削除されるコストが何か1つでもあるかチェック
	/// </summary>
	/// <returns></returns>
	public bool HasExpiredCost()
	{
		// True when the four counters add up to more than zero, e.g. 0, 0, 5 and 0 give 5, so the
		// result is true.
		return (nCostExpire1 + nCostExpire2 + nCostExpire3 + nCostExpire4) > 0;
	}

	/// <summary>
	/// 有効期限で削除されるコストかチェック
	/// </summary>
	public bool IsExpired(int nIndex)
	{
		// nIndex is one-based, 1 to 4; any other value, including 0, returns false.
		switch (nIndex)
		{
		case 1: return 0 < nCostExpire1;
		case 2: return 0 < nCostExpire2;
		case 3: return 0 < nCostExpire3;
		case 4: return 0 < nCostExpire4;
		default: return false;
		}
	}

	/// <summary>
	/// すべてのコスト有効期限削除情報をクリアする
	/// </summary>
	public void ClearExpiredAll()
	{
		nCostExpire1 = 0;
		nCostExpire2 = 0;
		nCostExpire3 = 0;
		nCostExpire4 = 0;
	}


	//
	// 公開クラス
	//
	
	/// <summary>
	/// データ送受信用のクラス
	/// </summary>
	public new class NetworkData : NetworkData_Base
	{
		public int ce1;
		public int ce2;
		public int ce3;
		public int ce4;
		
		public NetworkData() : base() 
		{}
	}
}
