/*
 * String and byte-array helpers used across the program. The path helpers split on '/' and locate
 * the last '.'. Hex and Base64 conversions wrap StringBuilder and Convert. The hash helpers encode
 * a UTF-8 string, run a System.Security.Cryptography algorithm, and return the digest as Base64 or
 * hex. EncodeToString and DecordToBinary form a matched pair: the first writes a length prefix,
 * three header characters, masked 6-bit groups and check characters, and the second walks the same
 * layout to rebuild the bytes or return null.
 */
using System;
using System.Text;

using UnityEngine;
using System.Security.Cryptography;

public static class StringExtension
{
    /// <summary>
    /// Example: "a/b/c.txt" gives path "a/b/" and file "c.txt". A string with no '/' gives an empty
    /// path and the whole string as file.
    /// </summary>
    public static void SepalatePath(this string filename, out string path, out string file)
    {
        string[] splitResult = filename.Split('/');
        path = string.Empty;
        for (int i = 0; i < splitResult.Length - 1; ++i)
        {
            path += splitResult[i];
            path += "/";
        }
        file = splitResult[splitResult.Length - 1];
    }

    public static string ToDirectory(this string filename)
    {
        // An empty string makes the index -1, which throws IndexOutOfRangeException.
        if (filename[filename.Length - 1] != '/')
        {
            return filename + "/";
        }
        return filename;
    }

    public static string GetFileExt(this string filename)
    {
        int index = filename.LastIndexOf(".");
        // The check is index > 0, so a name whose only '.' is its first character, such as ".cfg",
        // returns an empty string.
        if (index > 0)
        {
            return filename.Substring(index + 1);
        }

        return string.Empty;
    }

    public static string GetFileName(this string filename, bool isExt = true)
    {
        int index = filename.LastIndexOf("/");
        // A '/' at index 0 is not stripped, so "/a.txt" stays "/a.txt". With isExt false,
        // "dir/a.tar.gz" gives "a.tar".
        if (index > 0)
        {
            filename = filename.Substring(index + 1);
        }

        if (isExt == false)
        {
            int idx = filename.LastIndexOf(".");
            if (idx >= 0)
            {
                filename = filename.Substring(0, idx);
            }
        }

        return filename;
    }

    public static string ChangeFileExt(this string filename, string ext)
    {
        // Strips from the last '.' anywhere in the string, including one inside a directory name.
        // An empty ext only strips, so "x.png" with "" gives "x".
        int index = filename.LastIndexOf(".");
        if (index >= 0)
        {
            filename = filename.Substring(0, index);
        }
        if (ext != string.Empty)
        {
            filename = filename + "." + ext;
        }

        return filename;
    }

    public static string GetDirectoryName(this string filename)
    {
        string path;
        string file;

        filename.SepalatePath(out path, out file);

        return path;
    }

    public static string GetRelativePath(this string filename, string path)
    {
        if (filename.Length < path.Length)
        {
            return filename;
        }
        // The prefix is compared case-insensitively. Example: "Assets/Img/a.png" with "assets/"
        // gives "Img/a.png". A non-matching or longer path returns the input unchanged.
        string sub = filename.Substring(0, path.Length);
        if (string.Compare(sub, path, true) == 0)
        {
            return filename.Substring(path.Length);
        }
        else
        {
            return filename;
        }
    }

    public static string SplitName(this string name, int nIndex, char c = '_')
    {
        var strResult = name.Split(c);

        // Example: "ab_12_c" with index 1 gives "12". An index outside the parts returns null.
        if (nIndex >= 0 && nIndex < strResult.Length)
        {
            return strResult[nIndex];
        }

        return null;
    }
    public static int SplitNameInt(this string name, int nIndex, char c = '_')
    {
        // Returns -1 both for a missing part and for text that int.Parse rejects. A part that
        // really is "-1" cannot be told apart from those cases.
        var str = SplitName(name, nIndex, c);

        int nResult;

        if (str != null)
        {
            try
            {
                nResult = int.Parse(str);
            }
            catch (Exception)
            {
                nResult = -1;
            }
        }
        else
        {
            return -1;
        }

        return nResult;
    }

    public static byte[] ExtendSize(this byte[] bytes, int nMinSize, byte byFill = 0)
    {
        if (bytes.Length >= nMinSize)
        {
            return bytes;
        }
        // Fill receives the fill byte and the original length. The copy that follows always
        // overwrites the first bytes.Length positions with the source data.
        byte[] newResult = new byte[nMinSize];

        newResult.Fill(byFill, bytes.Length);

        Buffer.BlockCopy(bytes, 0, newResult, 0, bytes.Length);

        return newResult;
    }

