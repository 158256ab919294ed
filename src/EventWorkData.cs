/*
 * Holds multiplayer event progress received from the server. nMulti_LockFormation's nonzero prefix
 * gives the number of cleared stages, which ConstDungeonDetail uses to pick the raid dungeons
 * allowed. Its values are also searched to tell whether a formation index is locked.
 */
using UnityEngine;

public class EventWorkData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public int mtds;
		public int[] mtl;

		public NetworkData() {}
	}

	private const int DEFAULT_LOCK_FORMATION_ARRAY = 5;

	public int nMulti_DungeonSub;
	public int[] nMulti_LockFormation;

	public EventWorkData()
	{
		nMulti_LockFormation = new int[ EventWorkData.DEFAULT_LOCK_FORMATION_ARRAY ];

		Clear();
	}

	public void Clear()
	{
		nMulti_DungeonSub = 0;
		nMulti_LockFormation.Fill<int>( 0 );
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		nMulti_DungeonSub = data.mtds;

		// ここは一度規定値数で初期化
		nMulti_LockFormation.Fill<int>( 0 );

		// サーバ値がいるなら、配列を伸ばして更新
		if ( data.mtl != null )
		{
			// 配列拡張
			if ( this.nMulti_LockFormation.Length < data.mtl.Length )
			{
				// The array only grows here; a shorter server array keeps the larger existing
				// length.
				this.nMulti_LockFormation = new int[data.mtl.Length];
				this.nMulti_LockFormation.Fill<int>( 0 );
			}

			for( int i = 0; i < data.mtl.Length; i++ )
			{
				this.nMulti_LockFormation[i] = data.mtl[i];
			}
		}

		return this;
	}

	public int GetClearedStageNum()
	{
		// Counts leading nonzero entries, e.g. {3, 1, 0, 2, 0} gives 2; a full array gives its
		// length.
		for ( int i = 0; i < nMulti_LockFormation.Length; i++ )
		{
			if ( nMulti_LockFormation[i] == 0 )
			{
				return i;
			}
		}

		return nMulti_LockFormation.Length;
	}

	public bool IsLockedFormation(int nIndex)
	{
		for( int translateId = 0; translateId < this.nMulti_LockFormation.Length; translateId++ )
		{
			// Stored values are 1-based, so index 2 is locked when any entry equals 3.
			if ( this.nMulti_LockFormation[ translateId ] == nIndex + 1 )
			{
				return true;
			}
		}

		return false;
	}

}
