/*
 * Describes one enemy race with a name and up to eight passive skill ids. A single RW, used for
 * both reading and writing, fixes the layout as id, name, then the eight ids.
 */
using UnityEngine;

public class ConstEnemyRace : ConstBaseData
{
	public string			name;								// 敵タイプ名

	public const int MAX_PASSIVE = 8;

	private int[] passiveID;
	public ConstEnemyRace()
	{
		this.name = string.Empty;
		this.passiveID = new int[MAX_PASSIVE];
		this.passiveID.Fill (0);
	}

	public ConstPassiveSkill passive(int nIndex)
	{
		if (nIndex >= 0 && nIndex < MAX_PASSIVE)
		{
			// An id of 0 marks an empty slot, which is why the constructor fills with zeros.
			if (passiveID [nIndex] > 0) {
				return ConstData.Instance.passiveSkill [passiveID [nIndex]];
			}
		}
		return null;
	}

	protected override bool RW(DataRW data)
	{
		id = data.RW_MSU (id);
		this.name = data.RW (this.name);
		for (int i = 0; i < MAX_PASSIVE; i++)
		{
			this.passiveID [i] = data.RW_MSU (this.passiveID [i]);
		}
		return true;
	}
}
