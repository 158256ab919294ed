using UnityEngine;

#if (!UNITY_EDITOR && UNITY_PSP2)
using CallBackType = SceDialogSimple.MenuCallBack;
#else
using CallBackType = System.Object;
#endif

public class ConsumableData : SavedBaseData
{
	public ConsumableData()
	{
		nID			= 0;
		nNum		= 0;
		bFavorite	= false;
	}

	public int nID
	{
		get;
		set;
	}

	public int nNum
	{
		get;
		set;
	}

	public bool bFavorite
	{
		get;
		set;
	}

	/// <summary> アイコン化 </summary>
	public int iconID
	{
		get { return ( consumable.nKind );		 }
	}

	public string name
	{
		get { return ( consumable.name );   }
	}

	public string detail
	{
		get { return ( consumable.strExplain );   }
	}

	public ConstConsumablesData consumable
	{
		set
		{
			if( value == null )
			{
				nID	= 0;
			}
			else
			{
				nID	= value.id;
			}
		}
		get
		{
			if( nID != __nID_bak )
			{
				__nID_bak		= nID;
				__consumable_bak	= nID <= 0 ? null : ConstData.Instance.consumablesData[nID];
			}
			return ( __consumable_bak );
		}
	}

	private int						__nID_bak			= 0;
	private ConstConsumablesData	__consumable_bak	= null;

	protected override SavedBaseData RWInside( DataRW data, System.Object param )
	{
		nID			= (int)data.RW_MS((uint)nID);
		nNum		= (int)data.RW_MS((uint)nNum);
		bFavorite	= data.RW( bFavorite );

		return ( this );
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData	data	= _data as NetworkData;
		ConsumableData	out_data	= new ConsumableData();
		out_data.nID		= data.id;
		out_data.nNum		= data.nm;
		out_data.bFavorite	= data.fv;
		return(out_data);
	}

	public class NetworkData : NetworkData_Base
	{
		public NetworkData()
		{
			id		= 0;
			nm		= 0;
			fv		= false;
		}
		
		public int   id;
		public int   nm;
		public bool  fv;
	}
}