    // Base 64
    public static string Base64Encode(this byte[] code)
    {
        return Convert.ToBase64String(code);
    }
    public static byte[] Base64Decode(this string code)
    {
        return Convert.FromBase64String(code);
    }
    ///////////////////////////////////////////////////////////////////////

    public static string ToHexString(this byte[] code)
    {
        // Two lowercase digits per byte. Example: {0x0A, 0xFF} gives "0aff".
        StringBuilder sb = new StringBuilder(code.Length * 2);
        for (int i = 0; i < code.Length; ++i)
        {
            sb.AppendFormat("{0:x2}", code[i]);
        }
        return sb.ToString();
    }

    static int HexChar2Int(char c)
    {
        switch (c)
        {
            case '0': return 0;
            case '1': return 1;
            case '2': return 2;
            case '3': return 3;
            case '4': return 4;
            case '5': return 5;
            case '6': return 6;
            case '7': return 7;
            case '8': return 8;
            case '9': return 9;
            case 'A':
            case 'a': return 10;
            case 'B':
            case 'b': return 11;
            case 'C':
            case 'c': return 12;
            case 'D':
            case 'd': return 13;
            case 'E':
            case 'e': return 14;
            case 'F':
            case 'f': return 15;
        }

        // Any character that is not a hex digit yields -1, and that value then enters the byte
        // arithmetic in HexStringToByteArray.
        return -1;
    }

    public static byte[] HexStringToByteArray(this string code)
    {
        if (code == null || code == string.Empty)
            return null;

        int nLength = code.Length;
        // An odd length is padded on the right. Example: "abc" becomes "abc0", which gives {0xAB,
        // 0xC0}.
        if ((nLength % 2) != 0)
        {
            code = code + "0";
            nLength++;
        }

        byte[] result = new byte[nLength / 2];

        for (int i = 0; i < nLength / 2; i++)
        {
            result[i] = (byte)((StringExtension.HexChar2Int(code[i * 2]) * 16) + StringExtension.HexChar2Int(code[i * 2 + 1]));
        }

        return result;
    }

    /// <summary>
    /// A 64-character alphabet, so each output character carries one 6-bit value. DecordToBinary
    /// must use the same alphabet and constants.
    /// </summary>
    const string szEncodeString = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_@";
    const int nCheckCountInterval = 16;
    const int nCheckCountAddMod = 23;
    public static string EncodeToString(this byte[] code, bool isFix = false)
    {
        StringBuilder buffer = new StringBuilder(256);
        int nIndex;
        uint uiBuff = 0;
        int i;
        int nBuffSize = 0;
        int nSrcSize = code.GetLength(0);
        int nCheckCount = nSrcSize;
        uint uiCheckValue = 0;
        int nIndexCount = 0;

        // Writes the byte count in base 32, lowest digit first. Every digit except the last gets
        // bit 0x20 as a continuation mark. Example: 40 gives indices 40 (8|0x20) then 1. A
        // zero-length input writes no digits.
        while (nCheckCount > 0)
        {
            int nCheckSub = nCheckCount % 32;
            nCheckCount = nCheckCount / 32;

            if (nCheckCount > 0)
            {
                nCheckSub = nCheckSub | 0x20;
            }
            buffer.Append(szEncodeString[nCheckSub]);
        }

        // Three header characters follow: the check seed, the key XORed into the final check, and
        // the starting mask. isFix makes the output repeatable, while otherwise they come from
        // GameMath.rand(64).
        if (isFix)
        {
            uiCheckValue = 17;
            i = 29;
            nIndex = 52;
        }
        else
        {


            uiCheckValue = (uint)GameMath.rand(64);
            i = GameMath.rand(64);
            nIndex = GameMath.rand(64);
        }
        buffer.Append(szEncodeString[(int)uiCheckValue]);
        buffer.Append(szEncodeString[i]);
        buffer.Append(szEncodeString[nIndex]);

        // Bits are taken least significant first. Example: with isFix and input {0xFF}, the low 6
        // bits give 63, written as index 63^52 = 11. The mask becomes (52*21+7)&63 = 11, and the
        // check becomes 17+63+1 = 81.
        for (nCheckCount = 0; nCheckCount < nSrcSize || nBuffSize >= 6;)
        {
            if (nBuffSize < 6)
            {
                uiBuff |= ((uint)code[nCheckCount++] << nBuffSize);
                nBuffSize += 8;
            }

            int nTemp = (int)(uiBuff & 0x3F);
            uiBuff >>= 6;
            nBuffSize -= 6;

            buffer.Append(szEncodeString[nTemp ^ nIndex]);

            nIndex = (nIndex * 21 + 7) & 0x3F;
            ++nIndexCount;

            // The check adds each 6-bit value plus its running count mod 23. After every 16th
            // value, its low 6 bits are inserted as an extra character.
            uiCheckValue += (uint)(nTemp + (nIndexCount % nCheckCountAddMod));
            if ((nIndexCount % nCheckCountInterval) == 0)
            {
                buffer.Append(szEncodeString[(int)uiCheckValue & 0x3F]);
            }
        }

        // Fewer than 6 bits remain here. Continuing the example, the 2 leftover bits give 3,
        // written as 3^11 = 8, and the check becomes 81+3+2 = 86.
        if (nBuffSize > 0)
        {
            buffer.Append(szEncodeString[(int)(uiBuff ^ nIndex)]);
            ++nIndexCount;
            uiCheckValue += (uint)(uiBuff + (nIndexCount % nCheckCountAddMod));
            if ((nIndexCount % nCheckCountInterval) == 0)
            {
                buffer.Append(szEncodeString[(int)(uiCheckValue & 0x3F)]);
            }
        }
        // Closes with (check ^ key) & 63. In the example, (86^29)&63 = 11, so the full index
        // sequence is 1, 17, 29, 52, 11, 8, 11.
        buffer.Append(szEncodeString[(int)((uiCheckValue ^ i) & 0x3F)]);
        return buffer.ToString();
    }

