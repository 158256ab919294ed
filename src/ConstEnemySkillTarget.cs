/*
 * Turns up to nine configured target entries into the 3×3 grid cells a skill hits, each with a hit
 * rate. GetPosList makes two passes: entries whose GetPath is 0 (fixed, normal and skill-position
 * types) go first, and the random types are tried only when that pass claims no cell. Each entry
 * picks a base cell, adds its offset, optionally wraps, and claims the cell if no earlier entry
 * did. GetRandomPos and GetSkillPos pick base cells by drawing without replacement from candidate
 * lists.
 */
using System;

public class ConstEnemySkillTarget : ConstBaseData
{
	public const int MAX_TARGET = 9;

	public EnemySkillTargetOne[] target;

	public ConstEnemySkillTarget()
	{
		target = new EnemySkillTargetOne[MAX_TARGET];
		for( int i = 0; i < MAX_TARGET; i++ ){
			// Clear gives each slot type None and rate2 100, so unused slots fail isValid and are
			// skipped.
			this.target[i].Clear();
		}
	}

	protected override bool RW( DataRW data )
	{
		this.id	= (int)data.RW_MS( (uint)this.id );
		int i;
		for( i = 0; i < MAX_TARGET; i++ ){
			this.target[i].RW( data );
		}
		// All rate2 values form a separate block after the nine base entries, so merging the two
		// loops would change the data layout.
		for( i = 0; i < MAX_TARGET; i++ ){
			this.target[i].RW_V2( data );
		}
		return true;
	}

	public PlayerPosID[] GetPosList( PlayerPosID posBase )
	{
		float[] rateList;
		return this.GetPosList( posBase, out rateList );
	}

