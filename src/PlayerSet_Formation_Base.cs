/*
 * Keeps a grid of formation slots built from child objects of objPlayerParent whose names are
 * Player followed by a column digit and a line digit. OnStart records each slot's object and
 * starting local position, attaches a piece script to every cell, then calls Reset, which places
 * every slot through ResetPosition. Subclasses supply slot contents through GetBattlePlayerData,
 * the piece type through AddPieceScript and extra icon work through ResetPosition_UpdateIcon; the
 * base class fills no slot. Positions come from the recorded grid and are extended past its edges
 * by GetPlayerPosDirect.
 */
using UnityEngine;

public class PlayerSet_Formation_Base : ExMonoBehaviour
{
	public GameObject objPlayerFrame;

	public GameObject objPlayerParent;

	/// <summary>
	/// Starting local positions indexed [column, line]. Every later position is computed from
	/// these, so they are read in OnStart before Reset moves any slot.
	/// </summary>
	protected Vector3[,] playerPos = new Vector3[GameDefine.MAX_FORMATION_COLUMN, GameDefine.MAX_FORMATION_LINE];

	protected GameObject[,] player = new GameObject[GameDefine.MAX_FORMATION_COLUMN, GameDefine.MAX_FORMATION_LINE];

	public PlayerPieceBase[,] playerScript = new PlayerPieceBase[GameDefine.MAX_FORMATION_COLUMN, GameDefine.MAX_FORMATION_LINE];

	protected override void OnStart()
	{
		base.OnStart();
		int x;
		int y;
		foreach (Transform child in this.objPlayerParent.transform)
		{
			if (child.name.Length >= 6 && child.name.Substring(0, 6) == "Player")
			{
				x = int.Parse(child.name.Substring(6, 1));
				y = int.Parse(child.name.Substring(7, 1));
				if (x >= 0 && x < GameDefine.MAX_FORMATION_COLUMN && y >= 0 && y < GameDefine.MAX_FORMATION_LINE)
				{
					this.player[x, y] = child.gameObject;
					this.playerPos[x, y] = this.player[x, y].transform.localPosition.Duplicate();
				}
			}
		}
		y = 0;
		while (y < GameDefine.MAX_FORMATION_LINE)
		{
			x = 0;
			// Every cell must have been matched by a child above, because each player[x, y] is
			// handed to AddPieceScript here.
			while (x < GameDefine.MAX_FORMATION_COLUMN)
			{
				this.playerScript[x, y] = this.AddPieceScript(this.player[x, y]);
				this.playerScript[x, y].battlePlayerData = null;
				this.playerScript[x, y].posID = new PlayerPosID(x, y);
				this.playerScript[x, y].parentScript = null;
				this.playerScript[x, y].mouseProcessType = MouseProcessType.LongTouch;
				x++;
			}
			y++;
		}
		// Runs only after all piece scripts exist, because ResetPosition touches the script of
		// every cell.
		this.Reset();
	}

	protected virtual PlayerPiece_Formation AddPieceScript(GameObject obj)
	{
		return obj.AddComponent<PlayerPiece_Formation>();
	}

	/// <summary>
	/// Scans line by line, and column by column within a line, and returns the frame of the first
	/// occupied slot whose actorID matches. A null playerData matches the first occupied slot, and
	/// no match gives null.
	/// </summary>
	public GameObject GetPlayerObject(BattlePlayerData playerData)
	{
		for (int i = 0; i < GameDefine.MAX_FORMATION_LINE; i++)
		{
			for (int j = 0; j < GameDefine.MAX_FORMATION_COLUMN; j++)
			{
				if (this.playerScript[j, i].battlePlayerData != null && (playerData == null || this.playerScript[j, i].battlePlayerData.actorID == playerData.actorID))
				{
					return this.playerScript[j, i].objFrame;
				}
			}
		}
		return null;
	}

	protected virtual void ResetPosition_UpdateIcon(int x, int y, PlayerPieceBase script)
	{
	}

