/*
 * Spawns and clears the marker objects under the map. parentScript must be set before AddPoint
 * runs, because AddPoint uses it for positions, the root and the size.
 */
using UnityEngine;

public class HomeDungeonSubMap_MapPointRoot : MonoBehaviour {
	public HomeDungeonSubMap_Map parentScript { get; set; }


	public GameObject pointPrefab_Normal;
	public GameObject pointPrefab_Face;

	public void AddPoint(ConstDungeonSub sub, float fDelay = 0f) {
		GameObject obj = null;

		// A display type other than Normal or Face creates nothing.
		switch(sub.dispType)
		{
		case ConstDungeonSub.DispType.Normal:
			obj = GameObject.Instantiate(pointPrefab_Normal) as GameObject;
			break;
		case ConstDungeonSub.DispType.Face:
			obj = GameObject.Instantiate(pointPrefab_Face) as GameObject;
			break;
		}

		if (null != obj) {
			ConstDungeonSub.PlayableStatus playable = sub.GetPlayableInfo(WorldType.Auto);
            bool isDisp = (ConstDungeonSub.PlayableStatus.Enable == playable);
			
			
			HomeDungeonSubMap_MapPoint script = obj.GetComponent<HomeDungeonSubMap_MapPoint>();

			script.dungeonData = sub;

			obj.ToChildObject(gameObject);

			obj.transform.localPosition = parentScript.DataPos2Pos(sub.nPosX, sub.nPosY);
            // Removes the "new" badge unless the sub-dungeon is new and fully playable.
            if (!sub.IsNewDungeon(WorldType.Auto) || !isDisp) {
				Destroy(script.newParent);
			}

			// A negative delay, as used by Reflesh, places the point without the open animation.
			if (0f <= fDelay) {
				AnimationShow anime = obj.Open();
				anime.fDelay = fDelay;
				anime.fTimeLength = 0.35f;
			}
			script.SetRootScript(parentScript.GetRootScript());
			script.SetSize(parentScript.GetPointSize());
		}
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so the old children remain alongside the
	/// new ones until then.
	/// </summary>
	public void DestroyAll()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
