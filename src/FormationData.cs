/*
 * Holds one team formation: seven on-field slots of FormationDataPlayer plus three substitute
 * slots that store only player unique IDs, where 0 marks an empty slot. Substitutes are looked up
 * through GameData.Instance.playerData on every read, so an ID whose lookup returns null is
 * skipped by the count, list, cost and membership queries. The combined member enumeration feeds
 * the average-level calculation. The same fields are saved through RWInside and copied to and from
 * NetworkData for network transfer.
 */
using System.Collections;
using UnityEngine;

public class FormationData : SavedBaseData
{
	/// <summary>
	/// Substitute slots by unique ID, with 0 meaning empty. Indexes passed to getSubMember and
	/// setSubMember must be below the array length, which is 3 as constructed.
	/// </summary>
	private ulong[] subMemberUID;

	public int nFormationIndex
	{
		get;
		set;
	}

	public FormationDataPlayer[] formation
	{
		get;
		set;
	}

	/// <summary>
	/// Both constructors build the same seven empty slots and three zeroed substitute IDs; only the
	/// stored formation index differs.
	/// </summary>
	public FormationData()
	{
		this.nFormationIndex = 0;
		this.formation = new FormationDataPlayer[7];
		for (int i = 0; i < this.formation.Length; i++)
		{
			this.formation[i] = new FormationDataPlayer();
		}
		this.subMemberUID = new ulong[3];
	}

	public FormationData(int nFIndex)
	{
		this.nFormationIndex = nFIndex;
		this.formation = new FormationDataPlayer[7];
		for (int i = 0; i < this.formation.Length; i++)
		{
			this.formation[i] = new FormationDataPlayer();
		}
		this.subMemberUID = new ulong[3];
	}

	public PlayerData getSubMember(int nIndex)
	{
		return GameData.Instance.playerData.GetPlayerFromUniqueID(this.subMemberUID[nIndex]);
	}

	/// <summary>
	/// A null player clears the slot by writing 0 rather than removing it, so the other slots keep
	/// their positions.
	/// </summary>
	public void setSubMember(int nIndex, PlayerData player)
	{
		if (player != null)
		{
			this.subMemberUID[nIndex] = player.uniqueID;
		}
		else
		{
			this.subMemberUID[nIndex] = 0uL;
		}
	}

	public int allMemberValidCount()
	{
		return this.formation.ValidCount() + this.subMemberValidCount();
	}

	/// <summary>
	/// Lazily yields on-field players first, then the resolved substitutes; on-field units with no
	/// player are skipped.
	/// </summary>
	public IEnumerable allMemberValidList()
	{
		foreach (FormationDataPlayer formationUnit in this.formation.ValidList())
		{
			if (formationUnit.player != null)
			{
				yield return formationUnit.player;
			}
		}
		foreach (PlayerData subMember in this.subMemberValidList())
		{
			yield return subMember;
		}
		yield break;
	}

	/// <summary>
	/// Null entries in addPlayers are skipped, and a null array adds nothing after the members.
	/// </summary>
	public IEnumerable allMemberValidList_WithAdd(params PlayerData[] addPlayers)
	{
		foreach (PlayerData p in this.allMemberValidList())
		{
			yield return p;
		}
		if (addPlayers != null)
		{
			for (int i = 0; i < addPlayers.Length; i++)
			{
				if (addPlayers[i] != null)
				{
					yield return addPlayers[i];
				}
			}
		}
		yield break;
	}

	public int subMemberValidCount()
	{
		int nCount = 0;
		if (this.subMemberUID != null)
		{
			for (int i = 0; i < this.subMemberUID.Length; i++)
			{
				if (this.subMemberUID[i] != 0uL)
				{
					PlayerData playerFromUniqueID = GameData.Instance.playerData.GetPlayerFromUniqueID(this.subMemberUID[i]);
					if (playerFromUniqueID != null)
					{
						nCount++;
					}
				}
			}
		}
		return nCount;
	}

