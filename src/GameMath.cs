/*
 * Bundles the game's shared helpers: two separate GameRand streams (a common one and a battle one
 * whose seed can be set and read back), integer and float utilities, game-speed control, and
 * conversions between world units, pixels and camera viewports. Game speed is built from three
 * parts: pause, the base rate in fExecSpeed, and a push-to-accelerate multiplier. The multiplier
 * and battle flag come from a temporary setting while its progress object is alive and unfinished,
 * and from the permanent one otherwise. DeltaTime scales Unity's frame delta by that combined
 * speed, so callers using it speed up, slow down or freeze together.
 */
using System;
using UnityEngine;

public static class GameMath
{
	private static GameRand		randomCommon;		// 共通の乱数
	private static GameRand		randomBattle;

	private static float		fExecSpeed;			// 実行フレーム進行

	private static float		__fOnPushSpeed = 1.0f;		// 押した時の加速
	private static bool			__isBattle = false;
	/// <summary>
	/// The temporary multiplier wins only while tempSpeedSettingProgress is non-null and not
	/// finished. Once the progress finishes, the permanent value comes back on its own, even if
	/// RemoveTempEnablePushSpeedup is never called.
	/// </summary>
	private static float fOnPushSpeed
	{
		get
		{
			if (tempSpeedSettingProgress != null && !tempSpeedSettingProgress.IsFinish())
			{
				return fTempOnPushSpeed;
			}
			else
			{
				return __fOnPushSpeed;
			}
		}
	}
	/// <summary>
	/// Follows the same switch as fOnPushSpeed, so the multiplier and the battle flag always come
	/// from the same setting, temporary or permanent.
	/// </summary>
	private static bool isBattle
	{
		get
		{
			if (tempSpeedSettingProgress != null && !tempSpeedSettingProgress.IsFinish())
			{
				return isTempBattle;
			}
			else
			{
				return __isBattle;
			}
		}
	}
	private static float fTempOnPushSpeed = 1.0f;		// 押した時の加速
	private static bool isTempBattle = false;
	/// <summary>
	/// Holds the progress object that owns the temporary speed override; null means no override.
	/// </summary>
	private static ProgressInterface tempSpeedSettingProgress = null;

	private static bool __isPause = false;
	public static bool isPause{
		get {return __isPause;}
		set {__isPause = value;}
	}

	//============================
	// 初期化（初回のみ自動呼び出し）
	static GameMath() {
		fExecSpeed = 1f;
		__fOnPushSpeed = 1f;

		randomCommon = new GameRand();
		randomBattle = new GameRand();
	}
	
	//==============================================================
	// 操作系
	//==============================================================
	//****************************************
	// 乱数係ここから↓
	/// <summary>
	/// 0～(nMax-1)の範囲の整数を返す
	/// Overflow避けint引数とuint引数の物を用意した
	/// </summary>
	public static int rand( int nMax ) {
		return randomCommon.rand( nMax );
	}
	/// <summary>
	/// 0～(uMax-1)の範囲の整数を返す
	/// </summary>
	public static int rand( uint uMax ) {
		return randomCommon.rand( uMax );
	}
	/// <summary>
	/// uMin～(uMax-1)の範囲の整数を返す（uMax>uMin）
	/// </summary>
	public static int rand( uint uMin, uint uMax ) {
		return randomCommon.rand( uMin, uMax );
	}

	/// <summary>
	/// 0~1の間の実数の乱数を返す
	/// </summary>
	public static float randF() {
		return randomCommon.GetFloat();
	}

	/// <summary>
	/// min〜maxの間の実数の乱数を返す
	/// </summary>
	public static float randF(float fMin, float fMax) {
		// Scales the 0..1 draw into the range. For example, a draw of 0.25 with min 2 and max 6
		// gives 0.25*4+2 = 3.
		return randF() * (fMax - fMin) + fMin;
	}
	
	
	/// <summary>
	/// -1~1の間の実数の乱数を返す
	/// </summary>
	public static float randF1() {
		// Maps 0..1 onto -1..1; a draw of 0.75 gives 0.5.
		return randF() * 2.0f - 1.0f;
	}

	/// <summary>
	/// 0~1の間の倍精度実数の乱数を返す
	/// </summary>
	public static double randD() {
		return randomCommon.GetDouble();
	}
	/// <summary>
	/// dMinからdMaxの間の倍精度実数の乱数を返す
	/// </summary>
	public static double randD(double dMin, double dMax) {
		return randD() * (dMax-dMin) + dMin;
	}


