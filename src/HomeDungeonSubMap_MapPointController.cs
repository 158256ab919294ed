/*
 * Holds marker data: the sub-dungeon, the root script and the size.
 */
using UnityEngine;

public class HomeDungeonSubMap_MapPointController : ExMonoBehaviour {
	public ConstDungeonSub dungeonData { get; set; }

	public HomeDungeonSubMapRoot rootScript;
	public Vector2 size;
}
