/*
 * Serializes game data in both directions through one set of calls. Each RW method either reads a
 * value and returns it, or writes the value it was given and returns it unchanged, depending on
 * the mode chosen at construction: a string token array, a binary reader or a binary writer.
 * Callers pass their current value as the default, so a read that runs past the end of the input
 * gets that value back instead of failing. The RW_MS methods encode counts and most integers in a
 * compact variable-length form, while RW writes fixed-width BinaryWriter values, so a reader must
 * call the same methods in the same order the writer used. Nested blocks made by CreateSub are
 * buffered on their own, optionally zip-compressed, and copied into the parent behind a length
 * prefix when FinishSub runs.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class DataRW
{
    /// <summary>
    /// Mode of an instance. The constructors shown only set ReadString, ReadBinary or WriteBinary;
    /// None and Max are never assigned here.
    /// </summary>
    public enum RWType
    {
        None,
        ReadString,
        ReadBinary,
        WriteBinary,

        Max,
    }

    /// <summary>
    /// Set only on blocks made by CreateSub. FinishSub uses it to copy this block into the
    /// enclosing writer, then clears it so the copy happens once.
    /// </summary>
    DataRW parent { get; set; }
    /// <summary>
    /// Backing buffer of a writer. For a compressed sub writer it is the raw buffer under the zip
    /// stream, so it holds the compressed bytes. For a reader it is null unless the base stream is
    /// itself a MemoryStream.
    /// </summary>
    private MemoryStream memoryStream;
    /// <summary>
    /// Token source for ReadString mode. nIndex is the next token to consume and only ever moves
    /// forward.
    /// </summary>
    public string[] strings { get; set; }
    public int nIndex { get; set; }
    public BinaryReader br { get; set; }
    public BinaryWriter bw { get; set; }
    public RWType type { get; set; }
    /// <summary>
    /// isString is true for every mode except the two binary ones, and isRead is true for every
    /// mode except WriteBinary, including None.
    /// </summary>
    public bool isBinary { get { return type == RWType.WriteBinary || type == RWType.ReadBinary; } }
    public bool isString { get { return !isBinary; } }
    public bool isWrite { get { return type == RWType.WriteBinary; } }
    public bool isRead { get { return !isWrite; } }
    public bool isError { get; set; }

    /// <summary>
    /// Token mode: every read parses the next string from s, and every write method does nothing.
    /// </summary>
    public DataRW(string[] s)
    {
        parent = null;
        isError = false;

        this.strings = s;
        this.nIndex = 0;
        this.type = RWType.ReadString;
    }
    /// <summary>
    /// Binary read mode; reads that find too few bytes left return the caller's default and leave
    /// the position unchanged.
    /// </summary>
    public DataRW(BinaryReader b)
    {
        parent = null;
        isError = false;

        this.br = b;
        memoryStream = b.BaseStream as MemoryStream;
        this.type = RWType.ReadBinary;
    }
    /// <summary>
    /// Binary write mode; GetBinary can only return bytes when the base stream is a MemoryStream or
    /// this writer is a sub block.
    /// </summary>
    public DataRW(BinaryWriter b)
    {
        parent = null;
        isError = false;

        this.bw = b;
        memoryStream = b.BaseStream as MemoryStream;
        this.type = RWType.WriteBinary;
    }
    /// <summary>
    /// FinishSub clears parent after copying, so running it here after an explicit FinishSub or
    /// GetBinary adds nothing to the parent.
    /// </summary>
    ~DataRW()
    {
        FinishSub();
    }

    /// <summary>
    /// Writer over a growable in-memory buffer; take the result with GetBinary.
    /// </summary>
    public static DataRW CreateWriter()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        return new DataRW(bw);
    }
    /// <summary>
    /// MemoryStream(byte[]) reads the given array directly rather than a copy, so the buffer must
    /// stay unchanged while reading.
    /// </summary>
    public static DataRW CreateReader(byte[] buffer)
    {
        MemoryStream ms = new MemoryStream(buffer);
        BinaryReader br = new BinaryReader(ms);

        return new DataRW(br);
    }

    public byte[] GetBinary()
    {
        int nLength;
        return GetBinary(out nLength);
    }
    /// <summary>
    /// Returns the writer's backing array, which may be longer than the data; only the first
    /// nLength bytes are valid. Called on a sub writer, it first folds the block into its parent,
    /// which detaches it, and then returns the parent's buffer, recursing up to the root writer.
    /// Readers get null with nLength 0.
    /// </summary>
    public byte[] GetBinary(out int nLength)
    {
        nLength = 0;
        if (type == RWType.WriteBinary)
        {
            if (parent != null)
            {
                DataRW temp = parent;
                FinishSub();
                return temp.GetBinary(out nLength);
            }
            else if (memoryStream != null)
            {
                nLength = (int)memoryStream.Length;
                // GetBuffer hands out the internal array without copying, so later writes may
                // change it or leave it behind when the stream grows.
                return memoryStream.GetBuffer();
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a reader over one length-prefixed block whose length the caller has already read, or
    /// returns null when that length is zero. The block is read whole into its own buffer, so the
    /// parent ends up right after it however much the child later reads.
    /// </summary>
    private DataRW CreateSub_ReadBinary(int nLength, bool isCompress)
    {
        if (nLength > 0)
        {
            // The length is clamped to the bytes remaining. For example, a block recorded as 500
            // bytes with only 200 left yields a 200-byte child.
            nLength = ClampReadCount(nLength, 1);
            byte[] buffer = new byte[nLength];
            br.Read(buffer, 0, nLength);
            MemoryStream ms = new MemoryStream(buffer);
            Stream s = ms;
            // Only an archive whose first entry is named "data", as CreateSub writes it, is read
            // through the zip stream; otherwise the child reads the raw bytes as they are.
            if (isCompress)
            {
                ZipInputStream zipis = new ZipInputStream(ms);
                ZipEntry entry = zipis.GetNextEntry();
                if (entry != null && entry.Name == "data") s = zipis;
            }
            BinaryReader tbr = new BinaryReader(s);
            DataRW ret = new DataRW(tbr);
            ret.parent = this;
            return ret;
        }
        return null;
    }
    /// <summary>
    /// Opens a nested block. In write mode the child writes into its own buffer until FinishSub
    /// copies it into this writer behind a variable-length size. In binary read mode it reads that
    /// size and the block, and the reader must pass the same isCompress the writer used. Token mode
    /// has no blocks, so the same instance is returned and tokens continue in sequence.
    /// </summary>
    public DataRW CreateSub(bool isCompress = false)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                {
                    MemoryStream ms = new MemoryStream();
                    Stream s = ms;
                    if (isCompress)
                    {
                        ZipOutputStream zipos = new ZipOutputStream(ms);
                        // SharpZipLib levels run from 0 to 9, so 9 asks for the strongest deflate
                        // compression, and the single entry is named "data" to match the read
                        // side.
                        zipos.SetLevel(9);
                        ZipEntry entry = new ZipEntry("data");
                        zipos.PutNextEntry(entry);
                        s = zipos;
                    }
                    BinaryWriter tbw = new BinaryWriter(s);
                    DataRW ret = new DataRW(tbw);
                    ret.parent = this;
                    // Kept apart from bw.BaseStream because the writer may sit on the zip stream,
                    // while the length and the bytes must come from the underlying buffer.
                    ret.memoryStream = ms;
                    return ret;
                }
            case RWType.ReadBinary:
                // The block size is read here as an unsigned RW_MS value; a size of 0 gives a null
                // child.
                return CreateSub_ReadBinary((int)RW_MS(0u), isCompress);
            case RWType.ReadString:
                return this;
        }
        return null;
    }

    /// <summary>
    /// Call this on each write-mode child before the parent writes anything else, because the
    /// child's bytes are appended at the parent's current position. On read-mode children it only
    /// drops the parent link.
    /// </summary>
    public void FinishSub()
    {
        if (parent != null)
        {
            switch (type)
            {
                case RWType.WriteBinary:
                    {
                        // Finish flushes the remaining compressed data and the archive trailer
                        // into memoryStream; without it the copied length would miss the tail of
                        // the archive.
                        if (bw.BaseStream is ZipOutputStream)
                        {
                            ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream s = (bw.BaseStream as ZipOutputStream);
                            s.Finish();
                        }

                        // The size goes first, in the unsigned RW_MS encoding that CreateSub reads
                        // back. An empty block writes just that size, 0.
                        parent.RW_MS((uint)(memoryStream.Length));
                        if (memoryStream.Length > 0)
                        {
                            parent.bw.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
                        }
                    }
                    break;
                case RWType.ReadBinary:
                    break;
                case RWType.ReadString:
                    break;
            }
            // Clearing the link makes a second call a no-op, which the finalizer and GetBinary
            // depend on.
            parent = null;
        }
    }

    #region Array
    /// <summary>
    /// Reads or writes an element count as an unsigned RW_MS value. On read the stored count is
    /// clamped to the remaining bytes, assuming at least one byte per element. In token mode no
    /// count exists and 0 is returned, so the fixed-array RWArray methods change nothing there.
    /// </summary>
    private int RWArrayNumInside(int nLen)
    {
        switch (type)
        {
            case RWType.ReadBinary:
                return ClampReadCount(RW_MS(0u), 1);
            case RWType.WriteBinary:
                RW_MS((uint)nLen);
                return nLen;
        }
        return 0;
    }
    /// <summary>
    /// Limits a count read from the stream to what could still fit in the remaining bytes at
    /// nElemSize bytes each; outside binary read mode the count passes through unchanged. For
    /// example, a count of 1000 with 12 bytes left and an element size of 4 becomes 3.
    /// </summary>
    private int ClampReadCount(long nNum, int nElemSize)
    {
        if (type != RWType.ReadBinary) return (int)nNum;
        long nRemain = br.BaseStream.Length - br.BaseStream.Position;
        // Guards against a position past the end, which would otherwise give a negative limit.
        if (nRemain < 0) nRemain = 0;
        return (int)Math.Min(nNum, nRemain / nElemSize);
    }
    /// <summary>
    /// Writes value.Length as the count, or reads a count without touching value, leaving the
    /// caller to act on it.
    /// </summary>
    public int RWArrayNum<Type>(Type[] value) where Type : GameDataBase
    {
        return RWArrayNumInside(value.Length);
    }
    /// <summary>
    /// Stores each element as its index in dataList via RW_Index. Fixed-array methods like this one
    /// never resize value. A larger stored count still reads the extra entries, which keeps the
    /// stream aligned, and discards them. A smaller count leaves the trailing elements with their
    /// old values.
    /// </summary>
    public bool RWArray_Index<Type>(Type[] dataList, Type[] value) where Type : GameDataBase
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_Index<Type>(dataList, value[i]);
            else RW_Index<Type>(dataList, null);
        }
        return true;
    }
    /// <summary>
    /// Same as the method above, resolving indices against a ConstBaseDataArray instead of a plain
    /// array.
    /// </summary>
    public bool RWArray_Index<Type>(ConstBaseDataArray<Type> dataList, Type[] value) where Type : ConstBaseData ,new()
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_Index<Type>(dataList, value[i]);
            else RW_Index<Type>(dataList, null);
        }
        return true;
    }
    /// <summary>
    /// A count followed by fixed-width values from RW. The RWArray_MS methods below have the same
    /// shape but encode each element with RW_MS.
    /// </summary>
    public bool RWArray(bool[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(bool));
        }
        return true;
    }
    public bool RWArray(byte[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(byte));
        }
        return true;
    }
    public bool RWArray(char[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(char));
        }
        return true;
    }
    public bool RWArray(UInt16[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(UInt16));
        }
        return true;
    }
    public bool RWArray(short[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(short));
        }
        return true;
    }
    public bool RWArray(UInt32[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(UInt32));
        }
        return true;
    }
    public bool RWArray(Int32[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(Int32));
        }
        return true;
    }
    public bool RWArray(UInt64[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(UInt64));
        }
        return true;
    }
    public bool RWArray(Int64[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(Int64));
        }
        return true;
    }
    /// <summary>
    /// For bool, byte and char, RW_MS forwards to RW, so these three produce exactly the bytes of
    /// their RWArray counterparts.
    /// </summary>
    public bool RWArray_MS(bool[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(bool));
        }
        return true;
    }

    public bool RWArray_MS(byte[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(byte));
        }
        return true;
    }

    public bool RWArray_MS(char[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(char));
        }
        return true;
    }


    /// <summary>
    /// Each element goes through the 32-bit variable-length encoding and takes one to four bytes
    /// instead of a fixed two.
    /// </summary>
    public bool RWArray_MS(UInt16[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(UInt16));
        }
        return true;
    }
    public bool RWArray_MS(short[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(short));
        }
        return true;
    }

    /// <summary>
    /// Each element must be below 0x3FFFFFFF or the write throws NotSupportedException.
    /// </summary>
    public bool RWArray_MS(UInt32[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(UInt32));
        }
        return true;
    }
    /// <summary>
    /// Signed variable-length elements; magnitudes must stay below 0x1FFFFFFF.
    /// </summary>
    public bool RWArray_MS(Int32[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW_MS(value[i]);
            else RW_MS(default(Int32));
        }
        return true;
    }
    /// <summary>
    /// Unlike the fixed-array methods, this returns a new array sized from the stream, so callers
    /// must assign the result. A null or empty array writes a count of 0, and a count of 0 reads
    /// back as null.
    /// </summary>
    public Int32[] RWArray_MS2(Int32[] value)
    {
        if (isRead)
        {
            int nNum = ClampReadCount(RW_MS(0u), 1);
            if (nNum > 0)
            {
                value = new int[nNum];
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = RW_MS(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; i++)
                {
                    RW_MS(value[i]);
                }
            }
            else
            {
                // The literal 0 selects the signed overload, but signed and unsigned zero both
                // encode as the single byte 0x00, so the unsigned count read still sees 0.
                RW_MS(0);
            }
        }
        return value;
    }

    /// <summary>
    /// Elements use the unsigned encoding, so each must lie in 0 to 0x3FFFFFFE; a negative value
    /// casts to a large uint and the write throws.
    /// </summary>
    public Int32[] RWArray_MSU2(Int32[] value)
    {
        if (isRead)
        {
            int nNum = ClampReadCount(RW_MS(0u), 1);
            if (nNum > 0)
            {
                // The caller's array is reused only when its length already matches the stored
                // count; otherwise a new one replaces it.
                if (value == null || value.Length != nNum)
                {
                    value = new int[nNum];
                }
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = (int)RW_MS((uint)value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; i++)
                {
                    RW_MS((uint)value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }

    /// <summary>
    /// The count is variable-length, but the elements are fixed 8-byte values read with RW, hence
    /// the element size 8 in the clamp.
    /// </summary>
    public UInt64[] RWArray_MSU2(UInt64[] value)
    {
        if (isRead)
        {
            int nNum = ClampReadCount(RW_MS(0u), 8);
            if (nNum > 0)
            {
                value = new UInt64[nNum];
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = RW(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; i++)
                {
                    RW(value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }
    /// <summary>
    /// The count is variable-length and the elements are fixed 4-byte floats. The passed array is
    /// reused when its length already matches.
    /// </summary>
    public float[] RWArray2(float[] value)
    {
        if (isRead)
        {
            int nNum = ClampReadCount(RW_MS(0u), 4);
            if (nNum > 0)
            {
                if (value == null || value.Length != nNum)
                {
                    value = new float[nNum];
                }
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = RW(value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; i++)
                {
                    RW(value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }

    /// <summary>
    /// Each element is stored as a single byte, so only values that fit in a byte come back
    /// unchanged.
    /// </summary>
    public PlayerPosID[] RWArray(PlayerPosID[] value)
    {
        if (isRead)
        {
            int nNum = ClampReadCount(RW_MS(0u), 1);
            if (nNum > 0)
            {
                if (value == null || value.Length != nNum)
                {
                    value = new PlayerPosID[nNum];
                }
                for (int i = 0; i < value.Length; i++)
                {
                    value[i] = (PlayerPosID)RW_MS((byte)value[i]);
                }
            }
            else
            {
                value = null;
            }
        }
        else
        {
            if (value != null)
            {
                RW_MS((uint)value.Length);
                for (int i = 0; i < value.Length; i++)
                {
                    RW_MS((byte)value[i]);
                }
            }
            else
            {
                RW_MS(0);
            }
        }
        return value;
    }

    /// <summary>
    /// Fixed-array form: the count is written, then the floats are read into value in place.
    /// </summary>
    public bool RWArray(float[] value)
    {
        int nNumMax = RWArrayNumInside(value.Length);
        for (int i = 0; i < nNumMax; i++)
        {
            if (i < value.Length) value[i] = RW(value[i]);
            else RW(default(float));
        }
        return true;
    }

    #endregion

    #region RWArrayNum
    /// <summary>
    /// Fixed-width counts written directly with BinaryWriter, not the variable-length form. In
    /// token mode nothing is parsed and nMax comes back as the count, so a token source must supply
    /// exactly nMax entries.
    /// </summary>
    public byte RWArrayNum(byte value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadArrayNumByte(value, nMax);
            case RWType.ReadBinary:
                return ReadArrayNumByte(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumByte(value);
                return value;
        }
        return value;
    }

    public UInt16 RWArrayNum(UInt16 value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadArrayNumUInt16(value, nMax);
            case RWType.ReadBinary:
                return ReadArrayNumUInt16(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumUInt16(value);
                return value;
        }
        return value;
    }

    public UInt32 RWArrayNum(UInt32 value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadArrayNumUInt32(value, nMax);
            case RWType.ReadBinary:
                return ReadArrayNumUInt32(value, nMax);
            case RWType.WriteBinary:
                WriteArrayNumUInt32(value);
                return value;
        }
        return value;
    }
    #endregion


    #region RW
    /// <summary>
    /// Binary strings use BinaryWriter's length-prefixed format. Tokens are taken as they are,
    /// except that each backslash followed by n becomes a newline.
    /// </summary>
    public string RW(string value)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadString(value);

            case RWType.ReadBinary:
                return ReadString(value);

            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public bool RW(bool value)
    {
        return RW(value, null);
    }


    /// <summary>
    /// Stored as one byte, 1 or 0, and any nonzero byte reads as true. In token mode the token is
    /// parsed as a byte, so it must be numeric unless conv maps other text.
    /// </summary>
    public bool RW(bool value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadByte((byte)(value ? 1 : 0), conv) != 0;
            case RWType.ReadBinary:
                return ReadByte((byte)(value ? 1 : 0), conv) != 0;
            case RWType.WriteBinary:
                Write((byte)(value ? 1 : 0));
                break;
        }
        return value;
    }
    public byte RW(byte value)
    {
        return RW(value, null);
    }
    /// <summary>
    /// conv only affects token mode; binary reads and writes ignore it.
    /// </summary>
    public byte RW(byte value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadByte(value, conv);
            case RWType.ReadBinary:
                return ReadByte(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public char RW(char value)
    {
        return RW(value, null);
    }
    public char RW(char value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadChar(value, conv);
            case RWType.ReadBinary:
                return ReadChar(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public UInt16 RW(UInt16 value)
    {
        return RW(value, null);
    }
    public UInt16 RW(UInt16 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadUInt16(value, conv);
            case RWType.ReadBinary:
                return ReadUInt16(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public Int16 RW(Int16 value)
    {
        return RW(value, null);
    }
    public Int16 RW(Int16 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadInt16(value, conv);
            case RWType.ReadBinary:
                return ReadInt16(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public UInt32 RW(UInt32 value)
    {
        return RW(value, null);
    }
    public UInt32 RW(UInt32 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadUInt32(value, conv);
            case RWType.ReadBinary:
                return ReadUInt32(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public Int32 RW(Int32 value)
    {
        return RW(value, null);
    }
    public Int32 RW(Int32 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadInt32(value, conv);
            case RWType.ReadBinary:
                return ReadInt32(value, conv);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }

    /// <summary>
    /// Float, Int64 and UInt64 take no converter; their tokens go straight to the type's Parse.
    /// </summary>
    public float RW(float value)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadSingle(value);
            case RWType.ReadBinary:
                return ReadSingle(value);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public Int64 RW(Int64 value)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadInt64(value);
            case RWType.ReadBinary:
                return ReadInt64(value);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }
    public UInt64 RW(UInt64 value)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadUInt64(value);
            case RWType.ReadBinary:
                return ReadUInt64(value);
            case RWType.WriteBinary:
                Write(value);
                break;
        }
        return value;
    }

    /// <summary>
    /// Packs the bits into whole bytes and sends them as a counted byte array. The result is
    /// rebuilt from those bytes, so a 10-bit array packs into 2 bytes and comes back with 16 bits.
    /// On read the existing value only sets the buffer size, and a larger stored count is read and
    /// discarded. A BitArray with no bits reads and writes nothing.
    /// </summary>
    public System.Collections.BitArray RW(System.Collections.BitArray value)
    {
        if (value.Count > 0)
        {
            byte[] buff = new byte[Mathf.CeilToInt((float)value.Count / 8)];
            value.CopyTo(buff, 0);
            if (RWArray(buff))
                value = new System.Collections.BitArray(buff);
        }
        return value;
    }

    #endregion

    /// <summary>
    /// Writes obj into a temporary buffer, then emits its size and bytes, so a reader takes exactly
    /// that block whether RWInside reads less or more than was written; reading more just hits the
    /// block's end and gets defaults. On read, RWInside's result is returned, while a zero size
    /// leaves obj untouched and reports true.
    /// </summary>
    private bool RW_S<Type>(Type obj) where Type : SavedBaseStructInterface
    {
        if (isWrite)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            DataRW rw = new DataRW(bw);

            obj.RWInside(rw);

            // The temporary writer is a plain, uncompressed one, and its block is copied without
            // going through CreateSub.
            RW_MS((uint)ms.Length);
            if (ms.Length > 0)
            {
                this.bw.Write(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }
        else if (isRead)
        {
            // The size is clamped to the remaining bytes before the buffer is allocated.
            uint nSize = (uint)ClampReadCount(RW_MS((uint)0), 1);
            if (nSize > 0)
            {
                byte[] buffer = new byte[nSize];
                br.Read(buffer, 0, (int)nSize);
                MemoryStream ms = new MemoryStream(buffer);
                BinaryReader tbr = new BinaryReader(ms);
                DataRW rw = new DataRW(tbr);

                return obj.RWInside(rw);
            }
        }
        return true;
    }

    /// <summary>
    /// An array is a count followed by one nested block holding all elements back to back, so
    /// element boundaries exist only through what each RWInside reads. A null array writes a count
    /// of 0 only, and a stored count of 0 reads back as null.
    /// </summary>
    public Type[] RW_S<Type>(Type[] obj) where Type : SavedBaseStructInterface,new()
    {
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    int nNum = (int)RW_MS(0u);
                    if (nNum == 0) return null;

                    Type[] tArray;
                    // An existing array is reused and each element is cleared first. If it is
                    // shorter than the stored count, the extra elements are parsed into throwaway
                    // objects so the block is read in full; if it is longer, the surplus elements
                    // stay cleared.
                    if (obj != null)
                    {
                        tArray = obj;
                        for (int i = 0; i < tArray.Length; i++) tArray[i].Clear();
                    }
                    else
                    {
                        tArray = new Type[nNum];
                    }

                    DataRW subRW = CreateSub();
                    for (int i = 0; i < nNum; i++)
                    {
                        if (i < tArray.Length)
                        {
                            bool bSuccess = false;
                            // Storing RW_S2's return value keeps the update when Type is a value
                            // type, since the interface parameter then works on a boxed copy. An
                            // element whose RWInside reports failure is cleared.
                            tArray[i] = (Type)RW_S2(tArray[i], subRW, out bSuccess);
                            if(!bSuccess)tArray[i].Clear();
                        }
                        else
                        {
                            (new Type()).RWInside(subRW);
                        }
                    }
                    // On read this only detaches the child; the write side's FinishSub below is
                    // what appends the block to this writer.
                    subRW.FinishSub();

                    return tArray;
                }
            case RWType.WriteBinary:
                {
                    if (obj == null)
                    {
                        RW_MS(0);
                        return obj;
                    }
                    RW_MS((uint)obj.Length);

                    DataRW subRW = CreateSub();
                    for (int i = 0; i < obj.Length; i++)
                    {
                        obj[i].RWInside(subRW);
                    }
                    subRW.FinishSub();
                }
                break;
        }
        return obj;
    }

    /// <summary>
    /// Returns s so the caller gets back the instance RWInside acted on; bSuccess carries
    /// RWInside's result.
    /// </summary>
    public SavedBaseStructInterface RW_S2(SavedBaseStructInterface s, DataRW data, out bool bSuccess)
    {
        bSuccess = s.RWInside(data);
        return s;
    }

    /// <summary>
    /// Stores an object as its position in objList, using the signed variable-length encoding so a
    /// negative index can be written. On read, any index outside 0 to Length-1 yields null, and -1
    /// is the fallback once the stream runs out. Both sides need the same list in the same order.
    /// Token mode returns obj unchanged.
    /// </summary>
    public Type RW_Index<Type>(Type[] objList, Type obj) where Type : GameDataBase
    {
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    int index = RW_MS(-1);
                    if (index >= 0 && index < objList.Length)
                    {
                        return objList[index];
                    }
                    return null;
                }
            case RWType.WriteBinary:
                {
                    int index = objList.Find(obj);
                    RW_MS(index);
                }
                break;
        }
        return obj;
    }
    /// <summary>
    /// Same index scheme, against a ConstBaseDataArray.
    /// </summary>
    public Type RW_Index<Type>(ConstBaseDataArray<Type> objList, Type obj) where Type : ConstBaseData, new()
    {
        switch (type)
        {
            case RWType.ReadBinary:
                {
                    int index = RW_MS(-1);
                    if (index >= 0 && index < objList.Length)
                    {
                        return objList[index];
                    }
                    return null;
                }
            case RWType.WriteBinary:
                {
                    int index = objList.Find(obj);
                    RW_MS(index);
                }
                break;
        }
        return obj;
    }


    #region RW_MS
    /// <summary>
    /// bool, byte and char have no compact form; RW_MS forwards them to RW.
    /// </summary>
    public bool RW_MS(bool value)
    {
        return RW(value, null);
    }
    public bool RW_MS(bool value,DataConv conv)
    {
        return RW(value, conv);
    }
    public byte RW_MS(byte value)
    {
        return RW(value, null);
    }
    public byte RW_MS(byte value, DataConv conv)
    {
        return RW(value, conv);
    }
    public char RW_MS(char value)
    {
        return RW(value, null);
    }
    public char RW_MS(char value, DataConv conv)
    {
        return RW(value, conv);
    }
    /// <summary>
    /// 16-bit values are widened and sent through the 32-bit variable-length encoding, then
    /// truncated back on read.
    /// </summary>
    public UInt16 RW_MS(UInt16 value)
    {
        return (UInt16)RW_MS((UInt32)value, null);
    }
    public UInt16 RW_MS(UInt16 value, DataConv conv)
    {
        return (UInt16)RW_MS((UInt32)value, conv);
    }
    public Int16 RW_MS(Int16 value)
    {
        return (Int16)RW_MS((Int32)value, null);
    }
    public Int16 RW_MS(Int16 value, DataConv conv)
    {
        return (Int16)RW_MS((Int32)value, conv);
    }
    public UInt32 RW_MS(UInt32 value)
    {
        return RW_MS(value, null);
    }
    /// <summary>
    /// Writes a non-negative int with the unsigned encoding. A negative value is logged, and after
    /// the cast it is at least 0x3FFFFFFF, so a binary write then throws.
    /// </summary>
    public int RW_MSU(int value)
    {
        if (value < 0) Debug.LogError("RW_MSU can write plus value only. write value is " + value);
        return (int)RW_MS((UInt32)value, null);
    }
    /// <summary>
    /// Unsigned variable-length integer. The first byte's low 7 bits hold bits 0-6, and its top bit
    /// means another byte follows. The second byte holds bits 7-13 with the same flag, and when
    /// that flag is set a UInt16 holds bits 14-29. For example, 300 (0x12C) is written as 0xAC then
    /// 0x02, and reading gives 0x2C | (2 &lt;&lt; 7) = 300. In token mode the next token is parsed
    /// as a plain decimal UInt32.
    /// </summary>
    public UInt32 RW_MS(UInt32 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadUInt32(value, conv);
            case RWType.ReadBinary:
                {
                    // At end of stream ReadByte and ReadUInt16 return their all-ones defaults,
                    // which combine into exactly 0x3FFFFFFF. That value is reserved, so seeing it
                    // returns the caller's value.
                    byte b1 = ReadByte(byte.MaxValue, null);
                    UInt32 nRet = (b1 & (UInt32)0x7F);
                    bool hasByte2 = (b1 & 0x80) != 0;
                    if (hasByte2)
                    {
                        byte b2 = ReadByte(byte.MaxValue, null);
                        nRet |= (b2 & (UInt32)0x7F) << 7;
                        if ((b2 & 0x80) != 0)
                        {
                            nRet |= ((UInt32)ReadUInt16(UInt16.MaxValue, null)) << 14;
                            if (nRet == 0x3FFFFFFF)
                            {
                                return value;
                            }
                        }
                    }
                    return nRet;
                }
            case RWType.WriteBinary:
                {
                    // Values beyond 30 bits cannot be encoded, and 0x3FFFFFFF itself is the end
                    // marker, so both throw NotSupportedException. Below 0x80 takes one byte,
                    // below 0x4000 two, otherwise four.
                    if (value >= 0x3FFFFFFF) throw new System.NotSupportedException();
                    if (value < 0x80)
                    {
                        Write((byte)value);
                    }
                    else
                    {
                        Write((byte)((value & 0x7F) | 0x80));
                        if (value < 0x4000)
                        {
                            Write((byte)((value & 0x3F80) >> 7));
                        }
                        else
                        {
                            Write((byte)(((value & 0x3F80) >> 7) | 0x80));
                            Write((UInt16)((value & 0x3FFFC000) >> 14));
                        }
                    }
                }
                break;
        }
        return value;
    }
    public Int32 RW_MS(Int32 value)
    {
        return RW_MS(value, null);
    }
    /// <summary>
    /// Signed variable-length integer stored as sign and magnitude. The first byte holds magnitude
    /// bits 0-5, a sign flag (0x40) and a continuation flag (0x80). The second byte holds bits 6-12
    /// plus its own continuation flag, and a UInt16 then holds bits 13-28. For example, -5 is the
    /// single byte 0x45, and 100 (0x64) becomes 0xA4 then 0x01.
    /// </summary>
    public Int32 RW_MS(Int32 value, DataConv conv)
    {
        switch (type)
        {
            case RWType.ReadString:
                return ReadInt32(value,conv);
            case RWType.ReadBinary:
                {
                    byte b1 = ReadByte(byte.MaxValue, null);
                    Int32 nRet = (b1 & (Int32)0x3F);
                    bool bMinus = (b1 & 0x40) != 0;
                    bool hasByte2 = (b1 & 0x80) != 0;
                    if (hasByte2)
                    {
                        byte b2 = ReadByte(byte.MaxValue, null);
                        nRet |= (b2 & (Int32)0x7F) << 6;
                        if ((b2 & 0x80) != 0)
                        {
                            nRet |= ReadUInt16(UInt16.MaxValue, null) << 13;
                            // End of stream reads as all-ones bytes, giving magnitude 0x1FFFFFFF
                            // with the sign flag set. Only that combination returns the caller's
                            // value; a positive 0x1FFFFFFF is returned as read.
                            if (nRet == 0x1FFFFFFF)
                            {
                                if (bMinus)
                                {
                                    return value;
                                }
                            }
                        }

                    }
                    // Because sign and magnitude are separate, zero is the single byte 0x00, the
                    // same as unsigned zero.
                    return nRet * (bMinus ? -1 : 1);
                }
            case RWType.WriteBinary:
                {
                    bool bMinus = (value < 0);
                    UInt32 value_fix = (UInt32)Mathf.Abs(value);
                    // Magnitudes of 0x1FFFFFFF or more throw NotSupportedException. Below 0x40
                    // takes one byte, below 0x2000 two, otherwise four.
                    if (value_fix >= 0x1FFFFFFF) throw new System.NotSupportedException();
                    if (value_fix < 0x40)
                    {
                        Write((byte)(((byte)value_fix) | (bMinus ? 0x40 : 0)));
                    }
                    else
                    {
                        Write((byte)((value_fix & 0x3F) | (bMinus ? 0x40 : 0) | 0x80));
                        if (value_fix < 0x2000)
                        {
                            Write((byte)((value_fix & 0x1FC0) >> 6));
                        }
                        else
                        {
                            Write((byte)(((value_fix & 0x1FC0) >> 6) | 0x80));
                            Write((UInt16)((value_fix & 0x1FFFE000) >> 13));
                        }
                    }
                }
                break;
        }
        return value;
    }
    #endregion

    #region Write
    /// <summary>
    /// These write helpers act only in WriteBinary mode and report false otherwise; the RW methods
    /// ignore that result.
    /// </summary>
    public bool WriteArrayNumByte(byte value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool WriteArrayNumUInt16(UInt16 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool WriteArrayNumUInt32(UInt32 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }

    public bool Write(string value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(byte value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(char value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(UInt16 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(Int16 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(UInt32 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(Int32 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(float value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(Int64 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    public bool Write(UInt64 value)
    {
        switch (type)
        {
            case RWType.WriteBinary:
                bw.Write(value);
                return true;
        }
        return false;
    }
    #endregion

    #region Read
    /// <summary>
    /// In token mode no count is read from the tokens; nMax is returned as the count instead.
    /// </summary>
    public byte ReadArrayNumByte(byte value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return (byte)nMax;
            case RWType.ReadBinary:
                return ReadByte(value, null);
        }
        return value;
    }
    public UInt16 ReadArrayNumUInt16(UInt16 value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return (UInt16)nMax;
            case RWType.ReadBinary:
                return ReadUInt16(value, null);
        }
        return value;
    }
    public UInt32 ReadArrayNumUInt32(UInt32 value, uint nMax)
    {
        switch (type)
        {
            case RWType.ReadString:
                return nMax;
            case RWType.ReadBinary:
                return ReadUInt32(value, null);
        }
        return value;
    }
    /// <summary>
    /// Returns value when the tokens are used up or no byte is left in the binary stream. The
    /// binary check looks for a single byte, the start of BinaryReader's length prefix.
    /// </summary>
    public string ReadString(string value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    return strings[nIndex++].Replace("\\n", "\n");
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 1))
                {
                    return br.ReadString();
                }
                break;
        }
        return value;
    }
    /// <summary>
    /// True when at least nSize bytes lie between the position and the end; it relies on the stream
    /// reporting its Length.
    /// </summary>
    public bool CheckReadSize(BinaryReader br, int nSize)
    {
        if (br.BaseStream.Length >= br.BaseStream.Position + nSize)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pattern shared by the Read methods. In token mode they parse the next token, through conv
    /// when given, and advance nIndex. In binary mode they read only when the full width remains.
    /// Otherwise they return the passed value and consume nothing, which is how callers' defaults
    /// survive truncated input. A malformed token makes Parse throw rather than fall back.
    /// </summary>
    public byte ReadByte(byte value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvByte(strings[nIndex++]);
                    else return byte.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 1))
                {
                    return br.ReadByte();
                }
                break;
        }
        return value;
    }
    public char ReadChar(char value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvChar(strings[nIndex++]);
                    else return char.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 1))
                {
                    return br.ReadChar();
                }
                break;
        }
        return value;
    }



    public UInt16 ReadUInt16(UInt16 value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvUInt16(strings[nIndex++]);
                    else return UInt16.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                // Needs two bytes; with only one left it returns value and leaves that byte
                // unread.
                if (CheckReadSize(br, 2))
                {
                    return br.ReadUInt16();
                }
                break;
        }
        return value;
    }
    public Int16 ReadInt16(Int16 value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvInt16(strings[nIndex++]);
                    return Int16.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 2))
                {
                    return br.ReadInt16();
                }
                break;
        }
        return value;
    }


    public UInt32 ReadUInt32(UInt32 value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvUInt32(strings[nIndex++]);
                    else return UInt32.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 4))
                {
                    return br.ReadUInt32();
                }
                break;
        }
        return value;
    }
    public Int32 ReadInt32(Int32 value, DataConv conv = null)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    if (conv != null) return conv.ConvInt32(strings[nIndex++]);
                    return Int32.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 4))
                {
                    return br.ReadInt32();
                }
                break;
        }
        return value;
    }

    /// <summary>
    /// Single.Parse without a format provider uses the current culture, so token text must use that
    /// culture's decimal separator.
    /// </summary>
    public float ReadSingle(float value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    return Single.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 4))
                {
                    return br.ReadSingle();
                }
                break;
        }
        return value;
    }
    public Int64 ReadInt64(Int64 value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    return Int64.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 8))
                {
                    return br.ReadInt64();
                }
                break;
        }
        return value;
    }
    public UInt64 ReadUInt64(UInt64 value)
    {
        switch (type)
        {
            case RWType.ReadString:
                if (nIndex < strings.Length)
                {
                    return UInt64.Parse(strings[nIndex++]);
                }
                break;
            case RWType.ReadBinary:
                if (CheckReadSize(br, 8))
                {
                    return br.ReadUInt64();
                }
                break;
        }
        return value;
    }
    #endregion

    /// <summary>
    /// Converts token text to numbers in ReadString mode. The default parses an Int32 and casts it
    /// to each narrower type, so overriding ConvNumber changes every integer conversion at once,
    /// while overriding one method changes a single type.
    /// </summary>
    public class DataConv
    {
        public DataConv() { }

        public virtual byte ConvByte(string t)
        {
            return (byte)ConvNumber(t);
        }
        public virtual char ConvChar(string t)
        {
            return (char)ConvNumber(t);
        }
        public virtual UInt16 ConvUInt16(string t)
        {
            return (UInt16)ConvNumber(t);
        }
        public virtual Int16 ConvInt16(string t)
        {
            return (Int16)ConvNumber(t);
        }
        public virtual UInt32 ConvUInt32(string t)
        {
            return (UInt32)ConvNumber(t);
        }
        public virtual Int32 ConvInt32(string t)
        {
            return ConvNumber(t);
        }
        /// <summary>
        /// Int32.Parse throws on text that is not an integer, so the RW call that asked for the
        /// conversion throws as well.
        /// </summary>
        public virtual Int32 ConvNumber(string t)
        {
            return Int32.Parse(t);
        }


        public virtual Single ConvSingle(string t)
        {
            return Single.Parse(t);
        }
    }
}
