/*
 * Packs a cell of a 3×3 formation grid into one byte as x + y × 3, so valid IDs are 0..8 and 0xff
 * marks an invalid position. The constructors, casts and x/y setters all pass through the same
 * range check. Neighbour, distance and listing helpers work on the x/y view. RWInside stores only
 * the single byte.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤーの位置ID構造体
/// </summary>
public struct PlayerPosID : SavedBaseStructInterface
{
    /// <summary>
    /// 無効な位置暗号用
    /// </summary>
    public static PlayerPosID InvalidPos = new PlayerPosID((byte)INVALID);

    //位置ID
    private byte posID;

    /// <summary>
    /// 列固定用
    /// </summary>
    public static PlayerPosID FrontLeft = new PlayerPosID(PlayerColumn.Left, PlayerLine.Front);
    public static PlayerPosID FrontMiddle = new PlayerPosID(PlayerColumn.Middle, PlayerLine.Front);
    public static PlayerPosID FrontRight = new PlayerPosID(PlayerColumn.Right, PlayerLine.Front);
    public static PlayerPosID MiddleLeft = new PlayerPosID(PlayerColumn.Left, PlayerLine.Middle);
    public static PlayerPosID MiddleMiddle = new PlayerPosID(PlayerColumn.Middle, PlayerLine.Middle);
    public static PlayerPosID MiddleRight = new PlayerPosID(PlayerColumn.Right, PlayerLine.Middle);
    public static PlayerPosID BackLeft = new PlayerPosID(PlayerColumn.Left, PlayerLine.Back);
    public static PlayerPosID BackMiddle = new PlayerPosID(PlayerColumn.Middle, PlayerLine.Back);
    public static PlayerPosID BackRight = new PlayerPosID(PlayerColumn.Right, PlayerLine.Back);

    //ありえないID番付
    private const byte INVALID = 0xff;

    /// <summary>
    /// The numeric constructors keep only the low byte in the default unchecked context, so 259
    /// becomes 3; values 9 and above stay invalid.
    /// </summary>
    public PlayerPosID(byte p)
    {
        posID = p;
    }

    public PlayerPosID(char p)
    {
        posID = (byte)p;
    }

    public PlayerPosID(ushort p)
    {
        posID = (byte)p;
    }

    public PlayerPosID(short p)
    {
        posID = (byte)p;
    }

    public PlayerPosID(int p)
    {
        posID = (byte)p;
    }

    public PlayerPosID(uint p)
    {
        posID = (byte)p;
    }

    public PlayerPosID(PlayerPosID p)
    {
        posID = p.posID;
    }

    /// <summary>
    /// Out-of-range coordinates give INVALID instead of wrapping; x 2, y 1 give 5.
    /// </summary>
    public PlayerPosID(int x, int y)
    {
        if (x >= 0 && x < 3 && y >= 0 && y < 3)
        {
            posID = (byte)(x + (y * 3));
        }
        else
        {
            posID = INVALID;
        }
    }

    /// <summary>
    /// Same packing as the x/y constructor, using the enum values as coordinates.
    /// </summary>
    public PlayerPosID(PlayerColumn column, PlayerLine line)
    {
        int x = (int)column;
        int y = (int)line;

        if (x >= 0 && x < 3 && y >= 0 && y < 3)
        {
            posID = (byte)(x + (y * 3));
        }
        else
        {
            posID = INVALID;
        }
    }

    /// <summary>
    /// An invalid position reads as 255 on each axis; 5 reads as x 2, y 1.
    /// </summary>
    public int x
    {
        get { return isValid() ? posID % 3 : INVALID; }
        // The setter combines the new value with the current y. On an invalid position y reads as
        // 255, so the result stays invalid; use a constructor to make a fresh position.
        set { posID = Pos2PosID(value, this.y); }
    }
    public int y
    {
        get { return isValid() ? posID / 3 : INVALID; }
        set { posID = Pos2PosID(this.x, value); }
    }

    //列情報　enum型scriptとの相互性確保用
    public PlayerLine line
    {
        // Casts the raw y straight to the enum, so an invalid position gives (PlayerLine)255.
        get { return (PlayerLine)this.y; }
        set { this.y = (int)value; }
    }
    public PlayerColumn column
    {
        get { return (PlayerColumn)this.x; }
        set { this.x = (int)value; }
    }

    #region cast
    /// <summary>
    /// Casts expose or take the raw packed byte; casting to a number gives x + y × 3, not a
    /// coordinate.
    /// </summary>
    public static explicit operator int(PlayerPosID p)
    {
        return p.posID;
    }

    public static explicit operator uint(PlayerPosID p)
    {
        return p.posID;
    }

    public static explicit operator short(PlayerPosID p)
    {
        return p.posID;
    }

    public static explicit operator ushort(PlayerPosID p)
    {
        return p.posID;
    }

    public static explicit operator byte(PlayerPosID p)
    {
        return p.posID;
    }

    public static explicit operator char(PlayerPosID p)
    {
        return (char)p.posID;
    }

    public static explicit operator PlayerPosID(int p)
    {
        return new PlayerPosID(p);
    }

    public static explicit operator PlayerPosID(uint p)
    {
        return new PlayerPosID(p);
    }

    public static explicit operator PlayerPosID(short p)
    {
        return new PlayerPosID(p);
    }

    public static explicit operator PlayerPosID(ushort p)
    {
        return new PlayerPosID(p);
    }

    public static explicit operator PlayerPosID(byte p)
    {
        return new PlayerPosID(p);
    }

    public static explicit operator PlayerPosID(char p)
    {
        return new PlayerPosID(p);
    }

    #endregion cast


    #region Compare
    /// <summary>
    /// Equality compares only the packed byte, so all invalid positions compare equal.
    /// </summary>
    public static bool operator ==(PlayerPosID p1, PlayerPosID p2)
    {
        return p1.posID == p2.posID;
    }
    public static bool operator !=(PlayerPosID p1, PlayerPosID p2)
    {
        return p1.posID != p2.posID;
    }
    public static bool operator ==(PlayerPosID p1, byte p2)
    {
        return p1.posID == p2;
    }
    public static bool operator !=(PlayerPosID p1, byte p2)
    {
        return p1.posID != p2;
    }
    public static bool operator ==(byte p1, PlayerPosID p2)
    {
        return p1 == p2.posID;
    }
    public static bool operator !=(byte p1, PlayerPosID p2)
    {
        return p1 != p2.posID;
    }
    #endregion Compare

    /// <summary>
    /// 無効化
    /// </summary>
    public void Invalid() { posID = INVALID; }

    /// <summary>
    /// データのクリア
    /// </summary>
    public void Clear()
    {
        Invalid();
    }

    /// <summary>
    /// 読み書き処理
    /// </summary>
    /// <param name="data">データ</param>
    public bool RWInside(DataRW data)
    {
        // Serialises the packed byte as is, with no range check on read.
        posID = data.RW(posID);
        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    /// <summary>
    /// Out-of-range coordinates pack to INVALID, so an invalid position equals any out-of-range
    /// pair.
    /// </summary>
    public bool Equals(int x, int y)
    {
        if (posID == Pos2PosID(x, y)) { return true; }
        return false;
    }

    public bool Equals(PlayerColumn column, PlayerLine line)
    {
        if (posID == Pos2PosID(column, line)) { return true; }
        return false;
    }

    /// <summary>
    /// Returns false and sets -1, -1 for an invalid position.
    /// </summary>
    public bool Get(out int x, out int y)
    {
        return PosID2Pos(out x, out y, posID);
    }

    public bool Get(out PlayerColumn column, out PlayerLine line)
    {
        return PosID2Pos(out column, out line, posID);
    }

    public bool isValid()
    {
        return isValid(posID);
    }

    #region 相互変換
    private byte Pos2PosID(PlayerColumn column, PlayerLine line)
    {
        return Pos2PosID((int)column, (int)line);
    }

    private byte Pos2PosID(int x, int y)
    {
        if (x >= 0 && x < 3 && y >= 0 && y < 3)
        {
            return (byte)(x + (y * 3));
        }
        else
        {
            return INVALID;
        }
    }


    private bool PosID2Pos(out PlayerColumn column, out PlayerLine line, byte nPosID)
    {
        int x, y;
        var returnValue = PosID2Pos(out x, out y, nPosID);

        column = (PlayerColumn)x;
        line = (PlayerLine)y;

        return returnValue;
    }

    /// <summary>
    /// Splits the byte back into grid coordinates: 7 becomes x 1, y 2.
    /// </summary>
    private bool PosID2Pos(out int x, out int y, byte nPosID)
    {
        if (isValid(nPosID))
        {
            //座標を更新
            x = nPosID % 3;
            y = nPosID / 3;

            return true;
        }
        else
        {
            x = -1;
            y = -1;
            return false;
        }
    }
    #endregion 相互変換

    /// <summary>
    /// Manhattan distance: (0,0) to (2,1) gives 3. An invalid position counts as 255 on each axis,
    /// so the result is large.
    /// </summary>
    public int GetDiffLength(PlayerPosID pos)
    {
        return Math.Abs(pos.x - this.x) + Math.Abs(pos.y - this.y);
    }

    /// <summary>
    /// Only 0..8 are valid.
    /// </summary>
    private bool isValid(byte nPosID)
    {
        if (nPosID < 9)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override string ToString()
    {
        if (isValid())
        {
            string pos = String.Empty;
            // Builds the row label from y (0 back, 1 middle, 2 front) and then the column label
            // from x, each through Localize.
            switch (y)
            {
                case 0:
                    pos += "後列".Localize();
                    break;
                case 1:
                    pos += "中列".Localize();
                    break;
                case 2:
                    pos += "前列".Localize();
                    break;
            }
            switch (x)
            {
                case 0:
                    pos += "左".Localize();
                    break;
                case 1:
                    pos += "中".Localize();
                    break;
                case 2:
                    pos += "右".Localize();
                    break;
            }
            return pos;
        }

        return "無効".Localize();
    }

    /// <summary>
    /// IEnumerableを返す処理
    /// 通常のforeachで回せます
    /// </summary>
    /// <returns></returns>
    public static IEnumerable GetList()
    {
        // Yields all nine cells, row y 0 first and left to right within a row.
        yield return BackLeft;
        yield return BackMiddle;
        yield return BackRight;
        yield return MiddleLeft;
        yield return MiddleMiddle;
        yield return MiddleRight;
        yield return FrontLeft;
        yield return FrontMiddle;
        yield return FrontRight;
    }

    /// <summary>
    /// An unlisted line yields nothing.
    /// </summary>
    public static IEnumerable<PlayerPosID> GetLineList(PlayerLine line)
    {
        switch (line)
        {
            case PlayerLine.Back:
                yield return BackLeft;
                yield return BackMiddle;
                yield return BackRight;
                break;
            case PlayerLine.Middle:
                yield return MiddleLeft;
                yield return MiddleMiddle;
                yield return MiddleRight;
                break;
            case PlayerLine.Front:
                yield return FrontLeft;
                yield return FrontMiddle;
                yield return FrontRight;
                break;
        }
    }

    /// <summary>
    /// Unlike GetList, each column is listed from the front line to the back line.
    /// </summary>
    public static IEnumerable<PlayerPosID> GetColumnList(PlayerColumn column)
    {
        switch (column)
        {
            case PlayerColumn.Left:
                yield return FrontLeft;
                yield return MiddleLeft;
                yield return BackLeft;
                break;
            case PlayerColumn.Middle:
                yield return FrontMiddle;
                yield return MiddleMiddle;
                yield return BackMiddle;
                break;
            case PlayerColumn.Right:
                yield return FrontRight;
                yield return MiddleRight;
                yield return BackRight;
                break;
        }
    }

    /// <summary>
    /// True only for orthogonal neighbours; diagonals are at distance 2.
    /// </summary>
    public bool IsBeside(PlayerPosID target)
    {
        // byte comparison against INVALID, so either side being invalid gives false.
        if (this == INVALID || target == INVALID) { return false; }

        return (Math.Abs(x - target.x) + Math.Abs(y - target.y)) == 1;
    }

    /// <summary>
    /// Yields orthogonal neighbours, same line first and then same column. A corner cell gets 2 and
    /// the centre gets 4.
    /// </summary>
    public IEnumerable<PlayerPosID> GetSurrounding()
    {
        PlayerColumn column = this.column;
        if (column == PlayerColumn.Left || column == PlayerColumn.Right)
        {
            PlayerPosID pos = new PlayerPosID(PlayerColumn.Middle, this.line);
            yield return pos;
        }

        if (column == PlayerColumn.Middle)
        {
            PlayerPosID pos = new PlayerPosID(PlayerColumn.Left, this.line);
            yield return pos;
            pos = new PlayerPosID(PlayerColumn.Right, this.line);
            yield return pos;
        }

        PlayerLine line = this.line;
        if (line == PlayerLine.Front || line == PlayerLine.Back)
        {
            PlayerPosID pos = new PlayerPosID(column, PlayerLine.Middle);
            yield return pos;
        }

        if (line == PlayerLine.Middle)
        {
            PlayerPosID pos = new PlayerPosID(column, PlayerLine.Front);
            yield return pos;
            pos = new PlayerPosID(column, PlayerLine.Back);
            yield return pos;
        }
    }

    /// <summary>
    /// Counts the axes that differ, not the steps: (0,0) to (2,2) gives 2, where GetDiffLength
    /// gives 4.
    /// </summary>
    public int GetMoveDistanceTo(PlayerPosID comp)
    {
        return (x == comp.x ? 0 : 1) + (y == comp.y ? 0 : 1);
    }
}
