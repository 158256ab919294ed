using UnityEngine;

// マルチタッチイベントに必要な情報
public class MouseManager_EventParam_MultiTouch
{
	/// <summary>
	/// The input plane that tracks the gesture; the properties below read its current values.
	/// </summary>
	public MouseManager_InputPlane device;

	// タッチしているポインタ
	public MouseManager_InputPlane.PointDevice[] pointDevices;

	public MouseManager_EventParam_MultiTouch(MouseManager_InputPlane d, MouseManager_InputPlane.PointDevice[] multiCheck, int count)
	{
		device	= d;
		pointDevices	= new MouseManager_InputPlane.PointDevice[count];
		System.Array.Copy(multiCheck, pointDevices, count);
	}

	// ポインタの中心位置
	public Vector3 posGlobal
	{
		get
		{
			return device.multiTouchEndPos;
		}
	}

	// 中心位置の移動ベクトル
	public Vector3 vect
	{
		get
		{
			return device.multiTouchPosVector;
		}
	}

	// ポインタ間の広がりの変化量
	public float length
	{
		get
		{
			return device.multiTouchLength;
		}
	}
}