	//==============================================================
	// 乱数系
	//--------------
	// バトルで使う乱数
	//--------------
	
	/// <summary>
	/// 計算用バトル乱数 ログに残したくない計算用
	/// </summary>
	public static int btlRandNoLog( uint nMax ) {
		return randomBattle.randNoLog( nMax );
	}
	/// <summary>
	/// 計算用バトル乱数
	/// </summary>
	public static int btlRand( int nMax ) {
		return randomBattle.rand( nMax );
	}
	/// <summary>
	/// 計算用バトル乱数
	/// </summary>
	public static int btlRand( uint uMax ) {
		return randomBattle.rand( uMax );
	}
	/// <summary>
	/// 計算用バトル乱数
	/// </summary>
	public static int btlRand( uint uMin, uint uMax ) {
		return randomBattle.rand( uMin, uMax );
	}

	/// <summary>
	/// 計算用バトル乱数
	/// </summary>
	public static float btlRandF() {
		return randomBattle.GetFloat();
	}

	/// <summary>
	/// バトル乱数の初期化
	/// </summary>
	public static ulong btlRandInit() {
		// Returns whatever SetSeed reports. btlRand_GetSeed reads the battle stream's current seed
		// later.
		return randomBattle.SetSeed();
	}

	/// <summary>
	/// 外部指定での乱数の初期化
	/// </summary>
	public static ulong btlRandInit( ulong uSeed ) {
		return randomBattle.SetSeed( uSeed );
	}

	/// <summary>
	/// 現在の乱数のシードを取得
	/// </summary>
	public static ulong btlRand_GetSeed() {
		return randomBattle.GetSeed();
	}


	//==============================================================
	// 数学系スクリプト
	//--------------
	// 数学系

	/// <summary>
	/// Cos01関数 cos 0->1を往復する形 位相遅延付き
	/// </summary>
	public static float Cos01( float f ) {
		// Period 1 with value 0 at whole numbers: f=0 gives 0, f=0.25 gives 0.5, f=0.5 gives 1.
		return (1f - Mathf.Cos(f * Mathf.PI * 2f)) * 0.5f;
	}

	/// <summary>
	/// LineCos01関数 Cos01の折線近似 0->1->0->1 繰り返し
	/// </summary>
	public static float LineCos01( float f ) {
		// Abs makes negative input mirror positive input. For example 0.25 gives 0.5, 0.5 gives 1,
		// and 0.75 gives 0.5, matching Cos01 at those points.
		f = Mathf.Abs(f) % 1f;
		if (f < 0.5f) {
			return f * 2f;
		} else {
			return (1f - f) * 2f;
		}
	}
	
	/// <summary>
	/// int to ushort
	/// </summary>
	public static ushort int2ushort( int value ) {
		// Clamps instead of wrapping as a plain cast would: -5 gives 0 and 70000 gives 65535.
		if (value < ushort.MinValue) {
			return ushort.MinValue;
		} else if (value > ushort.MaxValue) {
			return ushort.MaxValue;
		} else {
			return (ushort)value;
		}
	}

	/// <summary>
	/// int to short
	/// </summary>
	public static short int2short( int value ) {
		if (value < short.MinValue) {
			return short.MinValue;
		} else if (value > short.MaxValue) {
			return short.MaxValue;
		} else {
			return (short)value;
		}
	}

	/// <summary>
	/// int to byte
	/// </summary>
	public static byte int2byte( int value ) {
		if (value < byte.MinValue) {
			return byte.MinValue;
		} else if (value > byte.MaxValue) {
			return byte.MaxValue;
		} else {
			return (byte)value;
		}
	}

	/// <summary>
	/// int to char
	/// </summary>
	public static char int2char( int value ) {
		// char spans the same 0..65535 range as ushort, so clamping works the same way.
		if (value < char.MinValue) {
			return char.MinValue;
		} else if (value > char.MaxValue) {
			return char.MaxValue;
		} else {
			return (char)value;
		}
	}

	// 値の範囲を制限した物を測る
	public static Type MinMax<Type>(Type value, Type min, Type max) where Type : System.IComparable {
		if (value.CompareTo(min) < 0) {
			value = min;
		} else if (value.CompareTo(max) > 0) {
			value = max;
		}
		return value;
	}

