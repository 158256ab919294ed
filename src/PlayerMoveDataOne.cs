/*
 * Describes one move on a 3x3 grid. A move shifts one row (Horizon) or one column (Vertical) by
 * nDir*nDist with wraparound, or is a RecordLog whose nLine packs a full position map. RWInside
 * saves and loads it as one byte, plus the packed value for RecordLog. GetPos and GetPosWithAnime
 * compute where a cell's occupant ends up, and IsMovePos tests whether a cell is affected. The
 * true and false operators make a null or None move test as false, so a move can be used directly
 * in a condition.
 */
using UnityEngine;

public class PlayerMoveDataOne:SavedBaseData
{
	//---------------------------------------------------------
	public enum MoveType {
		None = 0,
		// １か８
		Horizon,
		// ２か６
		Vertical,

		RecordLog,
	}

	// 移動タイプ（ここでは上下左右の事）
	public MoveType type;

	public int nLine;

	// 移動量（上下左右どちらか）
	public int nDir;

	// 移動量 
	public int nDist = 1;

	public PlayerMoveDataOne() {
		type = MoveType.None;
	}

	/// <summary>
	/// Packs a move into one byte: bit 7 Horizon, bit 6 negative direction, bits 5-2 the type, bits
	/// 1-0 the line. A RecordLog move adds its nLine after the byte.
	/// </summary>
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		if( data.isWrite == true ){
			// byteの一番上のビットがHorizonかどうか
			// ２番目のビットが-1かどうか
			// byteの５４３２のビットがtype
			// byteの１０のビットが列番号
			byte b = 0;
			if(type == MoveType.Horizon) {
				b |= 0x80;
			}

			if(nDir < 0) {
				b |= 0x40;
			}

			// ビットを左にシフトして
			b |= (byte)(((int)type & 0x0F) << 2);
			// 右端２ビットに配列に追加
			b |= (byte)(nLine & 0x03);
			
			data.RW(b);
		} else {
			// nDist is not stored, so a loaded move keeps its default of 1.
			byte b = data.RW((byte)0);

			// MoveTypeをセット
			if((b & 0x80) != 0) {
				type = MoveType.Horizon;
			}
			else {
				type = MoveType.Vertical;
			}

			// nDirをセット
			if((b & 0x40) != 0) {
				nDir = -1;
			}
			else {
				nDir = 1;
			}

			// typeをセット
			int n = (b & 0x3C) >> 2;
			if(n != 0) {
				type = (MoveType)n;
			}

			// nLineをセット
			this.nLine = b & 0x03;
		}

		// A recorded move's nLine holds a whole permutation, so it follows the byte in full.
		if( type == MoveType.RecordLog ){
			// On read, this replaces the two-bit nLine taken from the byte.
			nLine = (int)data.RW_MS( (uint)nLine );
		}