	public PlayerPosID[] GetPosList( PlayerPosID posBase, out float[] rateList, ConstBattleCondition condition = null, BattleEnemyData selfData = null )
	{
		int i;
		int path;
		int iCur = 0;

		int[,] hitRate = new int[3,3];
		int x, y;
		for( y = 0; y < 3; y++ ){
			for( x = 0; x < 3; x++ ){
				// -1 marks a free cell; a claimed cell holds its entry's rate2, which may be 0, so
				// the free test is < 0.
				hitRate[x,y] = -1;
			}
		}
		PlayerPosID[] skillPos = new PlayerPosID[4];
		for( i = 0; i < skillPos.Length; i++ ){
			skillPos[i].Invalid();
		}
		for( path = 0; path < EnemySkillTargetOne.GetTotalPath(); path++ ){
			for( i = 0; i < this.target.Length; i++ ){
				if( this.target[i].isValid() ){
					// A positive rate is a chance to drop the entry: it is skipped whenever
					// btlRand(100) draws below rate. Rate 0 never skips.
					if( this.target[i].rate > 0 && GameMath.btlRand(100) < this.target[i].rate ) continue;
					if( this.target[i].GetPath() != path ) continue;

					x = posBase.x;
					y = posBase.y;
					int ox = 0;
					int oy = 0;
					bool isLoop = false;
					switch( this.target[i].offset ){
						case EnemySkillTargetOne.Offset.LeftFront:	ox = -1;	oy =  1;	break;
						case EnemySkillTargetOne.Offset.Front:		ox =  0;	oy =  1;	break;
						case EnemySkillTargetOne.Offset.RightFront:	ox =  1;	oy =  1;	break;
						case EnemySkillTargetOne.Offset.Left:		ox = -1;	oy =  0;	break;
						case EnemySkillTargetOne.Offset.Center:		ox =  0;	oy =  0;	break;
						case EnemySkillTargetOne.Offset.Right:		ox =  1;	oy =  0;	break;
						case EnemySkillTargetOne.Offset.LeftBack:	ox = -1;	oy = -1;	break;
						case EnemySkillTargetOne.Offset.Back:		ox =  0;	oy = -1;	break;
						case EnemySkillTargetOne.Offset.RightBack:	ox =  1;	oy = -1;	break;

						case EnemySkillTargetOne.Offset.LeftFront_Loop:		ox = -1;	oy =  1;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.Front_Loop:			ox =  0;	oy =  1;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.RightFront_Loop:	ox =  1;	oy =  1;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.Left_Loop:			ox = -1;	oy =  0;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.Right_Loop:			ox =  1;	oy =  0;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.LeftBack_Loop:		ox = -1;	oy = -1;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.Back_Loop:			ox =  0;	oy = -1;	isLoop = true;	break;
						case EnemySkillTargetOne.Offset.RightBack_Loop:		ox =  1;	oy = -1;	isLoop = true;	break;

						case EnemySkillTargetOne.Offset.Left2Front:	ox = -2;	oy =  1;	break;
						case EnemySkillTargetOne.Offset.Left2:		ox = -2;	oy =  0;	break;
						case EnemySkillTargetOne.Offset.Left2Back:	ox = -2;	oy = -1;	break;
						case EnemySkillTargetOne.Offset.Right2Front:	ox =  2;	oy =  1;	break;
						case EnemySkillTargetOne.Offset.Right2:		ox =  2;	oy =  0;	break;
						case EnemySkillTargetOne.Offset.Right2Back:	ox =  2;	oy = -1;	break;
						case EnemySkillTargetOne.Offset.LeftFront2:	ox = -1;	oy =  2;	break;
						case EnemySkillTargetOne.Offset.Front2:		ox =  0;	oy =  2;	break;
						case EnemySkillTargetOne.Offset.RightFront2:	ox =  1;	oy =  2;	break;
						case EnemySkillTargetOne.Offset.LeftBack2:	ox = -1;	oy = -2;	break;
						case EnemySkillTargetOne.Offset.Back2:		ox =  0;	oy = -2;	break;
						case EnemySkillTargetOne.Offset.RightBack2:	ox =  1;	oy = -2;	break;
					}
					// Fix always starts at the centre (1,1), and Normal starts at posBase. The
					// ColumnCenter and LineCenter variants pin x or y to 1 and keep the other
					// coordinate from posBase.
					switch( this.target[i].type ){
						case EnemySkillTargetOne.Type.Fix:
							x = 1;
							y = 1;
							break;
						case EnemySkillTargetOne.Type.Normal:
							break;
						case EnemySkillTargetOne.Type.Normal_ColumnCenter:
							x = 1;
							break;
						case EnemySkillTargetOne.Type.Normal_LineCenter:
							y = 1;
							break;
						case EnemySkillTargetOne.Type.Random_All:
						case EnemySkillTargetOne.Type.Random_ColumnCenter:
						case EnemySkillTargetOne.Type.Random_LineCenter:
						case EnemySkillTargetOne.Type.Random_ConditionPlayer:
							this.GetRandomPos( target[i].type, out x, out y, ox, oy, hitRate, condition, selfData );
							break;
						case EnemySkillTargetOne.Type.SkillPos1:
						case EnemySkillTargetOne.Type.SkillPos2:
						case EnemySkillTargetOne.Type.SkillPos3:
						case EnemySkillTargetOne.Type.SkillPos4:
							this.GetSkillPos( (int)target[i].type - (int)EnemySkillTargetOne.Type.SkillPos1, out x, out y, ox, oy, hitRate, skillPos );
							break;
					}
					// A failed random or skill-position draw leaves x and y at -99. No offset or
					// wrap brings that back into the grid, so the entry adds nothing.
					x += ox;
					y += oy;
					// Loop offsets move at most one step, so one add or subtract of 3 wraps them;
					// e.g. x = 2 with Right_Loop becomes 3, then 0.
					if( isLoop ){
						if( x < 0 ) x += 3;
						else if( x >= 3 ) x -= 3;
						if( y < 0 ) y += 3;
						else if( y >= 3 ) y -= 3;
					}
					// Without a loop, cells pushed off the grid are dropped. The first entry to
					// reach a cell fixes its rate2.
					if( x >= 0 && y >= 0 && x < 3 && y < 3 && hitRate[x,y] < 0 ){
						hitRate[x,y] = this.target[i].rate2;
						iCur++;
					}
				}
			}
			// iCur is not reset between passes, but a pass that claims any cell returns here. The
			// second pass therefore runs only after the first claimed nothing, and both outputs
			// end null if neither does.
			if( iCur > 0 ){
				PlayerPosID[] result = new PlayerPosID[iCur];
				rateList = new float[iCur];
				iCur = 0;
				for( y = 0; y < 3; y++ ){
					for( x = 0; x < 3; x++ ){
						if( hitRate[x,y] >= 0 ){
							result[iCur] = new PlayerPosID( x, y );
							// Results come out in row order, y then x, with rate2 scaled to a
							// fraction: 100 gives 1.0, 50 gives 0.5.
							rateList[iCur] = hitRate[x,y] * 0.01f;
							iCur++;
						}
					}
				}
				return result;
			}
		}
		rateList = null;
		return null;
	}

