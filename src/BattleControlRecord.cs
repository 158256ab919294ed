/*
 * Records a battle so it can be replayed: one encoded move per turn, a list of turn-stamped
 * events, the battle random seed and one enemy seed per stage. Add turns the nine destination
 * positions of a move into a single permutation number with Work2UInt. SetMoveData followed by
 * GetMovePos turns a stored number back into positions through the shared m_byWork buffer. The
 * record is stored in two ways: RWInside goes through the DataRW save system, while GetSaveString
 * and SetSaveString pack the data into a bit stream with BitRW and carry it as Base64 text. Each
 * pair must read fields in the order they were written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトル操作記録
/// </summary>
/// <remarks>
/// 行動記録と乱数シードを記録します。
/// 9つの位置それぞれの移動先の並び（順列）を
/// 1つの数値にして記録する形になっています。
/// </remarks>
public class BattleControlRecord : SavedBaseData
{
    /// <summary>
    /// バトルイベント
    /// </summary>
    public class EventData
    {
        /// <summary>
        /// Stored in 3 bits by Write and Read, so values must stay in 0..7.
        /// </summary>
        public enum Type : int
        {
            Weapon = 0,         // 武器
            EnemyDestroy = 1,   // 敵を全滅させた
            Continue = 2,       // コンティニュー
        }

        /// <summary>
        /// Index of the recorded move this event belongs to, filled by AddEvent from the move
        /// count; the bit form keeps only its low 8 bits.
        /// </summary>
        public int nTurn;
        public Type type;
        /// <summary>
        /// Only Weapon events carry this parameter in the bit form, as a 4-bit value 0..15; for
        /// other types Read leaves it unchanged, which is 0 on a fresh instance.
        /// </summary>
        public int nParam;

        /// <summary>
        /// ターン数ビット
        /// </summary>
        private const int nTurnBits = 8;

        /// <summary>
        /// タイプビット
        /// </summary>
        private const int nTypeBits = 3;

        //-----------------------------------------------------
        /// <summary>
        /// 書き込み
        /// </summary>
        public void Write(BitRW writer)
        {
            // Layout is turn (8 bits), type (3 bits), then a 4-bit parameter for Weapon only, so a
            // Weapon event takes 15 bits and any other type 11. Read must consume the same widths
            // in the same order.
            writer.Write((uint)nTurn, nTurnBits);
            writer.Write((uint)type, nTypeBits);
            switch (type)
            {
            case Type.Weapon:
                writer.Write((uint)nParam, 4);
                break;
            }
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        public void Read(BitRW reader)
        {
            nTurn = (int)reader.Read(nTurnBits);
            type = (Type)reader.Read(nTypeBits);
            switch (type)
            {
            case Type.Weapon:
                nParam = (int)reader.Read(4);
                break;
            }
        }

        /// <summary>
        /// データ変換
        /// </summary>
        public void RW(DataRW data)
        {
            // Unlike the bit form, the DataRW form stores all three fields for every type. The
            // same calls serve loading and saving, and each result is assigned back so that a load
            // replaces the fields.
            nTurn = data.RW_MSU(nTurn);
            type = (Type)data.RW_MS((uint)type);
            nParam = data.RW_MSU(nParam);
        }
    }

    /// <summary>
    /// Packs values into a byte array least-significant bit first: a value's low bits fill the free
    /// high bits of the current byte before spilling into the next byte. Reading and writing share
    /// the same cursor fields, so one instance should serve only one direction, built with a length
    /// for writing or with an array for reading.
    /// </summary>
    public class BitRW
    {
        private byte[] data;
        /// <summary>
        /// nPtr is the next byte index. When writing, byBitRemain and nBitRemain hold the partly
        /// filled byte and its count of used bits; when reading, they hold the unread bits of the
        /// current byte and how many are left.
        /// </summary>
        private int nPtr;
        private byte byBitRemain;
        private int nBitRemain;

        public BitRW(int nLength)
        {
            data = new byte[nLength];
            nPtr = 0;
            byBitRemain = 0;
            nBitRemain = 0;
        }

        /// <summary>
        /// Reads straight from the passed array without copying it.
        /// </summary>
        public BitRW(byte[] _data)
        {
            data = _data;
            nPtr = 0;
            byBitRemain = 0;
            nBitRemain = 0;
        }

        /// <summary>
        /// Moves the partly filled byte into the buffer and starts a new empty byte, doubling the
        /// buffer first when it is full; it does nothing when no bits are pending.
        /// </summary>
        private void Flush()
        {
            if (nBitRemain > 0)
            {
                if (data.Length <= nPtr)
                {
                    // バッファ拡張
                    byte[] newData = new byte[data.Length * 2];
                    System.Buffer.BlockCopy(data, 0, newData, 0, data.Length);
                    newData.Fill<byte>(0, data.Length);
                    data = newData;
                }
                if (nPtr < data.Length)
                {
                    data[nPtr] = byBitRemain;
                    ++nPtr;
                }
                nBitRemain = 0;
                byBitRemain = 0;
            }
        }

        /// <summary>
        /// Writes the low nBitLength bits of u, at most 8 per pass, so the mask shift stays in
        /// range. Example: writing 5 in 3 bits and then 1 in 1 bit gives the pending byte 0b1101
        /// (13). A full byte is flushed only when more bits arrive or GetBuffer runs.
        /// </summary>
        public void Write(uint u, int nBitLength)
        {
            while (nBitLength > 0)
            {
                if (nBitRemain == 8)
                {
                    Flush();
                }
                int nBits = nBitLength;
                // Limits this pass to the free bits of the current byte; the rest go to the next
                // byte.
                if (nBitRemain + nBits > 8)
                {
                    nBits = 8 - nBitRemain;
                }
                byBitRemain |= (byte)(((int)u & ((1 << nBits) - 1)) << nBitRemain);
                nBitRemain += nBits;
                nBitLength -= nBits;
                u >>= nBits;
            }
        }

        /// <summary>
        /// Values wider than 32 bits are split into the low 32 bits first and then the high part;
        /// ReadL reads them back in the same order.
        /// </summary>
        public void Write(ulong u, int nBitLength)
        {
            if (nBitLength <= 32)
            {
                Write((uint)u, nBitLength);
            }
            else
            {
                Write((uint)u, 32);
                Write((uint)(u >> 32), nBitLength - 32);
            }
        }

        /// <summary>
        /// Flushes the pending byte and returns exactly the bytes written: null when nothing was
        /// written, a trimmed copy when the buffer has spare room, or the internal array itself
        /// when it is exactly full.
        /// </summary>
        public byte[] GetBuffer()
        {
            Flush();
            if (nPtr <= 0)
            {
                return null;
            }
            else if (nPtr < data.Length)
            {
                byte[] answer = new byte[nPtr];
                System.Buffer.BlockCopy(data, 0, answer, 0, nPtr);
                return answer;
            }
            else
            {
                return data;
            }
        }

        /// <summary>
        /// Loads the next byte to read. Past the end of the data it supplies a zero byte, so
        /// reading beyond the stream yields zero bits rather than failing.
        /// </summary>
        private void ReadBuffer()
        {
            if (nPtr < data.Length)
            {
                byBitRemain = data[nPtr];
                ++nPtr;
            }
            else
            {
                byBitRemain = 0;
            }
            nBitRemain = 8;
        }

        /// <summary>
        /// Rebuilds nBitLength bits in the order Write stored them: bits are taken from the low end
        /// of the current byte and placed at rising offsets in the result. Example: from the byte
        /// 13, Read(3) gives 5 and then Read(1) gives 1.
        /// </summary>
        public uint Read(int nBitLength)
        {
            uint uAnswer = 0;
            int nOffsetBits = 0;
            while (nOffsetBits < nBitLength)
            {
                if (nBitRemain == 0)
                {
                    this.ReadBuffer();
                }
                int nBits = nBitLength - nOffsetBits;
                if (nBits > nBitRemain)
                {
                    nBits = nBitRemain;
                }
                uAnswer |= ((uint)byBitRemain & (byte)((1 << nBits) - 1)) << nOffsetBits;
                nOffsetBits += nBits;
                byBitRemain >>= nBits;
                nBitRemain -= nBits;
            }
            return uAnswer;
        }

        /// <summary>
        /// Mirrors Write(ulong): the low 32 bits are read first, then the rest are shifted into the
        /// high half.
        /// </summary>
        public ulong ReadL(int nBitLength)
        {
            if (nBitLength <= 32)
            {
                return Read(nBitLength);
            }
            else
            {
                ulong uAnswer = Read(32);
                uAnswer |= (ulong)Read(nBitLength - 32) << 32;
                return uAnswer;
            }
        }
    }

    //-----------------------------------------------------
    /// <summary>
    /// 乱数シード
    /// </summary>
    public ulong battleRandSeed;

    /// <summary>
    /// ステージごとの敵の乱数シード
    /// </summary>
    public ulong[] battleStageEnemyRandSeed = new ulong[8];

    /// <summary>
    /// ステージ数
    /// </summary>
    public int m_nStageData;

    /// <summary>
    /// 最大ムーブ記録数
    /// </summary>
    public const int MAX_MOVERECORD_DATA = 255;

    /// <summary>
    /// ムーブ記録
    /// </summary>
    /// <remarks>
    /// 0 〜 362879 までの数値がはいる。
    /// 9つの位置それぞれの移動先の並び方を
    /// 1つの数値にして保存する。
    /// </remarks>
    private uint[] m_moveRecord = new uint[MAX_MOVERECORD_DATA];

    /// <summary>
    /// ムーブ記録数
    /// </summary>
    private int m_nMoveRecordData;

    /// <summary>
    /// バトルイベントリスト
    /// </summary>
    private List<EventData> eventList = new List<EventData>();

    //-----------------------------------------------------
    /// <summary>
    /// ビットピッチ
    /// </summary>
    private const int nMoveDataBitLength = 8;

    /// <summary>
    /// ビットピッチ
    /// </summary>
    private const int nMoveDataLengthBitLength = 19;

    /// <summary>
    /// ビットピッチ
    /// </summary>
    private const int nEventListLengthBitLength = 8;

    /// <summary>
    /// ビットピッチ
    /// </summary>
    private const int nStageLengthBitLength = 4;

    /// <summary>
    /// ビットピッチ
    /// </summary>
    private const int nRandSeedBitLength = 64;

    /// <summary>
    /// 手順ビット化用ワーク
    /// </summary>
    private byte[] m_byWork = new byte[9];

    /// <summary>
    /// realize用ワーク
    /// </summary>
    private int[] __m_byCalcWork = new int[9];

    /// <summary>
    /// Holds only the field initializers; Init resets the record and obtains a battle seed.
    /// </summary>
    public BattleControlRecord()
    {
    }

    public void Init()
    {
        m_nMoveRecordData = 0;
        m_moveRecord.Fill<uint>(0u, 0);
        eventList.Clear();
        m_nStageData = 0;
        // Keeps the seed returned by GameMath.btlRandInit so that a replay can start from the same
        // value.
        battleRandSeed = GameMath.btlRandInit();
        battleStageEnemyRandSeed.Fill<ulong>(0ul, 0);
    }

    // ステージの乱数シード記録
    public void AddStageRand(int nStage, ulong uSeed)
    {
        // Stage indexes outside the 8-slot array are ignored. m_nStageData becomes the highest
        // stage index seen plus one, so recording stage 2 alone gives a count of 3, and slots 0
        // and 1 are saved with whatever they held.
        if (0 <= nStage && nStage < battleStageEnemyRandSeed.Length)
        {
            battleStageEnemyRandSeed[nStage] = uSeed;
            if (m_nStageData < nStage + 1)
            {
                m_nStageData = nStage + 1;
            }
        }
    }

    // バトル操作記録追加
    public void Add(PlayerMoveData moveData)
    {
        // At most MAX_MOVERECORD_DATA (255) moves are kept and later moves are dropped silently.
        // This also keeps the count within the 8 bits that GetSaveString gives it.
        if (m_nMoveRecordData < MAX_MOVERECORD_DATA)
        {
            // The encoding round-trips only when these nine destination values form a permutation
            // of 0..8.
            for (int i = 0; i < 9; ++i)
            {
                m_byWork[i] = (byte)moveData.GetPos(new PlayerPosID(i));
            }
            // Stored as a number in 0..362879 (9! - 1), which is why each move takes 19 bits in
            // the bit form (2^19 = 524288).
            m_moveRecord[m_nMoveRecordData] = Work2UInt();
            ++m_nMoveRecordData;
        }
    }

    // 敵殲滅バトル操作記録追加
    public void AddEnemyDestroyEvent()
    {
        AddEvent(EventData.Type.EnemyDestroy);
    }

    // コンティニューバトル操作記録追加
    public void AddContinueEvent()
    {
        AddEvent(EventData.Type.Continue);
    }

    // ウェポン使用イベント
    public void AddWeaponEvent(PlayerPosID posID)
    {
        // Offset 0 stamps the weapon event with the index of the move not yet recorded; the other
        // events use the default -1, the move just recorded.
        AddEvent(EventData.Type.Weapon, (int)posID, 0);
    }

    // バトルイベント追加
    private void AddEvent(
        EventData.Type type,
        int nParam = 0,
        int nTurnOffset = -1
        )
    {
        EventData data = new EventData();
        // Example: after 3 recorded moves an EnemyDestroy event gets turn 2 and a Weapon event
        // gets turn 3. With no moves yet, the -1 offset is clamped to turn 0.
        data.nTurn = Mathf.Max(m_nMoveRecordData + nTurnOffset, 0);
        data.type = type;
        data.nParam = nParam;
        eventList.Add(data);
    }

    // 総ターン数の取得
    public int GetTotalTurn()
    {
        return m_nMoveRecordData;
    }

    // 指定のターンのバトルイベントの取得
    public EventData[] GetEvent(int nTurn)
    {
        // Collects every event stamped with nTurn in insertion order. It returns null rather than
        // an empty array when there are none, so callers must check for null.
        List<EventData> list = new List<EventData>();
        foreach (var data in eventList)
        {
            if (data.nTurn == nTurn)
            {
                list.Add(data);
            }
        }
        if (list.Count > 0)
        {
            return list.ToArray();
        }
        return null;
    }

    // バトルイベントの取得
    public EventData GetEvent(int nTurn, EventData.Type type)
    {
        // Returns only the first event matching both the turn and the type; a second event of the
        // same type in the same turn is not reachable here.
        foreach (var data in eventList)
        {
            if (data.nTurn == nTurn && data.type == type)
            {
                return data;
            }
        }
        return null;
    }

    // 記録済みバトル操作からのムーブ記録を作る
    public void SetMoveData(int nTurn)
    {
        // Decodes the stored move into the shared m_byWork buffer. GetMovePos reads from that
        // buffer, so it reflects whichever of SetMoveData or Add ran last; nTurn must index a
        // recorded move.
        UInt2Work(m_byWork, m_moveRecord[nTurn]);
    }

    // 指定の場所の敵がどこに移動するか
    public PlayerPosID GetMovePos(PlayerPosID pos)
    {
        // Position IDs are used directly as indexes 0..8 into the decoded buffer.
        return new PlayerPosID(m_byWork[(byte)pos]);
    }

    // バトル操作記録を取得
    public uint GetMoveData(int nTurn)
    {
        return m_moveRecord[nTurn];
    }

    // バトル操作記録とその他バトルデータのread/write
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        // バトル操作記録
        int nLength = m_nMoveRecordData;
        // The move count goes first; when loading it is read from the stream, because the saved
        // count decides how many values follow.
        if (data.isRead)
        {
            nLength = data.RW_MSU(0);
        }
        else
        {
            data.RW_MSU(nLength);
        }
        if (nLength <= m_moveRecord.Length)
        {
            for (int i = 0; i < nLength; ++i)
            {
                m_moveRecord[i] = data.RW(m_moveRecord[i]);
            }
            m_nMoveRecordData = nLength;
        }
        else
        {
            // The saved count exceeds the 255 slots. The extra values are read and discarded so
            // that later fields stay aligned, and the count is clamped.
            for (int i = 0; i < nLength; ++i)
            {
                if (i < m_moveRecord.Length)
                {
                    m_moveRecord[i] = data.RW(m_moveRecord[i]);
                }
                else
                {
                    data.RW(0u);
                }
            }
            m_nMoveRecordData = m_moveRecord.Length;
        }

        // バトルイベント
        if (data.isRead)
        {
            // Loading replaces the whole event list with a fresh EventData for each saved entry.
            int nEventLength = data.RW_MSU(0);
            eventList.Clear();
            for (int i = 0; i < nEventLength; ++i)
            {
                EventData e = new EventData();
                e.RW(data);
                eventList.Add(e);
            }
        }
        else
        {
            data.RW_MSU(eventList.Count);
            for (int i = 0; i < eventList.Count; ++i)
            {
                eventList[i].RW(data);
            }
        }

        // 乱数
        battleRandSeed = data.RW(battleRandSeed);
        // After the starting seed, the current state of the battle random generator is stored as
        // well. Saving writes GameMath.btlRand_GetSeed(), and loading reinitializes the generator
        // with that value; the bit form in GetSaveString does not include this state.
        if (data.isRead)
        {
            GameMath.btlRandInit(data.RW(0uL));
        }
        else
        {
            data.RW(GameMath.btlRand_GetSeed());
        }

        // 乱数ステージごとの敵
        m_nStageData = data.RW_MSU(m_nStageData);
        // Saved stage seeds beyond the 8-slot array are read and discarded to keep the stream
        // aligned, and the count is clamped afterwards.
        for (int i = 0; i < m_nStageData; ++i)
        {
            if (i < battleStageEnemyRandSeed.Length)
            {
                battleStageEnemyRandSeed[i] = data.RW(battleStageEnemyRandSeed[i]);
            }
            else
            {
                data.RW(0uL);
            }
        }
        if (m_nStageData > battleStageEnemyRandSeed.Length)
        {
            m_nStageData = battleStageEnemyRandSeed.Length;
        }

        return this;
    }

    /// <summary>
    /// Bit layout: move count (8 bits), each move (19 bits), event count (8 bits, capped at 255 so
    /// later events are dropped), each event, battle seed (64 bits), stage count (4 bits), then
    /// each stage seed (64 bits). Example: 10 moves, 2 non-weapon events and 3 stage seeds take
    /// 8+190+8+22+64+4+192 = 488 bits, which is 61 bytes before Base64.
    /// </summary>
    public string GetSaveString()
    {
        BitRW writer = new BitRW(4096);
        writer.Write((uint)m_nMoveRecordData, nMoveDataBitLength);
        for (int i = 0; i < m_nMoveRecordData; ++i)
        {
            writer.Write(m_moveRecord[i], nMoveDataLengthBitLength);
        }
        int nEventCount = Mathf.Min(eventList.Count, (1 << nEventListLengthBitLength) - 1);
        writer.Write((uint)nEventCount, nEventListLengthBitLength);
        for (int i = 0; i < nEventCount; ++i)
        {
            eventList[i].Write(writer);
        }
        writer.Write(battleRandSeed, nRandSeedBitLength);
        // 4 bits allow up to 15 stages, more than the 8 that AddStageRand can record.
        writer.Write((uint)m_nStageData, nStageLengthBitLength);
        for (int i = 0; i < m_nStageData; ++i)
        {
            writer.Write(battleStageEnemyRandSeed[i], nRandSeedBitLength);
        }
        return Convert.ToBase64String(writer.GetBuffer());
    }

    /// <summary>
    /// Reads fields in exactly the order GetSaveString wrote them. A move count read from 8 bits is
    /// at most 255, so it always fits m_moveRecord. Stage seeds past the eighth are read but
    /// dropped, and the stage count is clamped to 8.
    /// </summary>
    public void SetSaveString(string s)
    {
        byte[] b = Convert.FromBase64String(s);
        BitRW reader = new BitRW(b);
        m_nMoveRecordData = (int)reader.Read(nMoveDataBitLength);
        for (int i = 0; i < m_nMoveRecordData; ++i)
        {
            m_moveRecord[i] = reader.Read(nMoveDataLengthBitLength);
        }
        int nEventListLength = (int)reader.Read(nEventListLengthBitLength);
        eventList.Clear();
        for (int i = 0; i < nEventListLength; ++i)
        {
            EventData e = new EventData();
            e.Read(reader);
            eventList.Add(e);
        }
        battleRandSeed = reader.ReadL(nRandSeedBitLength);
        int nStageData = (int)reader.Read(nStageLengthBitLength);
        for (int i = 0; i < nStageData; ++i)
        {
            ulong uSeed = reader.ReadL(nRandSeedBitLength);
            if (i < battleStageEnemyRandSeed.Length)
            {
                battleStageEnemyRandSeed[i] = uSeed;
            }
        }
        m_nStageData = Mathf.Min(nStageData, battleStageEnemyRandSeed.Length);
    }

    // m_moveRecordのデータを数字に変換
    private uint Work2UInt()
    {
        // Encodes the permutation in m_byWork as a mixed-radix number with radixes 9, 8, ..., 2.
        // Each digit is a value's rank among the values not yet used. Only the first eight entries
        // are read, because they determine the ninth. Example: [1,0,2,3,4,5,6,7,8] gives 1 × 8! =
        // 40320, and the identity gives 0.
        uint uAnswer = 0;
        for (int i = 0; i < 8; ++i)
        {
            __m_byCalcWork[i] = (int)m_byWork[i];
        }
        for (int i = 0; i < 8; ++i)
        {
            // Scales the earlier digits by this position's radix before adding its rank.
            uAnswer *= (uint)(9 - i);
            uAnswer += (uint)__m_byCalcWork[i];
            // Lowers each later value that is above the current one, so that every later entry
            // becomes its rank among the values still unused.
            for (int j = i; j < 8; ++j)
            {
                if (__m_byCalcWork[j] > __m_byCalcWork[i])
                {
                    --__m_byCalcWork[j];
                }
            }
        }
        return uAnswer;
    }

    // 数字をm_moveRecordの形に変換
    public static void UInt2Work(byte[] work, uint uData)
    {
        // Inverts Work2UInt from the last position back to the first. The last entry starts at 0.
        // Each earlier index takes the next digit (radix 2 at index 7 up to radix 9 at index 0),
        // and later entries at or above that digit are raised by one to make room. Example: 40320
        // yields [1,0,2,3,4,5,6,7,8]. work must hold at least nine bytes.
        int nWorkPtr = 9;
        work[--nWorkPtr] = 0;
        while (--nWorkPtr >= 0)
        {
            work[nWorkPtr] = (byte)(uData % (uint)(9 - nWorkPtr));
            uData /= (uint)(9 - nWorkPtr);
            for (int i = nWorkPtr + 1; i < 9; ++i)
            {
                if (work[i] >= work[nWorkPtr])
                {
                    ++work[i];
                }
            }
        }
    }
}