    public static byte[] DecordToBinary(this string code)
    {
        int nAryCount = 0;
        int nSub = 1;
        int nEncodeLen = code.Length;
        int nLoopCount = 0;
        bool isError = false;
        // isError ends the loop after the first digit without bit 0x20, which is the last length
        // digit. nAryCount then holds the byte count rebuilt from the base-32 digits.
        for (nLoopCount = 0; nLoopCount < nEncodeLen && !isError; ++nLoopCount)
        {
            int nSrc = szEncodeString.IndexOf(code[nLoopCount]);
            if ((nSrc & 0x20) != 0)
            {
                nSrc &= 0x1F;
            }
            else
            {
                isError = true;
            }

            nAryCount += nSrc * nSub;
            nSub <<= 5;
        }
        // Returns null when fewer than the three header characters follow the length digits.
        if ( nLoopCount + 3 > nEncodeLen) 
        {
            return null;
        }

        uint uiCheck = (uint)szEncodeString.IndexOf(code[nLoopCount]); 
        ++nLoopCount;
        uint i = (uint)szEncodeString.IndexOf(code[nLoopCount]); 
        ++nLoopCount;
        uint index = (uint)szEncodeString.IndexOf(code[nLoopCount]); 
        ++nLoopCount;

        int nCheckCount = 0;
        byte[] buff = null;
        if (nAryCount > 0)
        {
            buff = new byte[nAryCount];
            int nTempCount = 0;
            uint dTemp = 0;
            int nBuffSize = 0;
            // Reverses the encoder. Each character is unmasked with the same mask sequence and
            // appended above the buffered bits. A byte is emitted whenever 8 bits are buffered,
            // until nAryCount bytes exist.
            while ((nLoopCount < nEncodeLen || nBuffSize >= 8) && nTempCount < nAryCount)
            {
                if (nBuffSize < 8)
                {
                    uint uiTemp = (uint)(szEncodeString.IndexOf(code[nLoopCount]) ^ (long)index); ++nLoopCount;
                    index = (index * 21 + 7) & 0x3F;
                    dTemp |= (uiTemp << nBuffSize);
                    nBuffSize += 6;

                    ++nCheckCount;
                    uiCheck += (uint)(uiTemp + (nCheckCount % nCheckCountAddMod));
                    if ((nCheckCount % nCheckCountInterval) == 0)
                    {
                        // Every 16th value must be followed by a check character equal to the low
                        // 6 bits of the running sum. A missing or mismatched check character
                        // returns null.
                        if (nLoopCount >= nEncodeLen)
                        {
                            return null;
                        }

                        uint uiCheckCode = (uint)szEncodeString.IndexOf(code[nLoopCount]);
                        ++nLoopCount;
                        if (uiCheckCode != (uiCheck & 0x3F))
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    buff[nTempCount] = (byte)(dTemp & 0xFF); ++nTempCount; dTemp >>= 8; nBuffSize -= 8;
                }
            }

            // A final character must remain and must equal (check ^ key) & 63, or the result is
            // null.
            if (nLoopCount >= nEncodeLen)
            {
                return null;
            }

            {
                uint uiCheckCode = (uint)szEncodeString.IndexOf(code[nLoopCount]);
                ++nLoopCount;
                if (uiCheckCode != ((uiCheck ^ i) & 0x3F))
                {
                    return null;
                }
            }

            // Unused trailing characters or too few bytes also give null. A zero length skips all
            // of this and returns null.
            if (nTempCount < nAryCount || nLoopCount < nEncodeLen)
                return null;
        }

        return buff;
    }

    /// <summary>
    /// Returns the text unchanged.
    /// </summary>
    static public string Localize(this string text)
    {
        return text;
    }

    static public string EncodeTo64(this string text)
    {
        // Round trip with DecodeFrom64: UTF-8 bytes, then Base64.
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(text);

        string strBase64 = Convert.ToBase64String(encbuff);
        return strBase64;
    }

    static public string DecodeFrom64(this string text)
    {
        byte[] decbuff = Convert.FromBase64String(text);

        string strString = System.Text.Encoding.UTF8.GetString(decbuff);

        return strString;
    }

    #region Hash

    /// <summary>
    /// SHA-256, SHA-1, MD5 and HMAC-SHA256 digests of the UTF-8 text. HMAC takes its key as UTF-8
    /// bytes.
    /// </summary>
    public static string ToHashSHA256(this string srcStr, bool isBase64 = true)
    {
        return ComputeHash(srcStr, new SHA256Managed(), isBase64);
    }

    public static string ToHashSHA1(this string srcStr, bool isBase64 = true)
    {
        return ComputeHash(srcStr, new SHA1Managed(), isBase64);
    }
    public static string ToHashMD5(this string srcStr, bool isBase64 = true)
    {
        return ComputeHash(srcStr, MD5.Create(), isBase64);
    }

    public static string ToHashHMACSHA256(this string srcStr, string key, bool isBase64 = true)
    {
        return ComputeHash(srcStr, new HMACSHA256(Encoding.UTF8.GetBytes(key)), isBase64);
    }

    /// <summary>
    /// isBase64 chooses between Base64 output and lowercase hex from ToHexString.
    /// </summary>
    private static string ComputeHash(string srcStr, HashAlgorithm hash, bool isBase64)
    {
        byte[] srcBytes = Encoding.UTF8.GetBytes(srcStr);
        byte[] dstBytes = hash.ComputeHash(srcBytes);

        if (isBase64)
        {
            return Base64Encode (dstBytes);
        }
        else
        {
            return ToHexString(dstBytes);
        }
    }

    #endregion Hash


    /// <summary>
    /// Maps a layer name, matched exactly and case-sensitively, to its SortingLayerID value.
    /// Unknown names return -1.
    /// </summary>
    public static int Conv2SortingLayerOrder(this string str)
    {
        if (str == "Default")
        {
            return (int)SortingLayerID.Default;
        }
        if (str == "HighPriority")
        {
            return (int)SortingLayerID.HighPriority;
        }
        if (str == "FullScreenEffect")
        {
            return (int)SortingLayerID.FullScreenEffect;
        }
        if (str == "Processing")
        {
            return (int)SortingLayerID.Processing;
        }
        if (str == "TopUI")
        {
            return (int)SortingLayerID.TopUI;
        }
        if (str == "Script")
        {
            return (int)SortingLayerID.Script;
        }
        if (str == "MostFront")
        {
            return (int)SortingLayerID.MostFront;
        }
        return -1;
    }


    /// <summary>
    /// Accepts only the ASCII digits '0' to '9'.
    /// </summary>
    public static bool isNumber(this char c)
    {
        switch (c)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return true;
        }
        return false;
    }

    /// INT値変換可能かを判定
    /// <param name="str">判定する文字列</param>
    /// <returns>INT値変換可能：true  INT値変換不可：false</returns>
    public static bool isNumber(this string s)
    {
        int number;

        // int.TryParse accepts a leading sign and surrounding whitespace. It returns false for
        // null, for text that is not a number and for values outside the int range.
        return int.TryParse(s, out number);
    }


}