	/// <summary>
	/// For each cell, refreshes its data from GetBattlePlayerData and moves it to its computed
	/// position. If asked, it also redraws the icon before calling the subclass hook, so the hook
	/// sees the updated piece.
	/// </summary>
	public void ResetPosition(bool isUpdateIcon = true)
	{
		for (int i = 0; i < GameDefine.MAX_FORMATION_LINE; i++)
		{
			for (int j = 0; j < GameDefine.MAX_FORMATION_COLUMN; j++)
			{
				this.playerScript[j, i].battlePlayerData = this.GetBattlePlayerData(j, i);
				this.player[j, i].transform.localPosition = this.GetPlayerPos(j, i, true);
				if (isUpdateIcon)
				{
					this.playerScript[j, i].UpdateIcon();
					this.ResetPosition_UpdateIcon(j, i, this.playerScript[j, i]);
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
		this.ResetPosition(false);
	}

	protected virtual void OnInitFaceTexture()
	{
	}

	/// <summary>
	/// Offsets are fractions of the piece size around its centre: 0.5 adds nothing and 0 or 1 reach
	/// an edge, so a width of 80 with fXOfs 1 adds 40. The z value always gains 1, and cells
	/// outside the grid get no size offset.
	/// </summary>
	public Vector3 GetPlayerPos(int x, int y, float fXOfs, float fYOfs)
	{
		Vector3 pos = this.GetPlayerPos(x, y, true);
		if (0 <= x && x < GameDefine.MAX_FORMATION_COLUMN && 0 <= y && y < GameDefine.MAX_FORMATION_LINE)
		{
			Vector2 size = this.playerScript[x, y].GetSize();
			pos += new Vector3(size.x * (fXOfs - 0.5f), size.y * (fYOfs - 0.5f), 1f);
		}
		return pos;
	}

	public Vector3 GetPlayerPosDirect(int x, int y, float fZ = 0f)
	{
		float fAddX = 0f;
		float fAddY = 0f;
		// The MinMax results index the other axis, so a cell that is outside the grid on one axis
		// reads the row or column it sits beside.
		int nClampX = GameMath.MinMax(x, 0, 2);
		int nClampY = GameMath.MinMax(y, 0, 2);
		// Outside the grid, the position is carried one step past the edge by 1.15 times the gap
		// to the neighbouring slot. With playerPos[0,1].x = -100 and playerPos[1,1].x = 0, the
		// cell x = -1, y = 1 gives -100 + (-115) = -215. A corner such as (-1, -1) adds both
		// steps.
		if (x < 0)
		{
			x = 0;
			fAddX += (this.playerPos[x, nClampY].x - this.playerPos[x + 1, nClampY].x) * 1.15f;
			fAddY += (this.playerPos[x, nClampY].y - this.playerPos[x + 1, nClampY].y) * 1.15f;
		}
		else if (x >= GameDefine.MAX_FORMATION_COLUMN)
		{
			x = 2;
			fAddX += (this.playerPos[x, nClampY].x - this.playerPos[x - 1, nClampY].x) * 1.15f;
			fAddY += (this.playerPos[x, nClampY].y - this.playerPos[x - 1, nClampY].y) * 1.15f;
		}
		if (y < 0)
		{
			y = 0;
			fAddX += (this.playerPos[nClampX, y].x - this.playerPos[nClampX, y + 1].x) * 1.15f;
			fAddY += (this.playerPos[nClampX, y].y - this.playerPos[nClampX, y + 1].y) * 1.15f;
		}
		else if (y >= GameDefine.MAX_FORMATION_LINE)
		{
			y = 2;
			fAddX += (this.playerPos[nClampX, y].x - this.playerPos[nClampX, y - 1].x) * 1.15f;
			fAddY += (this.playerPos[nClampX, y].y - this.playerPos[nClampX, y - 1].y) * 1.15f;
		}
		return new Vector3(this.playerPos[x, y].x + fAddX, this.playerPos[x, y].y + fAddY, this.playerPos[x, y].z + fZ);
	}

	/// <summary>
	/// The base version returns GetPlayerPosDirect with no z offset. Both ResetPosition and the
	/// offset overload go through this method, so an override changes both.
	/// </summary>
	protected virtual Vector3 GetPlayerPos(int x, int y, bool isLoop = true)
	{
		return this.GetPlayerPosDirect(x, y, 0f);
	}

	/// <summary>
	/// Compares exact object names in line-major order and returns the first match, or null.
	/// </summary>
	protected GameObject GetPlayerObjectFromName(string name)
	{
		for (int i = 0; i < GameDefine.MAX_FORMATION_LINE; i++)
		{
			for (int j = 0; j < GameDefine.MAX_FORMATION_COLUMN; j++)
			{
				if (this.player[j, i].name == name)
				{
					return this.player[j, i];
				}
			}
		}
		return null;
	}
}