	//------------------------
	// 値を指定の値に近づける
	public static int MoveValue( int valueFrom, int valueTo, int maxMove ) {
		// Steps toward the target by at most maxMove and never passes it. 3 toward 10 by 4 gives
		// 7; 9 toward 10 by 4 gives 10. An equal value is returned unchanged.
		if (valueFrom < valueTo) {
			// 足される方
			valueFrom += maxMove;
					
			if (valueFrom > valueTo) {
				valueFrom = valueTo;
			}
		} else if (valueFrom > valueTo) {
			// 引かれる方
			valueFrom -= maxMove;
			
			if (valueFrom < valueTo) {
				valueFrom = valueTo;
			}
		}
		return valueFrom;
	}
	/// <summary>
	/// Float version with the same stepping and clamping rules as the int overload.
	/// </summary>
	public static float MoveValue( float valueFrom, float valueTo, float maxMove ) {
		if (valueFrom < valueTo) {
			// 足される方
			valueFrom += maxMove;
					
			if (valueFrom > valueTo) {
				valueFrom = valueTo;
			}
		} else if (valueFrom > valueTo) {
			// 引かれる方
			valueFrom -= maxMove;
			
			if (valueFrom < valueTo) {
				valueFrom = valueTo;
			}
		}
		return valueFrom;
	}
	
	//---------------------
	// 数を分割して配列として返す
	public static int[] SeparateNumber(int nNumber, bool plusOnly = false)
	{
		// Splits the decimal text into one entry per character. A digit gives its value, '-' gives
		// -1 and any other character gives -2. For example -305 gives [-1,3,0,5].
		string strNumber = nNumber.ToString();
		int[] anNumber = new int[strNumber.Length];
		bool isMinus = false;
		for (int i = 0; i < strNumber.Length; i++)
		{
			if (strNumber[i] >= '0' && strNumber[i] <= '9')
			{
				anNumber[i] = int.Parse(strNumber[i].ToString());
			}
			else if (strNumber[i] == '-')
			{
				anNumber[i] = -1;
				isMinus = true;
			}
			else
			{
				anNumber[i] = -2;
				isMinus = true;
			}
		}
		if (plusOnly)
		{
			if (isMinus)
			{
				// Counts the non-negative entries first to size the array exactly. With plusOnly,
				// -305 becomes [3,0,5].
				int nPlusCount = 0;
				for (int i = 0; i < anNumber.Length; i++)
				{
					if (anNumber[i] >= 0)
					{
						nPlusCount++;
					}
				}
				int[] anPlusNumber = new int[nPlusCount];
				nPlusCount = 0;
				for (int i = 0; i < anNumber.Length; i++)
				{
					if (anNumber[i] >= 0)
					{
						anPlusNumber[nPlusCount++] = anNumber[i];
					}
				}
				anNumber = anPlusNumber;
			}
		}
		return anNumber;
	}

	//----------------------------
	// 桁数を指定して端数を丸める
	public static int CutFraction(int nValue, int nDigit, bool isUp = false)
	{
		// Works on the magnitude and keeps the nDigit leading digits, zeroing the rest, then
		// restores the sign. 12345 with nDigit 2 gives n=1000: 12000 rounding down, 13000 with
		// isUp. -12345 gives -12000 or -13000. Values with nDigit or fewer digits pass through
		// unchanged.
		bool isMinus = false;
		if (nValue < 0)
		{
			nValue = -nValue;
			isMinus = true;
		}
		int nLength = nValue.ToString().Length;
		if (nLength > nDigit)
		{
			int nTenNum = nLength - nDigit;
			int n = 1;
			while (nTenNum-- > 0)
			{
				n *= 10;
			}
			if (isUp)
			{
				if (nValue % n != 0)
				{
					nValue -= nValue % n;
					nValue += n;
				}
			}
			else
			{
				nValue -= nValue % n;
			}
		}
		return (isMinus) ? -nValue : nValue;
	}
	
	//----------------------------
	// 押して加速押しながら戦闘であれば設定を反転させる
	private static bool isSpeedUpPush()
	{
		// Normally, holding the left mouse button means speed up. In battle, when the client
		// setting isBattleSpeedUp is on, this flips, so the game runs fast unless the button is
		// held.
		if (isBattle && ClientSettingData.Instance.isBattleSpeedUp)
		{
			return !Input.GetKey(KeyCode.Mouse0);
		}
		return Input.GetKey(KeyCode.Mouse0);
	}

	//----------------------------
	// 加速モード中
	public static bool isSpeedUp()
	{
		// The 1.01 threshold means a multiplier left at 1 never counts as speed-up mode.
		if (isSpeedUpPush() && fOnPushSpeed > 1.01f)
		{
			return true;
		}
		return false;
	}
	