	public IEnumerable subMemberValidList()
	{
		if (this.subMemberUID != null)
		{
			int i = 0;
			while (i < this.subMemberUID.Length)
			{
				if (this.subMemberUID[i] != 0uL)
				{
					PlayerData player = GameData.Instance.playerData.GetPlayerFromUniqueID(this.subMemberUID[i]);
					if (player != null)
					{
						yield return player;
					}
				}
				i++;
			}
		}
		yield break;
	}

	public void subMemberClear()
	{
		this.subMemberUID.Fill(0uL, 0);
	}

	/// <summary>
	/// Returns an integer mean, truncated. With a friend the divisor is count + 1, so it cannot be
	/// zero: levels 10, 20 and 30 plus a friend at 40 give 100 / 4 = 25. Without a friend, an empty
	/// formation returns 0 instead of dividing by zero.
	/// </summary>
	public int GetAverageLevel(PlayerData friendPlayer = null)
	{
		int nTotalLevel = 0;
		foreach (PlayerData playerData in this.allMemberValidList())
		{
			nTotalLevel += playerData.nLevel;
		}
		if (friendPlayer != null)
		{
			nTotalLevel += friendPlayer.nLevel;
			return nTotalLevel / (this.allMemberValidCount() + 1);
		}
		int count = this.allMemberValidCount();
		if (count == 0)
		{
			return 0;
		}
		return nTotalLevel / count;
	}

	/// <summary>
	/// Fields are read or written in a fixed order: index, slots, then substitute IDs. Saved data
	/// round-trips only if this order stays the same on both sides.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		this.nFormationIndex = (int)data.RW_MS((uint)this.nFormationIndex);
		this.formation = this.formation.RW(data, param, -1, true, true);
		data.RWArray(this.subMemberUID);
		return this;
	}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// Expects the FormationData.NetworkData payload that CreateSendData builds.
		FormationData.NetworkData networkData = _data as FormationData.NetworkData;
		this.nFormationIndex = networkData.f_index;
		this.formation = this.formation.RecieveData(networkData.fm);
		this.subMemberUID.CopyArray(networkData.sid, 0uL);
		return this;
	}

	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		// sid gets its own new array, so the outgoing payload does not share the live substitute
		// array.
		FormationData.NetworkData networkData = new FormationData.NetworkData
		{
			f_index = this.nFormationIndex,
			fm = this.formation.CreateSendData<FormationDataPlayer, FormationDataPlayer.NetworkData>(),
			sid = new ulong[this.subMemberUID.Length]
		};
		networkData.sid.CopyArray(this.subMemberUID, 0uL);
		return networkData;
	}

	/// <summary>
	/// Resets in place; the slot and substitute arrays keep their lengths.
	/// </summary>
	public void Clear()
	{
		this.nFormationIndex = 0;
		this.formation.Clear();
		this.subMemberUID.Fill(0uL, 0);
	}

	/// <summary>
	/// Compares by reference against on-field units and resolved substitutes.
	/// </summary>
	public bool isSet(PlayerData player)
	{
		foreach (FormationDataPlayer formationDataPlayer in this.formation.ValidList())
		{
			if (formationDataPlayer.player == player)
			{
				return true;
			}
		}
		foreach (PlayerData playerData in this.subMemberValidList())
		{
			if (playerData == player)
			{
				return true;
			}
		}
		return false;
	}

	public int GetTotalCost()
	{
		int nTotalCost = 0;
		foreach (FormationDataPlayer formationDataPlayer in this.formation.ValidList())
		{
			nTotalCost += formationDataPlayer.player.nCost;
		}
		foreach (PlayerData playerData in this.subMemberValidList())
		{
			nTotalCost += playerData.nCost;
		}
		return nTotalCost;
	}

	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public int f_index;

		public FormationDataPlayer.NetworkData[] fm;

		public ulong[] sid;
	}
}
