/*
 * Loads a bitmap font's glyph and kerning tables and lays strings out into lines of positioned
 * glyphs. Init first tries a packed binary table from Resources. In the Windows editor in debug
 * mode it falls back to parsing a text .fnt file and writing the binary back. It then loads the
 * texture and materials, or borrows them from a shared font. GetLocation and GetLineStringLength
 * pass each character through CheckChar for whitespace and GetCharInside for glyphs, wrap at a
 * width limit and apply kinsoku line-break rules. Glyph and kerning lookups are binary searches,
 * so both tables must stay sorted by id, and a font that names a shared font must be initialised
 * after it.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

//!HTMLタグ対応フォント構造体
[System.Serializable][StructLayout(LayoutKind.Sequential, Pack = 4)]
public class FontDataSet
{
	/// <summary>
	/// Packs one glyph into a 16-bit id and two 32-bit words. The first word holds width, height, x
	/// and y offset and advance in 6-bit fields; the second holds texture x and y in 11-bit fields
	/// and a 2-bit channel.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CharData
	{
		ushort idValue;
		uint __data1;
		uint __data2;

		public CharData(ushort _id){
			this = new CharData();
			id = _id;
			__data1 = 0;
			__data2 = 0;
		}
		public UInt16 id { get { return idValue; } set { idValue = value; } }
		/// <summary>
		/// Extracts nBit bits starting at bit nShift; if bits 12 to 17 hold 10, GetData(b, 12, 6)
		/// gives 10, which xOffset then turns into -6.
		/// </summary>
		int GetData(uint buffer, int nShift, int nBit){
			return (int)(((buffer >> nShift) & ((1 << nBit) - 1)));
		}
		/// <summary>
		/// Clears the field's bits before OR-ing in the shifted value; the value itself is not
		/// masked, so callers must keep it within nBit bits or it spills into the next field.
		/// </summary>
		void SetData(ref uint buffer, int nData, int nShift, int nBit){
			uint uData;
			buffer = buffer & ~((((uint)1 << nBit) - 1) << nShift);
			uData =  (uint)(nData << nShift);
			buffer = buffer | (uData);
		}
		public int width { get { return GetData(__data1, 0, 6); } set { SetData(ref __data1, value, 0, 6); } }
		public int height { get { return GetData(__data1, 6, 6); } set { SetData(ref __data1, value, 6, 6); } }
		/// <summary>
		/// Offsets are stored with a bias of 16, so the 6-bit field covers -16 to 47; setting -6
		/// stores 10.
		/// </summary>
		public int xOffset { get { return GetData(__data1, 12, 6) - 16; } set { SetData(ref __data1, value + 16, 12, 6); } }
		public int yOffset { get { return GetData(__data1, 18, 6) - 16; } set { SetData(ref __data1, value + 16, 18, 6); } }
		public int xNext { get { return GetData(__data1, 24,  6); } set { SetData(ref __data1, value, 24, 6); } }
		/// <summary>
		/// Texture coordinates get 11 bits each, covering 0 to 2047 pixels; the 2-bit channel holds
		/// 0 to 3.
		/// </summary>
		public int xImage { get { return GetData(__data2, 0, 11); } set { SetData(ref __data2, value, 0, 11); } }
		public int yImage { get { return GetData(__data2, 11, 11); } set { SetData(ref __data2, value, 11, 11); } }
		public int channel { get { return GetData(__data2, 22,  2); } set { SetData(ref __data2, value, 22,  2); } }

		/// <summary>
		/// Exposes the whole second word as one int, overlapping xImage, yImage and channel.
		/// </summary>
		public int dataOffset { get{ return (int)__data2; } set{ __data2 = (uint)value; } }
		/// <summary>
		/// Serves both loading and saving: each field goes through the DataRW and takes back what
		/// it returns, so the field order here defines the binary format.
		/// </summary>
		public bool RW(DataRW data)
		{
			id = data.RW(id);
			__data1 = data.RW(__data1);
			__data2 = data.RW(__data2);
			return true;
		}
	}
	/// <summary>
	/// Glyph table sorted by id ascending; GetChar's binary search depends on that order.
	/// </summary>
	private CharData[] m_cCharData;
	/// <summary>
	/// Keys one kerning pair by a 32-bit id with the first character in the high 16 bits and the
	/// second in the low 16, so sorting by id orders pairs by first character and then by second,
	/// as GetKerning's search expects.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct KerningData
	{
		uint idValue;
		byte __amount;
		
		public UInt16 idFirst { get { return (UInt16)((id >> 16) & 0xffff); } set { id &= 0xffff; id |= (UInt32)value << 16; } }
		public UInt16 idSecond { get { return (UInt16)(id & 0xffff); } set { id &= 0xffff0000; id |= (UInt32)value; } }
		public uint id{ get{ return idValue; } set{ idValue = value; } }
		/// <summary>
		/// The amount is kept in a byte with a bias of 128, covering -128 to 127; an amount of -3
		/// is stored as 125.
		/// </summary>
		public int amount { get { return __amount - 128; } set { __amount = (byte)( value + 128 ); } }

		/// <summary>
		/// Transfers the two characters separately and rebuilds the packed id from them afterwards.
		/// </summary>
		public bool RW(DataRW data)
		{
			uint first = data.RW_MS(idFirst);
			uint second = data.RW_MS(idSecond);
			id = (first << 16) | second;
			__amount = data.RW(__amount);
			return true;
		}
	}

	/// <summary>
	/// One placed glyph: x is its left edge in pixels within the line, fUL and fVT are its
	/// normalised texture coordinates, and fItalic is the italic rate of the font that supplied it.
	/// </summary>
	public struct CharLocation
	{
		public CharData data;
		public int x;
		public float fUL;
		public float fVT;
		public float fItalic;
	}

	/// <summary>
	/// One output line: width is the pen position when the line was closed, and locations is null
	/// for a line with no glyphs.
	/// </summary>
	public struct CharLocationLine
	{
		public int width;
		public CharLocation[] locations;
	}

	/// <summary>
	/// Kerning table sorted by packed pair id; it stays null when the source has no kerning
	/// entries.
	/// </summary>
	private KerningData[] m_cKerningData;
	private Texture2D m_cTexture;
	//表示フォントを複数に渡って共通で使っている場合は、これをNullにせず、そっちから引っ張る。
	private FontDataSet m_cSharedFont;


	/// <summary>
	/// Pixel offsets added to each glyph's texture x and y while parsing the text file, letting
	/// glyph sets sit in different regions of one texture.
	/// </summary>
	public int m_nTexOffsetX { get; private set; }
	public int m_nTexOffsetY { get; private set; }
	/// <summary>
	/// Added to every glyph's y offset while parsing the text file, so the written binary already
	/// includes it.
	/// </summary>
	public int m_nDrawOffsetY { get; private set; }

	//イタリック率。xNextに対して掛け合わせて使う。
	private float m_fItalicRate;


	//特定データを119->128に移植するためのもの
	int hankakuSpaceSize = -1;
	/// <summary>
	/// Both space widths start at -1, meaning not yet measured; CheckChar fills each on first use
	/// and reuses it afterwards.
	/// </summary>
	int zenkakuSpaceSize = -1;

	public FontDataSet(){
		m_nTexOffsetX = 0;
		m_nTexOffsetY = 0;
	}

	// Use this for initialization
	public bool Init(string settingText, string fontResourceName, FontDataSet sharedFont = null, int nOffsX = 0, int nOffsY = 0, int nDrawOffsY = 0, float fItalicRate = 0.0f, Material normalMaterial = null, Material multiTexMaterial = null){
		m_nTexOffsetX = nOffsX;
		m_nTexOffsetY = nOffsY;
		m_nDrawOffsetY = nDrawOffsY;

		m_cSharedFont = sharedFont;

		m_fItalicRate = fItalicRate;

		// Defaults used when no source supplies the sizes; Read or ReadText overwrite them.
		fontHeight = 28;
		fontSize = 36;
		// If the binary table is missing outside the Windows editor debug case, Init does not fail
		// here and goes on to the texture.
		if(Read(settingText) == false){
			//binaryが無いのでテキストファイルを読む
			if(Application.platform == RuntimePlatform.WindowsEditor && GameController.isDebugMode)
			{
				Debug.Log("Reading Font Setting by Text '" + settingText + "'");

				if(ReadText(settingText) == true)
				{
					Debug.Log("Read Font Setting Success");

					// Saves the parsed tables as a binary asset so later runs take the Read path.
					Write(settingText);
				}
				else
				{
					Debug.Log("Read Font Setting Failer");
					return false;
				}
			}
		}

		// A font without a shared font owns its texture and materials; otherwise it reuses the
		// shared font's, which must already be initialised.
		if(m_cSharedFont == null){
			//テクスチャをロード
			m_cTexture = Resources.Load("Font/" + fontResourceName) as Texture2D;
			// A missing texture drops both tables and makes Init fail.
			if(m_cTexture == null)
			{
				//テクスチャがない
				m_cCharData = null;
				m_cKerningData = null;
				Debug.Log("Read Font Texture Failer '" + fontResourceName + "'");
				return false;
			}

			//フォントテクスチャを表示する為の共有マテリアルを生成
			if(null == normalMaterial)
			{
				// With no material passed in, a new one is built from a shader loaded from
				// Resources; a passed-in material is reused, but its main texture is replaced with
				// this font's texture.
				material = new Material(Resources.Load("Shader/KTUIBmpTextShader") as Shader);
				material.name = "Common_BmpTextMateral_" + fontResourceName;
				material.mainTexture = m_cTexture;
			}
			else
			{
				material = normalMaterial;
				material.mainTexture = m_cTexture;
			}

			// マルチテクスチャ合成版
			if(null == multiTexMaterial)
			{
				materialMT = new Material(Resources.Load("Shader/KTUIBmpTextShader_MT") as Shader);
				materialMT.name = "Common_BmpTextMateral_MT_" + fontResourceName;
				materialMT.mainTexture = m_cTexture;
			}
			else
			{
				materialMT = multiTexMaterial;
				materialMT.mainTexture = m_cTexture;
			}

			// 透明度対応版
			materialAlpha = new Material(Resources.Load("shader/KTUIBmpTextShader_Alpha") as Shader);
			// The alpha material is always created anew, whatever materials were passed in.
			materialAlpha.name = "Common_BmpTextMateral_Alpha_" + fontResourceName;
			materialAlpha.mainTexture = m_cTexture;
		}else{
			// Texture, materials and baseline come from the shared font, replacing any fontHeight
			// this font read itself.
			m_cTexture = m_cSharedFont.m_cTexture;
			material = m_cSharedFont.material;
			materialMT = m_cSharedFont.materialMT;
			materialAlpha = m_cSharedFont.materialAlpha;
			fontHeight = m_cSharedFont.fontHeight;
		}
		return true;
	}

	//ラインを作って返す
	CharLocation[] CopyLine(CharLocation[] lineString, int nString){
		// Copies the first nString entries out of the scratch buffer so the buffer can be reused
		// for the next line; zero or negative counts give null.
		if(nString <= 0) return null;

		var cVal = new CharLocation[nString];
		for(var j=0; j<nString; j++)
		{
			cVal[j] = lineString[j];
		}
		return cVal;
	}

	//チェック処理の影響が出ないように別関数化
	bool CheckChar(char c, ref int x, out bool isNextLine, int nTabWidth = 0){
		// Handles characters that take no glyph: it updates x for them and returns true. Any other
		// character returns false and is left to GetCharInside. Only a line feed sets isNextLine.
		isNextLine = false;
		if(c == '\n'){
			isNextLine = true;
		}else if(c == '\r'){
			//改行コードは無視する
		}else if(c == ' '){
			// The half-width space takes the advance of the '0' glyph, or half of fontHeight when
			// that glyph is missing, and is cached after the first space.
			if(hankakuSpaceSize < 0){
				//半角スペースサイズを取得
				CharData data = GetChar((ushort)'0');
				if(data.id != (UInt16)0){
					//0のサイズを半角のサイズにする
					hankakuSpaceSize = data.xNext;
				}else{
					hankakuSpaceSize = fontHeight / 2;
				}
			}
			x += hankakuSpaceSize;
		}else if(c == '　'){
			//全角スペースは特別な処理
			if(zenkakuSpaceSize < 0){
				//全角スペースサイズを取得
				CharData data = GetChar((ushort)'０');
				// The full-width space likewise takes the full-width zero's advance, or the whole
				// fontHeight.
				if(data.id != (UInt16)0){
					//０のサイズを全角のサイズにする
					zenkakuSpaceSize = data.xNext;
				}else{
					zenkakuSpaceSize = fontHeight;
				}
			}
			x += zenkakuSpaceSize;
		}else if(c == '\t'){
			// Without a given tab width, tab stops fall every twice fontHeight.
			if(nTabWidth <= 0){
				nTabWidth = fontHeight * 2;
			}
			// Moves x to the next tab stop and always advances: with stops of 56, x at 60 goes to
			// 112, and x at 56 also goes to 112.
			x = ((x / nTabWidth) + 1) * nTabWidth;
		}else{
			return false;
		}
		return true;
	}

	//Insideの処理を切り出し
	CharData GetCharInside(char cPrev, char c, out int xNext, out float fItalic){
		// Returns the glyph and its advance including kerning against cPrev, searching this font
		// first and then down the shared font chain. A character found nowhere returns an id-0
		// glyph with xNext 0.
		xNext = 0;
		CharData data = GetChar((ushort)c);
		fItalic = 0.0f;
		if(data.id != (UInt16)0){
			//文字情報は存在する
			xNext = data.xNext;
			if(cPrev != 0)
			{
				xNext += GetKerning(cPrev, c);
			}
		}else if(null != m_cSharedFont){
			//共通遷移は共通遷移からとるよー
			return m_cSharedFont.GetCharInside(cPrev, c, out xNext, out fItalic);
		}

		// fItalic comes from whichever font in the chain supplied the glyph, since a delegated
		// call returns before this line.
		fItalic = m_fItalicRate;
		return data;
	}

	/// <summary>
	/// Counts how many characters from nStart make up the next line within nMaxLineWidth, including
	/// spaces, tabs, characters with no glyph and a closing line feed. nStrings counts only glyphs,
	/// so the kinsoku pull-back never moves i before nStart.
	/// </summary>
	public int GetLineStringLength(string text, int nStart, int nMaxLineWidth, bool isKinsoku = true)
	{
		int x = 0;
		int nTextLength = (text != null)?text.Length:0;
		char cPrev = (char)0;
		
		int i = nStart;
		int nStrings = 0;
		//文字列解読
		for(; i < nTextLength; i++)
		{
			char c = text[i];

			bool isNextLine;
			if(CheckChar(c, ref x, out isNextLine) == true)
			{
				if(isNextLine == true)
				{
					// The line feed belongs to this line, so the next call starts after it.
					i++;
					break;
				}
			}
			else
			{
				int xNext;
				float fItalic;
				//文字データを取得
				CharData data = GetCharInside(cPrev, c, out xNext, out fItalic);
				// Characters with no glyph anywhere in the chain add no width.
				if(data.id != (UInt16)0)
				{
					int kerning = 0;
					if(cPrev != 0)
					{
						kerning = GetKerning(cPrev, c);
					}

					//入る文字入れて範囲内収まるか
					if((x + kerning + xNext) > nMaxLineWidth)
					{
						//入らないので次行って言われちゃった！
						break;
					}

					//文字を入れる。
					nStrings++;
					x += xNext;
				}
			}
		}

		// Kinsoku: while the next line would begin with a character that may not start a line, or
		// this line ends with one that may not end it, one more character moves to the next line.
		// For example, a break just before the full-width stop pulls the preceding character back
		// so it travels with the stop.
		if(isKinsoku == true){
			//カウンタ位置調整（禁則）
			while(nStrings > 0){
				if((i < nTextLength) && isKinsokuS(text[i])){
					i--; nStrings--;
					continue;
				}
				if(isKinsokuE(text[i - 1])){
					i--; nStrings--;
					continue;
				}
				break;
			}
		}
		// Returns the characters consumed, not the glyph count.
		return i - nStart;
	}

	//文字の位置を取りながら
	//幅は引数で指定されている改行位置以上の場合は考慮しない
	//つまり２バイト文字の場合は必ず文字が食い込む
	//key…最初の文字位置
	//value…行単位の文字位置情報
	public CharLocationLine[] GetLocation(string text
	                                    , int nMaxLineWidth = int.MaxValue
	                                    , bool isKinsoku = true
	                                    , int nTabWidth = 0)
	{
		// Output holds at most 128 lines; text beyond the 128th line is dropped.
		CharLocationLine[] lineData = new CharLocationLine[128];

		//位置計算を行うテーブル
		CharLocation[] lineString = new CharLocation[256];

		//出力行数
		int nLine = 0;

		//行文字数
		int nCharNum = 0;

		//横幅
		int x = 0;

		// Null text lays out as no lines and returns null.
		int nTextLength = (text != null)?text.Length:0;
		char cPrev = (char)0;
		
		int i = 0;
		//文字列解読
		for(; i < nTextLength; i++)
		{
			char c = text[i];

			bool isNextLine;
			bool isWidthShortage = false;
			// Whitespace advances x first; if that passes the limit, the line is closed and the
			// character is processed again on the next line.
			if(CheckChar(c, ref x, out isNextLine, nTabWidth) == true)
			{
				//TABとスペースの幅溢れをここで比較
				if(x > nMaxLineWidth)
				{
					isWidthShortage = true;
				}
			}
			else
			{
				int xNext;
				float fItalic;
				//文字データを取得
				CharData data = GetCharInside(cPrev, c, out xNext, out fItalic);
				if(data.id != (UInt16)0)
				{
					int kerning = 0;
					if(cPrev != 0)
					{
						kerning = GetKerning(cPrev, c);
					}

					//入る文字入れて範囲内収まるか
					if((x + kerning + xNext) > nMaxLineWidth)
					{
						//入らないので次行って言われちゃった！
						isWidthShortage = true;
					}else{
						
						//文字を入れる。
						lineString[nCharNum].fUL = (float)data.xImage / (float)widthTexture;
						// V is flipped because glyph y counts down from the top of the image while
						// texture V counts up; yImage 512 on a 2048-high texture gives 0.75.
						lineString[nCharNum].fVT = 1.0f - (float)data.yImage / (float)heightTexture;
						lineString[nCharNum].fItalic = fItalic;
						lineString[nCharNum].data = data;
						// The glyph sits at the pen position plus kerning plus its own x offset,
						// while the pen then moves by xNext, which already includes kerning.
						lineString[nCharNum].x = x + kerning + data.xOffset;
						
						//次の文字位置にする。
						nCharNum ++;
						x += xNext;
					}
				}
			}

			// Stepping i back makes the loop's i++ revisit the character that did not fit, so that
			// character starts the next line.
			if(isWidthShortage == true){
				//確か横幅無理なのが来たので、この文字は記録しない
				//i同期戻して次のループで再び同じ処理をする
				i--;
			}

			//改行と幅のオーバーフローのケースで処理を統合
			if(isNextLine || isWidthShortage || (nCharNum >= 256))
			{
				//行数記録
				int numBack = nCharNum;
				// The counts are saved so the kinsoku pull-back can be undone.
				int iBack = i;
				if(nCharNum > 0)
				{
					//禁則はここで処理
					if(isKinsoku == true && isNextLine != true){
						// Kinsoku applies only to wrapped lines, not to lines ended by a line
						// feed; each pull-back steps i back so the dropped characters are laid out
						// again on the next line.
						while(nCharNum > 0){
							if(((i + 1) < nTextLength) && isKinsokuS(text[i + 1])){
								i--; nCharNum--;
								continue;
							}
							if(isKinsokuE(text[i])){
								i--; nCharNum--;
								continue;
							}
							break;
						}
					}
					// If the rules would empty the line, the line is kept as first laid out.
					if(nCharNum <= 0){
						//ぜんぶの文字がケツから落とされて消えた
						//落とさない
						nCharNum = numBack;
						i = iBack;
					}
					lineData[nLine].locations = CopyLine(lineString, nCharNum);
				}
				else
				{
					lineData[nLine].locations = null;
				}
				lineData[nLine].width = x;
				
				nCharNum = 0;
				nLine ++;
				
				//改行したら前の文字を無視する
				cPrev = (char)0;
				// A new line restarts at x 0 with no previous character for kerning.
				x = 0;
				if(nLine >= 128) break;
			}
		}
		
		// 最終行を追加
		if(nCharNum > 0)
		{
			// Glyphs left after the loop form the last line; a trailing line feed adds no empty
			// line because nCharNum is then 0.
			lineData[nLine].locations = CopyLine(lineString, nCharNum);
			lineData[nLine].width = x;
			nLine++;
		}
		
		
		// 有効なラインの返却
		// nLineが0ならここ何もないからNULLで返すよ
		if(nLine > 0)
		{
			// Copies the used lines into an array of exact size.
			var cChunk = new CharLocationLine[nLine];
			
			for(i=0; i<nLine; i++)
			{
				cChunk[i] = lineData[i];
			}
			
			return cChunk;
		}
		return null;
	}

	//禁則処理
	const char strMaru = '。';
	const char strKuten = '、';
	const char strBuiten = '・';
	const char strChoonpu = 'ー';
	const char excl = '！';

	const char strLquote_d = '）';
	const char strLquote_u = '（';

	/// <summary>
	/// Characters that may not begin a line, such as the full-width stop and comma, closing bracket
	/// and quote, long vowel mark, dash, ellipsis and the full-width exclamation and question
	/// marks.
	/// </summary>
	bool isKinsokuS(char c)
	{
		switch(c)
		{
			case strKuten:
			case strMaru:
			case strBuiten:
			case strChoonpu:
			case '―':
			case '…':
			case '」':
			case excl:
			case strLquote_d:
			case '？':
			case '｡':
				return true;
		}
		return false;
	}
	/// <summary>
	/// Characters that may not end a line: the opening bracket and the opening quote.
	/// </summary>
	bool isKinsokuE(char c)
	{
		switch(c)
		{
			case strLquote_u:
			case '「':
				return true;
		}
		return false;
	}
	#region Query
	/// <summary>
	/// Binary search over the sorted glyph table. A miss returns a glyph with id 0, which callers
	/// treat as no glyph, so a real glyph with id 0 cannot be told apart from a miss.
	/// </summary>
	private CharData GetChar(ushort id)
	{
		int nLeft = 0;
		int nRight = m_cCharData.Length;
		while(nLeft < nRight)
		{
			int m = (nLeft + nRight) / 2;
			if(m_cCharData[m].id < id)
			{
				nLeft = m + 1;
			}
			else if(m_cCharData[m].id > id)
			{
				nRight = m;
			}
			else
			{
				//発見！
				return m_cCharData[m];
			}
		}
		return new CharData(0);
	}
	
	/// <summary>
	/// Packs the pair the same way as KerningData and binary-searches the sorted table, returning 0
	/// when the pair is absent. An id above the last entry returns 0 without searching. Since it
	/// reads the last entry first, it expects a non-empty table.
	/// </summary>
	public int GetKerning(ushort idFirst, ushort idSecond)
	{
		int nLeft = 0;
		int nRight = m_cKerningData.Length;
		
		uint id = (uint)idFirst << 16 | (uint)idSecond;
		if(m_cKerningData[nRight - 1].id < id){
			return 0;
		}
		
		while(nLeft < nRight)
		{
			int m = (nLeft + nRight) / 2;
			if(m_cKerningData[m].id < id)
			{
				nLeft = m + 1;
			}
			else if(m_cKerningData[m].id > id)
			{
				nRight = m;
			}
			else
			{
				//発見！
				return m_cKerningData[m].amount;
			}
		}
		return 0;
	}
	#endregion
	
	#region テキストフォント対応

		/// <summary>
		/// Collapses runs of spaces by repeated replacement until nothing changes, then splits on
		/// single spaces; three spaces take two passes, first to two and then to one.
		/// </summary>
		string[] ReadLine(StreamReader sr){
			string strText = sr.ReadLine();
			while(true){
				string strReplace = strText.Replace("  ", " ");
				if(strReplace == strText){
					strText = strReplace;
					break;
				}
				strText = strReplace;
			}
			return strText.Split(' ');
		}
		/// <summary>
		/// Returns the integer after 'name=' in the first token whose key matches. Tokens without
		/// '=' or starting with it are skipped. A missing key logs an error and yields -1, and a
		/// non-numeric value throws, which ReadText catches.
		/// </summary>
		int GetParam(string[] s, string name){
			for(int i=0; i<s.Length; i++){
				int nIndex = s[i].IndexOf('=');
				if(nIndex <= 0) continue;
				if(s[i].Substring(0, nIndex) == name){
					return int.Parse(s[i].Substring(nIndex + 1));
				}
			}
			Debug.LogError("NotFound Param '" + name + "'");
			Debug.Log(s.ToString());
			return -1;
		}

    /// <summary>
    /// Wraps a glyph so ArrayList.Sort can order glyphs by id; the difference of two 16-bit ids
    /// always fits in an int.
    /// </summary>
    class ReadCharaData : IComparable
    {
		public CharData m_cCharaData;
		public ReadCharaData(CharData s){
			m_cCharaData = s;
		}
		public int CompareTo(object obj){
			return this.m_cCharaData.id - (obj as ReadCharaData).m_cCharaData.id;
		}
	};
    /// <summary>
    /// Compares packed ids explicitly, since the difference of two 32-bit unsigned ids cannot
    /// always be returned as an int.
    /// </summary>
    class ReadKerningData : IComparable
    {
		public KerningData m_cKerningData;
		public ReadKerningData(KerningData s){
			m_cKerningData = s;
		}
		public int CompareTo(object obj){
			if(this.m_cKerningData.id > (obj as ReadKerningData).m_cKerningData.id){
				return 1;
			}
			if(this.m_cKerningData.id < (obj as ReadKerningData).m_cKerningData.id){
				return -1;
			}
			return 0;
		}
	};

	/// <summary>
	/// Parses a text .fnt description from the WorkData folder beside the project's Assets folder,
	/// only in the Windows editor in debug mode.
	/// </summary>
	private bool ReadText(string settingText){
		if(Application.platform != RuntimePlatform.WindowsEditor) return false;
		if(GameController.isDebugMode == false) return false;

		StreamReader sr = null;
		int count = 0;
		ArrayList chardata = new ArrayList();
		ArrayList kerning = new ArrayList();
		try{
			sr = new StreamReader(Application.dataPath + "/../WorkData/Font/" + settingText + ".fnt");
			while(sr.Peek() != -1){
				string[] text = ReadLine(sr);
					     // The common line supplies lineHeight as fontSize and base as fontHeight.
					     if(text[0] == "common"){
					fontSize = GetParam(text, "lineHeight");
					fontHeight = GetParam(text, "base");
			}else if(text[0] == "addinfo"){
				//追加情報は読み飛ばす
			}else if(text[0] == "chars"){
				//文字数取得
				count = GetParam(text, "count");
			}else if(text[0] == "char"){
				//個々の文字の場所を取得
				CharData data = new CharData();
				data.id = (UInt16)GetParam(text, "id");
				data.width = GetParam(text, "width");
				data.height = GetParam(text, "height");
				data.xOffset = GetParam(text, "xoffset");
				// The draw offset and texture offsets are added here, so the stored glyphs already
				// include them.
				data.yOffset = GetParam(text, "yoffset") + m_nDrawOffsetY;
				data.xNext = GetParam(text, "xadvance");
				data.xImage = GetParam(text, "x") + m_nTexOffsetX;
				data.yImage = GetParam(text, "y") + m_nTexOffsetY;
				// The source channel is a single bit flag, turned into its bit index: 1 gives 0,
				// and 4 gives 2.
				switch(GetParam(text, "chnl")){
					case  1: data.channel = 0; break;
					case  2: data.channel = 1; break;
					case  4: data.channel = 2; break;
					case  8: data.channel = 3; break;
					case 16: data.channel = 4; break;
					case 32: data.channel = 5; break;
					case 64: data.channel = 6; break;
					case 128: data.channel = 7; break;
				}
				chardata.Add(new ReadCharaData(data));
			}else if(text[0] == "kerning"){
				//カーニング情報
				KerningData data = new KerningData();
				data.idFirst = (UInt16)GetParam(text, "first");
				data.idSecond = (UInt16)GetParam(text, "second");
				data.amount = GetParam(text, "amount");
				kerning.Add(new ReadKerningData(data));
				}
			}
			sr.Close();

			//ソート処理
			chardata.Sort();
			// Both lists are sorted by id because GetChar and GetKerning use binary search.
			kerning.Sort();

			int nFonts = chardata.Count;
			// With no entries parsed, the existing tables are left as they were.
			if(nFonts > 0){
				m_cCharData = new CharData[nFonts];
				for(int i=0; i<nFonts; i++){
					m_cCharData[i] = (chardata[i] as ReadCharaData).m_cCharaData;
				}
			}
			nFonts = kerning.Count;
			if(nFonts > 0){
				m_cKerningData = new KerningData[nFonts];
				for(int i=0; i<nFonts; i++){
					m_cKerningData[i] = (kerning[i] as ReadKerningData).m_cKerningData;
				}
			}
		}catch(FileNotFoundException){
			Debug.LogError(string.Format("FileNotFound."));
			return false;
		}catch(Exception e){
			Debug.LogError(string.Format("{0} Exception caught.", e.ToString()));
			return false;
		}
		return true;
	}
	/// <summary>
	/// Node of a doubly linked list; InsertChain links it after prev. Both methods touch both
	/// neighbours, so a node must sit between two non-null nodes, as in a circular list or one with
	/// sentinels.
	/// </summary>
	public class BinaryFontState
	{
		public BinaryFontState next;
		public BinaryFontState back;
		public ushort index;
		// 一致回数
		public ushort idChar;
		// 文字位置
		public ushort idLocate;
		public BinaryFontState(ushort id){
			idChar = 0;
			index = id;
			idLocate = 0;
		}
		public void RemoveChain(){
			back.next = next;
			next.back = back;
			next = null;
			back = null;
		}
		public void InsertChain(BinaryFontState prev){
			this.next = prev.next;
			this.back = prev;
			prev.next.back = this;
			prev.next = this;
		}
	};

    /// <summary>
    /// Reads the binary table from a Resources TextAsset in the order Write produced it: font size,
    /// baseline, glyph count and glyphs, then kerning count and kerning pairs. Returns false only
    /// when the asset is missing; zero counts leave the tables unassigned.
    /// </summary>
    private bool Read(string settingText)
	{
		TextAsset cFontData = Resources.Load("Font/" + settingText) as TextAsset;
		if(!cFontData) return false;

		DataRW reader = DataRW.CreateReader(cFontData.bytes);
		fontSize = (int)reader.RW_MS(0);
		fontHeight = (int)reader.RW_MS(0);
		int nFonts = (int)reader.RW_MS(0);
		int i;
		if(nFonts > 0){
			m_cCharData = new CharData[nFonts];
			for(i=0; i<nFonts; i++){
				m_cCharData[i].RW(reader);
			}
		}
		nFonts = (int)reader.RW_MS(0);
		if(nFonts > 0){
			m_cKerningData = new KerningData[nFonts];
			for(i=0; i<nFonts; i++){
				m_cKerningData[i].RW(reader);
			}
		}
		return true;
	}
	/// <summary>
	/// Writes the layout Read expects into the Resources Font folder as a .bytes file, so
	/// Resources.Load can later find it as a TextAsset; a null kerning table is written as a count
	/// of 0.
	/// </summary>
	private bool Write(string settingText){
		if(m_cCharData == null) return false;

		DataRW writer = DataRW.CreateWriter();
		writer.RW_MS((uint)fontSize);
		writer.RW_MS((uint)fontHeight);
		writer.RW_MS((uint)m_cCharData.Length);
		int i;
		for(i=0; i<m_cCharData.Length; i++){
			m_cCharData[i].RW(writer);
		}
		if(m_cKerningData == null){
			writer.RW_MS(0);
		}else{
			writer.RW_MS((uint)m_cKerningData.Length);
			for(i=0; i<m_cKerningData.Length; i++){
				m_cKerningData[i].RW(writer);
			}
		}
		FileStream fs = new FileStream(Application.dataPath + "/Resources/Font/" + settingText + ".bytes", FileMode.Create, FileAccess.Write);
		BinaryWriter bw = new BinaryWriter(fs);
		MemoryStream ms = writer.bw.BaseStream as MemoryStream;
		// GetBuffer can hold more bytes than were written, so only ms.Length bytes are copied.
		bw.Write(ms.GetBuffer(), 0, (int)ms.Length);
		bw.Close();
		return true;
	}
	#endregion

	#region プロパティ

	public Material material { get; set; }
	public Material materialMT { get; set; }
	public Material materialAlpha { get; set; }

	public int fontHeight { get; set; }	//!ベースライン

	public int fontSize{ get; set; }

	public Texture2D texture{ 
		get{ return m_cTexture; }
	}

	/// <summary>
	/// Both report 0 when no texture is loaded.
	/// </summary>
	public int widthTexture{ get{ return (m_cTexture != null) ? m_cTexture.width : 0; } }
	public int heightTexture{ get{ return (m_cTexture != null) ? m_cTexture.height : 0; } }

	#endregion
}