		return this;
	}

	/// <summary>
	/// nDist is not copied, so the copy moves by the default 1.
	/// </summary>
	public PlayerMoveDataOne Duplicate(){
		PlayerMoveDataOne dataPP = new PlayerMoveDataOne();
		dataPP.type = type;
		dataPP.nLine = nLine;
		dataPP.nDir = nDir;
		return dataPP;
	}

	// nullかどうかだと移動できない行動になるので、
	// Typeを見る
	public static bool operator true(PlayerMoveDataOne data)
	{
		if(data != null && data.type != MoveType.None) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Must stay the exact opposite of operator true; C# requires the pair.
	/// </summary>
	public static bool operator false(PlayerMoveDataOne data)
	{
		if(data != null && data.type != MoveType.None) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// data must be non-null. Equal type and line but a differing nDir counts as reverse; nDist is
	/// not compared.
	/// </summary>
	public bool IsReverse(PlayerMoveDataOne data) {
		if(type == data.type &&
		   nLine == data.nLine &&
		   nDir != data.nDir ) {
			return true;
		}

		return false;
	}


	// 次に移動した場合のポジションを返す。
	// このキャラクターの位置を引数で入力すると、次に移動した時にどこに行くかを見る。
	// なので、色々と引数が分かりにくいかもしれない。
	public PlayerPosID GetPos(PlayerPosID pos) {
		int x;
		int y;
		GetPos(out x, out y, pos.x, pos.y);
		return new PlayerPosID(x,y);
	}

	// 上のGetPosと同じ。
	public void GetPos(out int x, out int y, int xOrg, int yOrg) {
		GetPosWithAnime(out x, out y, ref xOrg, ref yOrg, true);
	}

	public bool IsMovePos(int x, int y) {
		switch(type) {
		case MoveType.Horizon:
			// 移動する行番号が入っているか？
			if(y == nLine) {
				return true;
			}
			break;
		case MoveType.Vertical:
			// 移動する行番号が入っているか？
			if(x == nLine) {
				return true;
			}
			break;
		case MoveType.RecordLog:
			// A recorded cell counts as moving when its mapped position differs from where it is.
			if(GetPos(new PlayerPosID(x,y)) != new PlayerPosID(x,y)) {
				return true;
			}
			break;
		}
		
		return false;
	}

	//---------------------------------------------------------
	// アニメーション用

	// ローカル位置での移動先を表示する為に、文字列を返す（表示含む）
	public override string ToString () {
		string strMove = string.Empty;

		switch(type) {
		case MoveType.Horizon:
			switch(this.nLine) {
			case 0:
				strMove += StringExtension.Localize("後列");
				break;
			case 1:
				strMove += StringExtension.Localize("中列");
				break;
			case 2:
				strMove += StringExtension.Localize("前列");
				break;
			}

			if(this.nDir > 0) {
				strMove += "右" + nDir;
			}
			else {
				strMove += "左" + -nDir;
			}

			break;
		case MoveType.Vertical:
			{
				switch(this.nLine) {
				case 0:
					strMove += StringExtension.Localize("左列");
					break;
				case 1:
					strMove += StringExtension.Localize("中列");
					break;
				case 2:
					strMove += StringExtension.Localize("右列");
					break;
				}

				if(this.nDir > 0) {
					strMove += "前" + nDir;
				}
				else {
					strMove += "後" + -nDir;
				}
			}

			break;

		case MoveType.RecordLog:
			strMove = "RecordLog";
			break;
		}

		return strMove;
	}


	// アニメ用にまとめておく
	// ついでに座標をループして、オーバーした時のアニメも完了させておく
	public void GetPosWithAnime(out int x, out int y, ref int xOrg, ref int yOrg, bool isLoop = true) {
		x = xOrg;
		y = yOrg;
		
		switch(type) {
		case MoveType.Horizon:
			// 移動する行番号が入っているか？
			if(y == nLine) {
				x += nDir * nDist;

				// x座標の画面外ループの計算
				if(isLoop == true) {
					if(x < 0) {									// 左にいき過ぎ
						x += 3;
						// Going left from x=0 with nDist 1 gives x=2 and xOrg=3, one step past the
						// right edge.
						xOrg = 3+nDist-1;					// ループ時の座標の計算
					}
					else if(x >= 3) {							// 右にいき過ぎ
						x -= 3;
						xOrg = -nDist;
					}
				}
			}
			break;
		case MoveType.Vertical:
			// 移動する行番号が入っているか？
			if(x == nLine) {
				y += nDir * nDist;

				// y座標の画面外ループの計算
				if(isLoop == true) {
					if(y < 0) {									// 上にいき過ぎ
						y += 3;
						yOrg = 3+nDist-1;					// ループ時の座標の計算
					}
					else if(y >= 3) {							// 下にいき過ぎ
						y -= 3;
						yOrg = -nDist;
					}
				}
			}
			break;

		case MoveType.RecordLog:
			// nLine is unpacked into nine entries indexed by a cell's int form; the entry found
			// for the current cell becomes the destination. xOrg and yOrg are left unchanged.
			byte[] aPos = new byte[9];
			BattleControlRecord.UInt2Work(aPos,(uint)nLine);

			PlayerPosID posN = new PlayerPosID(aPos[(int)new PlayerPosID(x,y)]);
			x = posN.x;
			y = posN.y;
			break;
		}
	}

	public static PlayerMoveDataOne CreateRecordLog(uint uData) {
		PlayerMoveDataOne dataPM = new PlayerMoveDataOne();
		dataPM.type = MoveType.RecordLog;
		dataPM.nDir = 0;
		dataPM.nLine = (int)uData;
		return dataPM;
	}

	// 移動量の入ったDataに変換する関数
	public static PlayerMoveDataOne Create(int x, int y, int nDir){
		PlayerMoveDataOne data = new PlayerMoveDataOne();
		data.type = MoveType.None;
		data.nDir = 0;
		data.nLine = 0;

		// dirから型を取得
		switch(nDir) {
		case 0:		data.type = MoveType.Vertical;	data.nDir = 1; data.nLine = x; break;
		case 1:		data.type = MoveType.Horizon;	data.nDir = 1; data.nLine = y; break;
		case 2:		data.type = MoveType.Vertical;	data.nDir = -1; data.nLine = x; break;
		case 3:		data.type = MoveType.Horizon;	data.nDir = -1; data.nLine = y; break;
		default:	return null;
		}
		
		return data;
	}

}
