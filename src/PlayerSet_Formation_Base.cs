using UnityEngine;

/// <summary>
/// Owns a 3×3 grid of piece objects, their authored local positions and their piece scripts, all
/// indexed [x, y] with x and y in 0..2.
/// </summary>
public class PlayerSet_Formation_Base : ExMonoBehaviour
{
	public GameObject objPlayerFrame;

	public GameObject objPlayerParent;

	protected Vector3[,] playerPos = new Vector3[3, 3];

	protected GameObject[,] player = new GameObject[3, 3];

	public PlayerPieceBase[,] playerScript = new PlayerPieceBase[3, 3];

	protected override void OnStart()
	{
		base.OnStart();
		int num;
		int num2;
		// Children named "PlayerXY" fill cell [X, Y] from the two digits after the prefix. A name
		// of exactly six characters, or without two digits, makes Substring or int.Parse throw.
		foreach (Transform transform in this.objPlayerParent.transform)
		{
			if (transform.name.Length >= 6 && transform.name.Substring(0, 6) == "Player")
			{
				num = int.Parse(transform.name.Substring(6, 1));
				num2 = int.Parse(transform.name.Substring(7, 1));
				if (num >= 0 && num < 3 && num2 >= 0 && num2 < 3)
				{
					this.player[num, num2] = transform.gameObject;
					// The authored position is stored once here. Every later placement is computed
					// from this copy, so moving the object does not shift the grid.
					this.playerPos[num, num2] = this.player[num, num2].transform.localPosition.Duplicate();
				}
			}
		}
		num2 = 0;
		while (num2 < 3)
		{
			num = 0;
			while (num < 3)
			{
				// Every one of the nine cells needs a "PlayerXY" child. A missing one leaves
				// player[x, y] null and AddPieceScript fails.
				this.playerScript[num, num2] = this.AddPieceScript(this.player[num, num2]);
				this.playerScript[num, num2].battlePlayerData = null;
				this.playerScript[num, num2].posID = new PlayerPosID(num, num2);
				this.playerScript[num, num2].parentScript = null;
				this.playerScript[num, num2].mouseProcessType = MouseProcessType.LongTouch;
				num++;
			}
			num2++;
		}
		this.Reset();
	}

	protected virtual PlayerPiece_Formation AddPieceScript(GameObject obj)
	{
		return obj.AddComponent<PlayerPiece_Formation>();
	}

	public GameObject GetPlayerObject(BattlePlayerData playerData)
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// A null playerData matches the first occupied cell in row-major order (y outer, x
				// inner). Otherwise the match is by actorID.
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

	public void ResetPosition(bool isUpdateIcon = true)
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				this.playerScript[j, i].battlePlayerData = this.GetBattlePlayerData(j, i);
				// Each cell is snapped back to its grid spot whether or not icons are refreshed.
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

	public Vector3 GetPlayerPos(int x, int y, float fXOfs, float fYOfs)
	{
		Vector3 playerPos = this.GetPlayerPos(x, y, true);
		if (0 <= x && x < 3 && 0 <= y && y < 3)
		{
			Vector2 size = this.playerScript[x, y].GetSize();
			// fXOfs and fYOfs are fractions of the piece size measured from its centre. With a
			// size of 100×80, (1, 0) gives +50 in x and -40 in y. z always gains 1.
			playerPos += new Vector3(size.x * (fXOfs - 0.5f), size.y * (fYOfs - 0.5f), 1f);
		}
		return playerPos;
	}

	public Vector3 GetPlayerPosDirect(int x, int y, float fZ = 0f)
	{
		float num = 0f;
		float num2 = 0f;
		// The clamped indices pick the row or column used for the other axis's extrapolation, so
		// corner cells outside the grid stay inside the array.
		int num3 = GameMath.MinMax(x, 0, 2);
		int num4 = GameMath.MinMax(y, 0, 2);
		if (x < 0)
		{
			x = 0;
			// A cell outside the grid is placed 1.15 grid steps past the nearest edge cell. With
			// x=-1, edge x 100 and neighbour x 200, the result is 100 + (100-200)*1.15 = -15. Any
			// distance beyond the edge gives the same spot.
			num += (this.playerPos[x, num4].x - this.playerPos[x + 1, num4].x) * 1.15f;
			num2 += (this.playerPos[x, num4].y - this.playerPos[x + 1, num4].y) * 1.15f;
		}
		else if (x >= 3)
		{
			x = 2;
			num += (this.playerPos[x, num4].x - this.playerPos[x - 1, num4].x) * 1.15f;
			num2 += (this.playerPos[x, num4].y - this.playerPos[x - 1, num4].y) * 1.15f;
		}
		if (y < 0)
		{
			y = 0;
			num += (this.playerPos[num3, y].x - this.playerPos[num3, y + 1].x) * 1.15f;
			num2 += (this.playerPos[num3, y].y - this.playerPos[num3, y + 1].y) * 1.15f;
		}
		else if (y >= 3)
		{
			y = 2;
			num += (this.playerPos[num3, y].x - this.playerPos[num3, y - 1].x) * 1.15f;
			num2 += (this.playerPos[num3, y].y - this.playerPos[num3, y - 1].y) * 1.15f;
		}
		return new Vector3(this.playerPos[x, y].x + num, this.playerPos[x, y].y + num2, this.playerPos[x, y].z + fZ);
	}

	protected virtual Vector3 GetPlayerPos(int x, int y, bool isLoop = true)
	{
		return this.GetPlayerPosDirect(x, y, 0f);
	}

	protected GameObject GetPlayerObjectFromName(string name)
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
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
