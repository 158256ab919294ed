/*
 * Standard marker that picks its effect sprite by playability, clear state and rank S, and passes
 * those flags to pointScript. For a forced-event point, it counts how many sub-dungeons in the
 * category list this one among their required clears. It tints the point red for the last dungeon,
 * or green when there is more than one exit. For each prerequisite, it spawns a copy of the line
 * template and connects it as a spline back to that prerequisite. It then destroys the template.
 */
using UnityEngine;

public class HomeDungeonSubMap_MapPoint_Normal : HomeDungeonSubMap_MapPoint {
	public Sprite spriteEffectNotCleared;
	public Sprite spriteEffectCleared;
	public Sprite spriteEffectNotPlayable;

	public Sprite spriteEffectRankSCleared;

	public SpriteRenderer spriteRendererEffect;
	public HomeDungeonPointEffect pointScript;
	public GameObject objLineRender;

    protected override void OnStart() {
        base.OnStart();
        // A locked point always shows the not-playable effect, whatever its clear record.
        if (!dungeonData.isPlayable(WorldType.Auto)) {
            spriteRendererEffect.sprite = spriteEffectNotPlayable;
            pointScript.isCleard = false;
        } else {
            if (dungeonData.IsCleard(WorldType.Auto)) {
                spriteRendererEffect.sprite = spriteEffectCleared;
                pointScript.isCleard = true;

                // Rank S is checked only inside the cleared branch and replaces the plain cleared
                // sprite.
                if (dungeonData.IsRankSCleard(WorldType.Auto)) {
                    spriteRendererEffect.sprite = spriteEffectRankSCleared;
                    pointScript.isRankSCleard = true;
                }
            } else {
                spriteRendererEffect.sprite = spriteEffectNotCleared;
                pointScript.isCleard = false;
            }
        }

        // 強制イベント出口
        if (dungeonData != null && dungeonData.isForceEvent) {
            int exitNum = 0;
            // Counts requirement entries across the category's sub-list that name this dungeon. A
            // sub that lists it twice counts twice.
            foreach (System.Object obj in dungeonData.category.GetSubList()) {
                ConstDungeonSub sub = (ConstDungeonSub)obj;

                foreach (int clear in sub.nNeedClear) {
                    if (clear == dungeonData.id) {
                        ++exitNum;
                    }
                }
            }

            if (pointScript != null) {
                SpriteRenderer render = pointScript.gameObject.GetComponent<SpriteRenderer>();
                if (render != null) {
                    // Last takes priority over the exit count, and a single exit keeps the default
                    // colour.
                    if (dungeonData.type == DungeonType.Last) {
                        render.color = Color.red;
                    } else if (exitNum > 1) {
                        render.color = Color.green;
                    }
                }
            }

            if (objLineRender != null) {
                foreach (int clear in dungeonData.nNeedClear) {
                    // Ids of zero or below are skipped as empty requirement slots.
                    if (clear > 0) {
                        ConstDungeonSub clearSub = ConstData.Instance.dungeonSub[clear];
                        if (clearSub != null) {
                            GameObject obj = GameObject.Instantiate(objLineRender) as GameObject;
                            if (obj != null) {
                                obj.ToChildObject(gameObject);
                            
                                HomeDungeonSubMap_MapPoint_SplineRenderer render = obj.GetComponent<HomeDungeonSubMap_MapPoint_SplineRenderer>();
                                if (render) {
                                    // Each copy is a child of this point, so its line is drawn
                                    // relative to this point's position.
                                    render.Init(this.GetRootScript().mapScript, dungeonData, clearSub);
                                }
                            }       
                        }
                    }
                }

                // The template is destroyed after cloning so that only the connected copies
                // remain.
                Destroy(objLineRender);
                objLineRender = null;
            }
        }
    }
}
