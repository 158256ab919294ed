///////////////////////////////////////////////////////////////////////////////////////////////////
// プレイヤー全員の移動データ
///////////////////////////////////////////////////////////////////////////////////////////////////
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class PlayerMoveData : SavedBaseData
{
	public PlayerMoveData()
	{
		// Fixed capacity of 100 moves; moveDataNum counts the used prefix of the array, and Add
		// refuses to grow past it.
		this.moveData	= new PlayerMoveDataOne[100];
		this.moveDataNum= 0;
	}
	
	public PlayerMoveDataOne[]	moveData{ get; set; }
	public int					moveDataNum{ get; set; }

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		SaveDataRWStatus status = param as SaveDataRWStatus;
		// Moves are handled only for the two battle-turn kinds of data; for any other status
		// nothing is read or written and the object comes back unchanged.
		if( status.isBattleTurnData() ||
			status.isBattleProgressAfterTurnData() ){//バトルターンデータ or　バトルターン後進行データでのみ使用する
			//位置情報
			this.moveDataNum = (int)(data.RW_MS( (uint)this.moveDataNum ));
			// The count is handled first because this call takes it as the number of entries to
			// process.
			this.moveData    = SavedBaseDataExtension.RW<PlayerMoveDataOne>( this.moveData, data, param, this.moveDataNum, true, true );

		}
		return this;
	}

	public PlayerMoveData Duplicate()
	{
		// A deep copy: each used entry is duplicated, so the copy shares no move objects with this
		// list.
		PlayerMoveData ret = new PlayerMoveData ();

		ret.moveDataNum = this.moveDataNum;
		for (int i = 0; i < this.moveDataNum; ++i) {
			ret.moveData [i] = this.moveData [i].Duplicate ();
		}
		return ret;
	}

	public void Clear()
	{
		// Only resets the count; old entries stay in the array until Add overwrites them.
		this.moveDataNum = 0;
	}
	
	public bool Add( PlayerMoveDataOne data, bool isAdd=true )
	{
		if (data) {
			// すでにある移動を打ち消す移動なら減算だけして追加しない
			if( this.moveDataNum > 0 )
			{
                // A move that undoes the last stored one cancels it instead of being stored, e.g.
                // with two moves held, the reverse of the second drops the count to one. With
                // isAdd false, the method only reports whether the move would be accepted and
                // changes nothing.
                if (this.moveData[this.moveDataNum - 1].IsReverse( data )) {
					if (isAdd) {
						this.moveDataNum--;
					}
					return true;
				}
			}
			
			if ( this.moveDataNum < 100 ) {
				if (isAdd) {
					this.moveData[ this.moveDataNum ] = data;
					this.moveDataNum++;
				}
				return true;
            }
        }
		return false;
	}

	/// <summary>
	/// Collects the cells of the 3x3 grid, as their original (x, y), that land outside the grid
	/// once all stored moves and then data's move are applied. Returns true if any do.
	/// </summary>
	public bool GetPosWipeOut( out Vector2[] xy, PlayerMoveDataOne data )
	{
		List<Vector2> ret=new List<Vector2>();
		
		for(int ypNum=0; ypNum<3; ypNum++) {
			for (int xpNum=0; xpNum<3; xpNum++) {
			
				//PlayerMoveDataを反映
				int xn, yn;
				GetPos(out xn, out yn, xpNum, ypNum);
				
				//アニメ計算を行う
				int xnAnime,ynAnime;
				// xn and yn are passed by ref, so afterwards they hold the position after data's
				// move; the animation outputs are not used here.
				data.GetPosWithAnime( out xnAnime, out ynAnime, ref  xn, ref  yn, true );
				
				if( xn<0 || yn<0 || xn>=3 || yn >=3 ) {
					ret.Add(new Vector2(xpNum, ypNum));
				}
			}
		}
		xy = ret.ToArray ();
		return ret.Count > 0;
	}
	
	//パネル名による座標設定
	public PlayerPosID GetPos( PlayerPosID pos )
	{
		int x, y;
		GetPos(out x, out y, pos.x, pos.y );
		return new PlayerPosID(x, y);
	}
	
	public void GetPos( out int x, out int y, int xOrg, int yOrg )
	{
		//PlayerMoveDataを反映
		x = xOrg;
		y = yOrg;
		// Moves apply in the order they were added, each one starting from the previous result.
		for(int moveNum=0; moveNum<this.moveDataNum; moveNum++)
		{
			this.moveData[ moveNum ].GetPos(out x, out y, x, y);
		}
	}
}
