using UnityEngine;

/// <summary>
/// Holds one login bonus reward: its type plus three integer parameters. These are filled from the
/// server's tp, n1, n2 and na fields or read and written through RWInside. A new instance has type
/// None, so isValid is false until real data arrives.
/// </summary>
public class LoginBonusOne : SavedBaseData
{
	// 通信用データクラス
	public class NetworkData : NetworkData_Base
	{
		public int tp;
		public int n1;
		public int n2;
		public int na;

		public NetworkData() : base() {}
	};

	public ConstSponsorData.RewardType type;
	public int nParam1;
	public int nParam2;
	public int nParam1Add;

	public LoginBonusOne() : base()
	{
		type = ConstSponsorData.RewardType.None;
		nParam1 = 0;
		nParam2 = 0;
		nParam1Add = 0;
	}

	/// <summary>
	/// 存在するデータならTRUE
	/// </summary>
	public override bool isValid()
	{
		if(this == null || type == ConstSponsorData.RewardType.None)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 読み込みと書き込みを選べる
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Reads and writes share this one sequence, so fields must stay in this order or saved
		// data will load into the wrong members.
		this.type = (ConstSponsorData.RewardType)data.RW_MSU((int)this.type);
		this.nParam1 = data.RW_MSU(this.nParam1);
		this.nParam2 = data.RW_MSU(this.nParam2);
		this.nParam1Add = data.RW_MSU(this.nParam1Add);

		return this;
	}

	/// <summary>
	/// サーバからの受信データを保存
	/// </summary>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		LoginBonusOne.NetworkData data = _data as LoginBonusOne.NetworkData;

		this.type = (ConstSponsorData.RewardType)data.tp;
		this.nParam1 = data.n1;
		this.nParam2 = data.n2;
		this.nParam1Add = data.na;

		return this;
	}
}