	//----------------------------
	// 実行フレーム数の取得
	public static float GetGameSpeed()
	{
		// Pause forces 0. Otherwise, with fExecSpeed 1, multiplier 3 and speed-up active, the
		// result is 3; with speed-up inactive it is 1.
		return (isPause)? 0.0f: fExecSpeed * ((!isSpeedUp())? 1f: fOnPushSpeed);
	}
	///// <summary>
	///// ポーズを解除する場合は、goal to 1.0f
	///// </summary>
	public static void SetGameSpeed( float fSpeed )
	{
		fExecSpeed = fSpeed;
	}

	//----------------------------
	// 押した時に加速する設定を変更する
	public static void EnablePushSpeedup( bool isEnable=true, float fSpeed=3f, bool _isBattle=false )
	{
		// Disabling resets the multiplier to 1 and the battle flag to false, which turns off the
		// inversion in isSpeedUpPush.
		if (isEnable) {
			__fOnPushSpeed = fSpeed;
			__isBattle = _isBattle;
		} else {
			__fOnPushSpeed = 1f;
			__isBattle = false;
		}
	}

	//----------------------------
	// 押した時に加速する設定を一時的に変更する
	public static void TempEnablePushSpeedup(ProgressInterface progress, bool isEnable=true, float fSpeed=3f, bool _isBattle=false)
	{
		if (isEnable) {
			fTempOnPushSpeed = fSpeed;
			isTempBattle = _isBattle;
		} else {
			fTempOnPushSpeed = 1f;
			isTempBattle = false;
		}
		// The progress is stored even when isEnable is false. A disabled temporary setting still
		// overrides the permanent one with multiplier 1 until the progress finishes.
		tempSpeedSettingProgress = progress;
	}
	public static void RemoveTempEnablePushSpeedup(ProgressInterface progress)
	{
		// Clears only when the caller owns the current override, so an earlier owner cannot remove
		// a newer owner's setting.
		if (tempSpeedSettingProgress == progress) {
			tempSpeedSettingProgress = null;
		}
	}

	/// <summary>
	/// 変更された実行時間を返す 30fps基準に10fpsで 1f*要望実行回数で返すと動く
	/// </summary>
	//----------------------------
	// フレーム補正付きのデルタタイムを取得
	public static float DeltaTime()
	{
		// Frame time scaled by GetGameSpeed: 0 while paused and multiplied while accelerated.
		return Time.deltaTime * GetGameSpeed();
	}

	public static Vector2 Point2Screen( Vector2 pos, Camera camera=null )
	{
		Rect bounds;
		// A camera that renders to a texture gets its rect computed for that texture; otherwise
		// the main screen rect is used.
		if (camera != null && camera.targetTexture != null) {
			bounds = CameraMain.GetCameraRect(new Rect(0f, 0f, 1f, 1f), camera.targetTexture);
		} else {
			bounds = CameraMain.GetCameraRect(new Rect(0f, 0f, 1f, 1f));
		}

		// Multiplying wxScreen by 0.01 gives the screen width in world units (100 pixels per
		// unit). Dividing and adding 0.5 moves the origin from the center to 0..1. With wxScreen
		// 1000 and x=2.5, that is 0.25+0.5 = 0.75, then scaled into bounds.
		return new Vector2(
							(pos.x / (CameraMain.Instance.wxScreen * 0.01f) + 0.5f) * bounds.width + bounds.xMin,
							(pos.y / (CameraMain.Instance.wyScreen * 0.01f) + 0.5f) * bounds.height + bounds.yMin );
	}

	public static Vector2 Point2MainCameraPos( Vector2 pos )
	{
		// Same normalization as Point2Screen, but without mapping into a camera rect.
		return new Vector2(
							pos.x / (CameraMain.Instance.wxScreen * 0.01f) + 0.5f,
							pos.y / (CameraMain.Instance.wyScreen * 0.01f) + 0.5f );
	}

	public static Vector2 Point2Pixel( Vector2 pos )
	{
		// With wxScreen 1000 and x=2.5, this gives 250+500 = 750 pixels from the left edge.
		return new Vector2(
							pos.x * 100f + CameraMain.Instance.wxScreen / 2f,
							pos.y * 100f + CameraMain.Instance.wyScreen / 2f );
	}

