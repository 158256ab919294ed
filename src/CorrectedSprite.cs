/*
 * Pairs a sprite and its name with an integer hash, so lists of them sort by that hash.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CorrectedSprite : System.IComparable
{
	public	int			hash{ get; set; }
	public	string		name;
	public	Sprite		sprite;
	
	public int CompareTo(object obj)
	{
		return hash.CompareTo(((CorrectedSprite)obj).hash);
	}
}
