/*
 * Draws the connector from a sub-dungeon marker back to one prerequisite. If a required reference
 * is missing, Init hides the object. Otherwise it caches the two positions and the control points,
 * and it colours the line white when the prerequisite is cleared and grey otherwise. DrawLine uses
 * a smoothed Bezier through the control points when there are more than two, and a straight
 * segment otherwise. GetCurvePoints samples that curve by repeated interpolation in map-local
 * units.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeDungeonSubMap_MapPoint_SplineRenderer : MonoBehaviour {
	public Vector2[] points;

	LineRenderer line;

	Color cLineColor = Color.gray;
	Color cLineColorClear = Color.white;

	HomeDungeonSubMap_Map mapScript;

	int thisDungeonX, thisDungeonY, needDungeonX, needDungeonY;

	float smooth = 10f;

	public void Init(HomeDungeonSubMap_Map map, ConstDungeonSub thisDungeon, ConstDungeonSub needDungeon) {
		if (line == null) {
			line = this.gameObject.GetComponent<LineRenderer>();
		}

		// Without all four references nothing is drawn and the object is deactivated.
		if (line != null && map != null && thisDungeon != null && needDungeon != null) {
			mapScript = map;

			thisDungeonX = thisDungeon.nPosX;
			thisDungeonY = thisDungeon.nPosY;

			needDungeonX = needDungeon.nPosX;
			needDungeonY = needDungeon.nPosY;

			points = ConstDungeonSubConnection.GetPoints(thisDungeon, needDungeon);

			DrawLine();

			if(needDungeon.IsCleard(WorldType.Auto)){
				line.startColor = cLineColorClear;
				line.endColor = cLineColorClear;
			}else{
				line.startColor = cLineColor;
				line.endColor = cLineColor;
			}
			
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}

	public void DrawLine() {
		if (points != null && points.Length > 2) {
			Vector3[] linePoint = GetCurvePoints(smooth);
			line.positionCount = linePoint.Length;
			for (int i = 1; i < linePoint.Length; i++) {
				// Positions are offsets from the first curve sample, because the line sits under
				// the marker that owns it.
				line.SetPosition(i, linePoint[i] - linePoint[0]);
			}
		} else {
			Vector3 from = mapScript.DataPos2Pos(thisDungeonX, thisDungeonY);
			Vector3 to = mapScript.DataPos2Pos(needDungeonX, needDungeonY);

			// Straight case: only the end point is set, as the offset from this dungeon to the
			// required one.
			line.SetPosition(1, to - from);
		}
	}

	/// <summary>
	/// 指定された座標をもとに、カーブを描く
	/// </summary>
	private Vector3[] GetCurvePoints(float smoothness) {
		// Clamps smoothness so that there is at least one sample per control point.
		if (smoothness < 1.0f) {
			smoothness = 1.0f;
		}

		int pointsLength = points.Length;
		// With 4 control points and a smoothness of 10, curvedLength is 39. The loop runs 0..39
		// and yields 40 samples at t = i/39.
		int curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
		List<Vector3> curvedPoints = new List<Vector3>(curvedLength);

		List<Vector3> lineVertex = new List<Vector3>();
		foreach (Vector2 point in points) {
			lineVertex.Add(mapScript.DataPos2Pos((int)point.x, (int)point.y));
		}

		float t = 0.0f;
		for (int pointInTimeOnCurve = 0; pointInTimeOnCurve <= curvedLength; pointInTimeOnCurve++) {
			t = Mathf.InverseLerp(0.0f, curvedLength, pointInTimeOnCurve);

			List<float> list = new List<float>();
			list.Add(t);

			// Copies the vertices fresh for each sample, because the reduction below overwrites
			// them in place.
			Vector3[] points = lineVertex.ToArray();
			// De Casteljau: each pass blends neighbours at t and drops one point, so points[0]
			// ends up on the curve.
			for (int j = pointsLength - 1; j > 0; j--) {
				for (int i = 0; i < j; i++) {
                    ref Vector3 value = ref points[i];
                    value = ((1.0f - t) * points[i]) + (t * points[i + 1]);
				}
			}

			curvedPoints.Add(points[0]);
		}

		return curvedPoints.ToArray();
	}
}