	/// <summary>
	/// 三角形の外接円の算出
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="radius_2">Radius[pixel^2].</param>
	/// <returns>Center[pixel].</returns>
	public static Vector2 CalcCircumcenter( Vector2[] pos, out float radius_2 )
	{
		// Reads the first three points only, so pos needs at least three. Collinear points make
		// the denominators zero, and float division then yields infinity or NaN.
		float x0 = pos[0].x;
		float y0 = pos[0].y;
		float x1 = pos[1].x;
		float y1 = pos[1].y;
		float x2 = pos[2].x;
		float y2 = pos[2].y;

		// 三角形の外接円
		
		float x0_2 = x0 * x0;
		float y0_2 = y0 * y0;
		float x1_2 = x1 * x1;
		float y1_2 = y1 * y1;
		float x2_2 = x2 * x2;
		float y2_2 = y2 * y2;
		// Solves the two equations that make the center equidistant from points 0,1 and from
		// points 0,2. radius_2 stays squared, with no square root.
		float ox = ((y0-y2)*(y0_2 - y1_2 + x0_2 - x1_2) - (y0-y1)*(y0_2 - y2_2 + x0_2 - x2_2)) / (2 * (y0-y2) * (x0-x1) - 2 * (y0-y1) * (x0-x2));
		float oy = ((x0-x2)*(x0_2 - x1_2 + y0_2 - y1_2) - (x0-x1)*(x0_2 - x2_2 + y0_2 - y2_2)) / (2 * (x0-x2) * (y0-y1) - 2 * (x0-x1) * (y0-y2));
		radius_2 = (x0-ox)*(x0-ox) + (y0-oy)*(y0-oy);

		return new Vector2(ox, oy);
	}

	/// <summary>
	/// Outcode bits for where a point lies relative to the rectangle; diagonal regions combine two
	/// bits.
	/// </summary>
	private enum SqFlag
	{
		Inside = 0,
		Left  = 1,
		Right = 2,
		Up    = 4,
		Down  = 8,
	}

