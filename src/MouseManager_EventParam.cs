/*
 * Holds the pointer device behind a mouse event plus an isMove flag. posGlobal and vectDrag read
 * the device's end position and drag vector on each access.
 */
using UnityEngine;

// Mouseイベントに必要な情報
public class MouseManager_EventParam
{
	public MouseManager_PointDevice device;
	public bool isMove;

	public MouseManager_EventParam(MouseManager_PointDevice d)
	{
		Init(d);
	}

	public MouseManager_EventParam(MouseManager_PointDevice d, bool m)
	{
		Init(d);
		isMove	= m;
	}

	public Vector3 posGlobal
	{
		get
		{
			return device.touchEndPos;
		}
	}

	// タッチを押し込んだときの移動ベクトル
	public Vector3 vectDrag
	{
		get
		{
			return device.posVector;
		}
	}

	/// <summary>
	/// Init clears isMove, so the two-argument constructor sets isMove after calling it.
	/// </summary>
	public void Init(MouseManager_PointDevice d)
	{
		device	= d;
		isMove	= false;
	}
}
