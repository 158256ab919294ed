/*
 * Fills in a map marker's labels when it starts: the name, the level (plus any co-op bonus) and a
 * status caption. A locked point is greyed out, unless it is a cleared forced event, which shows a
 * "突破" caption instead. A playable point shows "攻略中" when it is the raid being played or the
 * current co-op target. The Face and Normal subclasses extend OnStart. dungeonData and the root
 * script are assigned by HomeDungeonSubMap_MapPointRoot after instantiation and before Start runs.
 */
using UnityEngine;

public class HomeDungeonSubMap_MapPoint : MonoBehaviour {
	public ConstDungeonSub dungeonData { get; set; }

	public KTUIDrawFont mapName;
	public KTUIDrawFont level;
	public GameObject newParent;
	public GameObject infoText;
	public GameObject disableText;

	HomeDungeonSubMapRoot rootScript;
	Vector2 size;

	private void Start() {
		OnStart();
	}

    protected virtual void OnStart() {
        mapName.Text = dungeonData.name;
        // A level of 0 or below shows no level text.
        if (0 < dungeonData.nLevel) {
            int addLevel = 0;
            if (IsCoopEvent()) {
                addLevel = GameWorkData.Instance.dataCoopEvent.GetDungeonAddLevel(dungeonData);
                // A positive co-op bonus colours the level as a boosted value.
                if (0 < addLevel) {
                    level.cTextColor = GameColor.PlusValue;
                }
            }

            level.Text = string.Format("Lv{0}", dungeonData.nLevel + addLevel);
        } else {
            level.Text = string.Empty;
        }
        ConstDungeonSub.PlayableStatus playable = dungeonData.GetPlayableInfo(WorldType.Auto);
        if (playable != ConstDungeonSub.PlayableStatus.Enable) {
            // Only a forced event that has been cleared gets the caption. Every other non-Enable
            // status is greyed out.
            if (dungeonData.isForceEvent && playable == ConstDungeonSub.PlayableStatus.ForceEventCleared) {
                if (disableText != null) {
                    disableText.ChangeText("突破".Localize());
                    disableText.SetActive(true);
                }
            } else {
                mapName.cTextColor = Color.gray;
                level.cTextColor = Color.gray;
            }
        } else if (dungeonData.isRaidDungeon
                && GameData.Instance.eventWorkData != null
                && GameData.Instance.eventWorkData.nMulti_DungeonSub == dungeonData.id) {
            infoText.ChangeText("攻略中".Localize());
            infoText.SetActive(true);
        } else if (IsCoopEvent() && dungeonData.isDungeonDetail(GameWorkData.Instance.dataCoopEvent.nAttackDungeonDetailID)) {
            infoText.ChangeText("攻略中".Localize());
            infoText.SetActive(true);
        }
	}

	public HomeDungeonSubMapRoot GetRootScript()
	{
		return rootScript;
	}

	public void SetRootScript(HomeDungeonSubMapRoot script)
	{
		rootScript = script;
	}

	public Vector2 GetSize()
	{
		return size;
	}
	public void SetSize(Vector2 sz)
	{
		size = sz;
	}

	/// <summary>
	/// Checks for a co-op event and returns false when the work data or the event is missing or
	/// invalid.
	/// </summary>
	private bool IsCoopEvent()
	{
		if (GameWorkData.Instance == null) {
			return false;
		}
		if (GameWorkData.Instance.dataCoopEvent == null) {
			return false;
		}
		if (GameWorkData.Instance.dataCoopEvent.isValid()) {
			return true;
		}
		return false;
	}
}
