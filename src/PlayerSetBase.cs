/*
 * Runs a 3×3 grid of player pieces. OnStart finds the children named "Player" plus two digits
 * under objPlayerParent and records their positions. It then adds a piece component to each cell,
 * wires it to this set and calls Reset. ResetPosition fills each cell from the GetBattlePlayerData
 * hook and moves it to GetPlayerPos. Position helpers extrapolate outside the grid from the
 * recorded cells. GetPlayerObject finds a piece by actor.
 */
using UnityEngine;

public class PlayerSetBase : CameraBase
{
	public GameObject               objPlayerFrame;
	public GameObject               objPlayerParent;
	
	/// <summary>
	/// Indexed [x, y]. playerPos holds the local positions read at start, and playerGPos the world
	/// positions.
	/// </summary>
	protected Vector3[,]            playerPos           = new Vector3[3, 3];
	protected Vector3[,]            playerGPos          = new Vector3[3, 3];
	
	protected GameObject[,]         player              = new GameObject[3, 3];
	public    PlayerPieceBase[,]    playerScript        = new PlayerPieceBase[3, 3];
	
	/// <summary>
	/// Start-time snapshot, used by GetPlayerPos when ignoreSlide is set.
	/// </summary>
	protected Vector3[,]            playerInitialPos    = new Vector3[3, 3];
	
	//=========================================================================
	//  開始命令 

	protected override void OnStart()
	{
		base.OnStart();

		// Playerの操作対象取得 
		foreach(Transform oChild in objPlayerParent.transform)
		{
			if(oChild.name.Length >= 6 && oChild.name.Substring(0, 6) == "Player")
			{
				// A name such as "Player12" maps to x=1, y=2. Such names need digits at characters
				// 6 and 7.
				int x = int.Parse(oChild.name.Substring(6, 1));
				int y = int.Parse(oChild.name.Substring(7, 1));
				if(x >= 0 && x < 3 && y >= 0 && y < 3)
				{
					player[x, y]                       = oChild.gameObject;
					playerPos        [x, y] = player[x, y].transform.localPosition;
					playerInitialPos [x, y] = player[x, y].transform.localPosition.Duplicate();
					playerGPos       [x, y] = player[x, y].transform.position;
				}
			}
		}

		// 座標の取得/現状でないなら作成 
		
		for(int y = 0; y < 3; ++y)
		{
			for(int x = 0; x < 3; ++x)
			{
				// All nine cells must have been found above, or AddPieceScript receives null.
				playerScript[x, y]              = AddPieceScript(player[x, y]);
				// Clearing the data renames the piece's dummy and refreshes its texts before the
				// position and parent are set.
				playerScript[x, y].battlePlayerData = null;
				playerScript[x, y].posID            = new PlayerPosID(x, y);
				playerScript[x, y].parentScript     = this;
			}
		}
		
		// Reset re-places every piece without redrawing icons; each piece's own OnStart draws
		// them.
		Reset();
	}

	// プレイヤースクリプト追加 
	protected virtual PlayerPieceBase AddPieceScript(GameObject obj)
	{
		// Subclasses override this to attach a derived piece type.
		return obj.AddComponent<PlayerPieceBase>();
	}
	
	public GameObject GetPlayerObject(BattlePlayerData playerData)
	{
		// A null player becomes the invalid actor, which matches the first occupied cell.
		return GetPlayerObject((playerData == null) ? ActorID.InvalidActor: playerData.actorID);
	}
	
	public GameObject GetPlayerObject(ActorID actorID)
	{
		for(int y = 0; y < 3; ++y)
		{
			for(int x = 0; x < 3; ++x)
			{
				if(playerScript[x, y].battlePlayerData != null)
				{
					// Cells are scanned row by row (y, then x). An invalid ID returns the first
					// occupied cell, and empty cells never match.
					if(actorID.isValid() == false || playerScript[x, y].battlePlayerData.actorID == actorID)
					{
						return playerScript[x, y].objFrame;
					}
				}
			}
		}
		return null;
	}

	protected virtual void ResetPosition_UpdateIcon(int x, int y, PlayerPieceBase script)
	{
	}

	// 位置を再設定する 
	public void ResetPosition(bool isUpdateIcon = true)
	{
		// リセット 
		for(int y = 0; y < 3; ++y)
		{
			for(int x = 0; x < 3; ++x)
			{
				// The base GetBattlePlayerData returns null, so the base class empties every slot
				// here.
				playerScript[x, y].battlePlayerData = GetBattlePlayerData(x, y);
				player[x, y].transform.localPosition   = GetPlayerPos(x, y);
				if(isUpdateIcon)
				{
					playerScript[x, y].UpdateIcon();
					ResetPosition_UpdateIcon(x, y, playerScript[x, y]);
				}
			}
		}
		
	}

	protected virtual BattlePlayerData GetBattlePlayerData(int x, int y)
	{
		return null;
	}
	
	protected virtual void Reset()
	{
		ResetPosition(false);
	}
	
	protected virtual void OnInitFaceTexture()
	{
	}
		