	private bool GetRandomPos( EnemySkillTargetOne.Type type, out int x, out int y, int xOffset, int yOffset, int[,] nHitRate, ConstBattleCondition condition = null, BattleEnemyData selfData = null )
	{
		int i;
		// Cells are encoded as index = y * 3 + x, so ColumnCenter lists 1, 4, 7 (x = 1) and
		// LineCenter lists 3, 4, 5 (y = 1).
		int[] order= new int[9];
		int iCur = 0;
		switch( type ){
			case EnemySkillTargetOne.Type.Random_All:
				iCur = 9;
				for( i = 0; i < 9; i++ ){
					order[i] = i;
				}
				break;
			case EnemySkillTargetOne.Type.Random_ColumnCenter:
				iCur = 3;
				order[0] = 1;
				order[1] = 4;
				order[2] = 7;
				break;
			case EnemySkillTargetOne.Type.Random_LineCenter:
				iCur = 3;
				order[0] = 3;
				order[1] = 4;
				order[2] = 5;
				break;
			case EnemySkillTargetOne.Type.Random_ConditionPlayer:
				if( BattleData.Instance != null && BattleData.Instance.playerDataResult != null && condition != null ){
					BattleActorData[] extra;
					// The condition is evaluated only for its extra list of matching actors. Each
					// player's posID, converted to int, becomes a candidate index. Without battle
					// data or a condition, the list stays empty and the draw fails.
					condition.isConditionTrue( BattleData.Instance.playerDataResult, BattleData.Instance.enemyData, selfData, selfData, null, out extra );
					if( extra != null ){
						foreach( BattleActorData p in extra ){
							if( p is BattlePlayerData ){
								order[iCur ++] = (int)(p as BattlePlayerData).posID;
							}
						}
					}
				}
				break;
			default:
				break;
		}
		// Draws without replacement: a rejected candidate is overwritten by the last live one and
		// the count shrinks. E.g. with 1, 4, 7 and yOffset -1, drawing 1 gives yy = -1, so the
		// list becomes 7, 4 and the draw repeats.
		while( iCur > 0 ){
			i = (int)GameMath.btlRand( (uint)iCur );
			x = order[i] % 3;
			y = order[i] / 3;
			int xx = x + xOffset;
			int yy = y + yOffset;
			// The offset cell must be inside the grid and unclaimed. No wrapping is applied here,
			// even for Loop offsets.
			if( xx >= 0 && yy >= 0 && xx < 3 && yy < 3 && nHitRate[xx, yy] < 0 ){
				return true;
			}
			order[i] = order[--iCur];
		}
		x = -99;
		y = -99;
		return false;
	}

	private bool GetSkillPos( int nIndex, out int x, out int y, int xOffset, int yOffset, int[,] nHitRate, PlayerPosID[] skillPos )
	{
		// A SkillPos slot already filled in this call is reused as is, without re-checking the
		// offset or claimed cells.
		if( skillPos[nIndex].isValid() ){
			x = skillPos[nIndex].x;
			y = skillPos[nIndex].y;
			return true;
		}

		if( BattleData.Instance != null && BattleData.Instance.battleSkillPos != null ){
			int iCur = BattleData.Instance.battleSkillPos.nPos;
			if( iCur > 0 ){
				// The battle's skill positions are copied so the swap-remove draw below does not
				// reorder BattleData's list.
				PlayerPosID[] posRest = new PlayerPosID[iCur];
				for( int j = 0; j < iCur; j++ ){
					posRest[j] = BattleData.Instance.battleSkillPos.pos[j];
				}
				while( iCur > 0 ){
					int i = GameMath.btlRand( (uint)iCur );
					x = posRest[i].x;
					y = posRest[i].y;
					int xx = x + xOffset;
					int yy = y + yOffset;
					if( xx >= 0 && yy >= 0 && xx < 3 && yy < 3 && nHitRate[xx,yy] < 0 ){
						// The chosen position is remembered, so later entries of the same SkillPos
						// type in this call share the base cell.
						skillPos[nIndex] = posRest[i];
						return true;
					}
					posRest[i] = posRest[--iCur];
				}
			}
		}
		x = -99;
		y = -99;
		return false;
	}
}

public struct EnemySkillTargetOne : ConstStructInterface
{
	public enum Type
	{
		None,
		Normal,
		Normal_ColumnCenter,
		Normal_LineCenter,
		Fix,
		Random_All,
		Random_ColumnCenter,
		Random_LineCenter,
		SkillPos1,
		SkillPos2,
		SkillPos3,
		SkillPos4,
		Random_ConditionPlayer,
	}

	public enum Offset
	{
		Center,
		LeftFront,
		Front,
		RightFront,
		Left,
		Right,
		LeftBack,
		Back,
		RightBack,
		LeftFront_Loop,
		Front_Loop,
		RightFront_Loop,
		Left_Loop,
		Right_Loop,
		LeftBack_Loop,
		Back_Loop,
		RightBack_Loop,

		Left2Front,
		Left2,
		Left2Back,
		Right2Front,
		Right2,
		Right2Back,
		LeftFront2,
		Front2,
		RightFront2,
		LeftBack2,
		Back2,
		RightBack2,
	}

	public Type		type;
	public Offset	offset;
	public int		rate;
	public int		rate2;

	public void Clear()
	{
		this.type	= Type.None;
		this.offset	= Offset.Center;
		this.rate	= 0;
		this.rate2	= 100;
	}

	public bool RW( DataRW data )
	{
		this.type	= (Type)(int)data.RW_MS( (uint)this.type );
		this.offset	= (Offset)(int)data.RW_MS( (uint)this.offset );
		this.rate	= data.RW_MSU( this.rate );
		return true;
	}

	public bool RW_V2( DataRW data )
	{
		this.rate2	= data.RW_MSU( this.rate2 );
		return true;
	}

	public bool isValid()
	{
		return this.type != Type.None;
	}

	public static int GetTotalPath()
	{
		return 2;
	}

	public int GetPath()
	{
		// Random types return 1 and are used only when no path-0 entry claims a cell.
		switch( this.type ){
			case Type.Random_All:
			case Type.Random_ColumnCenter:
			case Type.Random_LineCenter:
			case Type.Random_ConditionPlayer:
				return 1;
			default:
				break;
		}
		return 0;
	}
}
