/*
 * Marker variant that shows a face icon. It picks the back and frame sprites by clear state: rank
 * S overrides a plain clear, and an uncleared point gets the not-cleared pair. A disable overlay
 * is turned on when the point is not playable.
 */
using UnityEngine;

public class HomeDungeonSubMap_MapPoint_Face : HomeDungeonSubMap_MapPoint {
	public FaceIcon faceIcon;
	public SpriteRenderer renderBack;
	public SpriteRenderer renderFrame;

	public Sprite spriteBackCleared;
	public Sprite spriteBackNotCleared;
	public Sprite spriteBackRankSCleared;
	public Sprite spriteFrameCleared;
	public Sprite spriteFrameNotCleared;
	public Sprite spriteFrameRankSCleared;
	public GameObject objDisable;

    protected override void OnStart() {
		// Runs the base OnStart first so the labels and captions are set before the face-specific
		// visuals.
		base.OnStart();
		faceIcon.faceID = dungeonData.dispTypeParam;
		if(dungeonData.IsCleard(WorldType.Auto)){
			this.renderBack.sprite = spriteBackCleared;
			this.renderFrame.sprite = spriteFrameCleared;
			if(dungeonData.IsRankSCleard(WorldType.Auto)){
				this.renderBack.sprite = spriteBackRankSCleared;
				this.renderFrame.sprite = spriteFrameRankSCleared;
			}
		}else{
			this.renderBack.sprite = spriteBackNotCleared;
			this.renderFrame.sprite = spriteFrameNotCleared;
		}

        // The overlay is only ever switched on here. It is assumed to start inactive in the
        // prefab.
        if (!dungeonData.isPlayable(WorldType.Auto)) {
            objDisable.SetActive(true);
        }
	}
}