	// 表示座標取得 
	// (fXOfs, fYOfs)： 0f～1f 矩形に対する倍率 
	//ignoreSlide : スライド演出を無視して、basic位置を算出するフラグ
	public Vector3 GetPlayerPos(int x, int y, float fXOfs, float fYOfs, bool ignoreSlide = false)
	{
		// Z is forced to 100, and the parent's world x and y are added. Offsets 0.5 mark the
		// centre, 0 the left or bottom edge and 1 the right or top edge: a piece 2 wide with fXOfs
		// 1 moves +1. Out-of-grid indices skip the size and parent terms.
		Vector3 oPos = ignoreSlide ? GetInitialPlayerPos( x, y, 0.0f ) : GetPlayerPos(x, y);
		
		// Zは絶対に100にしておく 
		oPos.z = 100f;
		
		// 矩形要素も足す 
		if(x >= 0 && x < 3 && y >= 0 && y < 3)
		{
			Vector2 oSize = playerScript[x, y].GetSize();
			
			if(playerScript[x, y].transform.parent != null)
			{
				oPos += new Vector3(playerScript[x, y].transform.parent.position.x, playerScript[x, y].transform.parent.position.y, 0f);
			}
			
			oPos += new Vector3(oSize.x * (fXOfs - 0.5f), oSize.y * (fYOfs - 0.5f), 0f);
		}
		
		return oPos;
	}
	
	// 直接座標取得 
	public Vector3 GetPlayerPosDirect(int x, int y, float fZ = 0f)
	{
		float fXOfs = 0f;
		float fYOfs = 0f;
		
		// The clamped x picks the column used when y is extrapolated, and the clamped y picks the
		// row used when x is extrapolated.
		int ySub = GameMath.MinMax(x, 0, 2);
		int xSub = GameMath.MinMax(y, 0, 2);
		
		if(x < 0)
		{
			x = 0;
			
			// An index beyond the grid is placed 1.15 steps past the edge cell. If pos[0,1].x is
			// -2 and pos[1,1].x is 0, then x=-1 gives -2 + (-2.3) = -4.3. When both indices are
			// out of range, both offsets add, giving a diagonal.
			fXOfs += (playerPos[x, xSub].x - playerPos[x + 1, xSub].x) * 1.15f;
			fYOfs += (playerPos[x, xSub].y - playerPos[x + 1, xSub].y) * 1.15f;
		}
		else if(x >= 3)
		{
			x = 2;
			
			fXOfs += (playerPos[x, xSub].x - playerPos[x - 1, xSub].x) * 1.15f;
			fYOfs += (playerPos[x, xSub].y - playerPos[x - 1, xSub].y) * 1.15f;
		}
		
		if(y < 0)
		{
			y = 0;
			
			fXOfs += (playerPos[ySub, y].x - playerPos[ySub, y + 1].x) * 1.15f;
			fYOfs += (playerPos[ySub, y].y - playerPos[ySub, y + 1].y) * 1.15f;
		}
		else if(y >= 3)
		{
			y = 2;
			
			fXOfs += (playerPos[ySub, y].x - playerPos[ySub, y - 1].x) * 1.15f;
			fYOfs += (playerPos[ySub, y].y - playerPos[ySub, y - 1].y) * 1.15f;
		}
		
		return new Vector3(playerPos[x, y].x + fXOfs, playerPos[x, y].y + fYOfs, playerPos[x, y].z + fZ);
	}
	
	public Vector3 GetInitialPlayerPos(int x, int y, float fZ = 0f)
	{
		float fXOfs = 0f;
		float fYOfs = 0f;
		
		int ySub = GameMath.MinMax(x, 0, 2);
		int xSub = GameMath.MinMax(y, 0, 2);
		
		if(x < 0)
		{
			x = 0;
			
			// Same extrapolation as GetPlayerPosDirect, but from the start-time snapshot.
			fXOfs += (playerInitialPos[x, xSub].x - playerInitialPos[x + 1, xSub].x) * 1.15f;
			fYOfs += (playerInitialPos[x, xSub].y - playerInitialPos[x + 1, xSub].y) * 1.15f;
		}
		else if(x >= 3)
		{
			x = 2;
			
			fXOfs += (playerInitialPos[x, xSub].x - playerInitialPos[x - 1, xSub].x) * 1.15f;
			fYOfs += (playerInitialPos[x, xSub].y - playerInitialPos[x - 1, xSub].y) * 1.15f;
		}
		
		if(y < 0)
		{
			y = 0;
			
			fXOfs += (playerInitialPos[ySub, y].x - playerInitialPos[ySub, y + 1].x) * 1.15f;
			fYOfs += (playerInitialPos[ySub, y].y - playerInitialPos[ySub, y + 1].y) * 1.15f;
		}
		else if(y >= 3)
		{
			y = 2;
			
			fXOfs += (playerInitialPos[ySub, y].x - playerInitialPos[ySub, y - 1].x) * 1.15f;
			fYOfs += (playerInitialPos[ySub, y].y - playerInitialPos[ySub, y - 1].y) * 1.15f;
		}
		
		return new Vector3(playerInitialPos[x, y].x + fXOfs, playerInitialPos[x, y].y + fYOfs, playerInitialPos[x, y].z + fZ);
	}

	// プレイヤー座標取得 
	protected virtual Vector3 GetPlayerPos(int x, int y, bool isLoop = true)
	{
		// Subclasses override this to apply slide effects. The isLoop flag is ignored here.
		return GetPlayerPosDirect(x, y);
	}
	
	
	// プレイヤーオブジェクト取得 
	protected GameObject GetPlayerObjectFromName(string name)
	{
		for(int y = 0; y < 3; ++y)
		{
			for(int x = 0; x < 3; ++x)
			{
				// Compares against the grid objects' current names.
				if(player[x, y].name == name)
				{
					return player[x, y];
				}
			}
		}
		return null;
	}
}
