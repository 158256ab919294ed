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
		// Subtracting the hashes can overflow when their signs differ, which would reverse the
		// order.
		return hash - ((CorrectedSprite)obj).hash;
	}
}