	/// <summary>
	/// 三角形の線と四角形のクロスチェック
	/// 重なってる場合は近い片方がouputされる
	/// </summary>
	/// <returns>true</returns>
	/// <c>false</c>
	/// <param name="tri">Tri.3頂点</param>
	/// <param name="sq">Sq.[0]Left Top か [1]Right Bottom</param>
	public static bool CrossCheck_TriangleAndScreen(Vector2[] tri, Vector2[] sq, out Vector2 nearTriPos, out Vector2 nearSqPos, out float dist_2)
	{
		// sq[0] is the min corner and sq[1] the max, with Up meaning y below sq[0].y. Returns true
		// as soon as any vertex lies inside or any edge crosses a side. Otherwise it returns false
		// with the closest pair and its squared distance.
		dist_2 = 0;
		nearTriPos = Vector2.zero;
		nearSqPos = Vector2.zero;
		int i;
		int j, jj;
		int count = 3;
		j = count-1;
		Vector2 nearSqP = Vector2.zero;
		Vector2 nearTriP = Vector2.zero;
		float minDist_2 = float.MaxValue;
		// j trails i by one vertex so each pass handles edge j to i, starting with the edge from
		// the last vertex.
		for (i=0; i < count; j = i++) {
			// 三角の頂点を四角の外側にクリップ
			SqFlag f = SqFlag.Inside;
			if (tri[i].x < sq[0].x) {
				f |= SqFlag.Left;
			}
			if (tri[i].x > sq[1].x) {
				f |= SqFlag.Right;
			}
			if (tri[i].y < sq[0].y) {
				f |= SqFlag.Up;
			}
			if (tri[i].y > sq[1].y) {
				f |= SqFlag.Down;
			}
			if (f == SqFlag.Inside) {
				// 四角の中に点が1個でも
				return true;
			}

			float nsx, nsy;
			// Picks the rectangle point nearest the outside vertex: a corner in diagonal regions,
			// otherwise the vertex projected onto the nearest side.
			switch (f) {
			case SqFlag.Up | SqFlag.Left:
				nsx = sq[0].x;
				nsy = sq[0].y;
				break;
			case SqFlag.Up:
				nsx = tri[i].x;
				nsy = sq[0].y;
				break;
			case SqFlag.Up | SqFlag.Right:
				nsx = sq[1].x;
				nsy = sq[0].y;
				break;
			case SqFlag.Left:
				nsx = sq[0].x;
				nsy = tri[i].y;
				break;
			case SqFlag.Right:
				nsx = sq[1].x;
				nsy = tri[i].y;
				break;
			case SqFlag.Down | SqFlag.Left:
				nsx = sq[0].x;
				nsy = sq[1].y;
				break;
			case SqFlag.Down:
				nsx = tri[i].x;
				nsy = sq[1].y;
				break;
			case SqFlag.Down | SqFlag.Right:
			// Default shares Down|Right; combinations like Left|Right can only occur if sq[0]
			// exceeds sq[1].
			default:
				nsx = sq[1].x;
				nsy = sq[1].y;
				break;
			}
			float dx = nsx - tri[i].x;
			float dy = nsy - tri[i].y;
			float d = dx*dx + dy*dy;
			if ( d < minDist_2 ) {
				minDist_2 = d;
				nearSqP.x = nsx;
				nearSqP.y = nsy;
				nearTriP = tri[i];
			}

			// 四辺と三角形の線の交差判定
			for (jj=0; jj<2; jj++) {
				// 対辺を抜き出して処理
				float sec;

				// X
				sec = (tri[i].x - sq[jj].x) * (tri[j].x - sq[jj].x);
				// A negative product means the edge endpoints lie on opposite sides of the line
				// x=sq[jj].x. t finds where the edge crosses it, and n is checked against the
				// side's y span.
				if (sec < 0.0f) {
					float t = (sq[jj].x - tri[i].x)/(tri[j].x - tri[i].x);
					float n = tri[i].y + (tri[j].y - tri[i].y) * t;
					if (n >= sq[0].y && n <= sq[1].y) {
						// クロス発見
						return true;
					}
				}

				// Y
				sec = (tri[i].y - sq[jj].y) * (tri[j].y - sq[jj].y);
				// Same crossing test against the horizontal line y=sq[jj].y, checking n against
				// the x span.
				if (sec < 0.0f) {
					float t = (sq[jj].y - tri[i].y)/(tri[j].y - tri[i].y);
					float n = tri[i].x + (tri[j].x - tri[i].x) * t;
					if (n >= sq[0].x && n <= sq[1].x) {
						// クロス発見
						return true;
					}
				}
			}

			// 四角の点と線の距離判定
			for (jj=0; jj<4; jj++) {
				Vector2 pv;
				// jj%2 and jj/2 walk all four corners: 0 gives (x0,y0), 1 gives (x1,y0), 2 gives
				// (x0,y1), 3 gives (x1,y1).
				pv.x = sq[jj % 2].x - tri[i].x;
				pv.y = sq[jj / 2].y - tri[i].y;
				Vector2 sv;
				sv.x = tri[j].x - tri[i].x;
				sv.y = tri[j].y - tri[i].y;

				float dot = sv.x * pv.x + sv.y * pv.y;
				// Keeps only projections strictly inside the edge (0<t<1), since the endpoints
				// were already measured in the vertex step.
				if (dot > 0) {
					float lensq = sv.x * sv.x + sv.y * sv.y;
					if (dot < lensq) {
						Vector2 v;
						float t = dot/lensq;
						v.x = tri[i].x + sv.x * t;
						v.y = tri[i].y + sv.y * t;

						dx = v.x - sq[jj % 2].x;
						dy = v.y - sq[jj / 2].y;
						d = dx*dx + dy*dy;
						if ( d < minDist_2 ) {
							minDist_2 = d;
							nsx = sq[jj % 2].x;
							nsy = sq[jj / 2].y;
							nearSqP.x = nsx;
							nearSqP.y = nsy;
							nearTriP = v;
						}
					}
				}
			}
		}

		// Outputs are written only on this no-overlap path; a true return leaves them at zero.
		dist_2 = minDist_2;
		nearTriPos = nearTriP;
		nearSqPos = nearSqP;
		return false;
	}

	//-------------------------------------
	// global pixelからviewportの座標を算出して返します。
	public static Vector2 GlobalPixel2ViewportPos( Vector2 globalPixel ) {
		float w = Screen.width;
		float h = Screen.height;
		float zx = 0;
		float zy = 0;
		float zw = 0;
		float zh = 0;
		// With Screen.width 1000 and a rect xMin of 0.1 and width of 0.8, zx is 100 and zw is 800,
		// so pixel 500 maps to 0.5.
		Rect rect = CameraMain.GetCameraRectFull();
		zx = rect.xMin*w;
		zy = rect.yMin*h;
		zw = rect.width*w;
		zh = rect.height*h;

		return new Vector2((globalPixel.x - zx)/zw, (globalPixel.y - zy)/zh);
	}
}
