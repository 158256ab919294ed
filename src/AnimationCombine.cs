/*
 * Combines several child animations onto one transform. Each LateUpdate starts from the origin
 * values captured by Reset and folds in every AnimationCombineData registered through Add.
 * Positions and Euler rotations add, while scales and colors multiply component by component. It
 * then writes the local transform and the object color. Any outside change to the transform is
 * overwritten on the next LateUpdate unless Reset recaptures it first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// アニメパース合成化
public class AnimationCombine : MonoBehaviour
{
	//----- params -----
	public class AnimationData
	{
		public Vector3				pos;		// 位置
		public Vector3				rot;		// 回転
		public Vector3				scale;		// サイズ
		public Color				color;		// 色

		public AnimationData()
		{
			pos = Vector3.zero;
			rot = Vector3.zero;
			scale = Vector3.one;
			color = Color.white;
		}

		public AnimationData( Vector3 p, Vector3 r, Vector3 s, Color c )
		{
			pos = p.Duplicate ();
			rot = r.Duplicate ();
			scale = s.Duplicate ();
			color = c.Duplicate ();
		}

		public void Init( Vector3 p, Vector3 r, Vector3 s, Color c )
		{
			pos = p;
			rot = r;
			scale = s;
			color = c;
		}
	}

	public enum ResetFlag : uint
	{
		Position = 0x1,
		Rotation = 0x2,
		Scale = 0x4,
		Color = 0x8,

		All = 0xffffffff,
	}

	[NonSerialized]
	public Vector3						posOrg;			// 位置
	[NonSerialized]
	public Vector3						rotOrg;			// 回転
	[NonSerialized]
	public Vector3						scaleOrg;		// サイズ
	[NonSerialized]
	public Color						colorOrg;		// 色
	
	/// <summary>
	/// Holds AnimationCombineData entries. Delete removes them by reference.
	/// </summary>
	public ArrayList					animations = new ArrayList();
	private AnimationData				result = new AnimationData();

	//----- field -----

	//----- method -----

	void Start ()
	{
		Reset( ResetFlag.All );
	}

	void LateUpdate ()
	{
		// 座標、回転、サイズ、色
		result.Init(	posOrg,
						rotOrg,
						scaleOrg,
						colorOrg );

		// アニメ
		int nCount = animations.Count;
		for( int i=0;i<nCount;i++)
		{
			// Entries of any other type fail the as-cast and are skipped.
			AnimationCombineChild.AnimationCombineData	data	= animations[i] as AnimationCombineChild.AnimationCombineData;

			if ( data != null )
			{
				result.pos += data.position;
				result.rot += data.rotation;		// 注意:合成の処理は情報的に安全ではありません
				result.scale.x *= data.scale.x;
				result.scale.y *= data.scale.y;
				result.scale.z *= data.scale.z;
				// Unity multiplies colors per channel, so a white child leaves the result
				// unchanged.
				result.color *= data.color;
			}
		}

		// 再設定
		transform.localPosition		= result.pos;
		transform.localEulerAngles	= result.rot;
		transform.localScale		= result.scale;
		this.gameObject.SetObjectColor(result.color);
	}

	public void Add(AnimationCombineChild.AnimationCombineData child)
	{
		animations.Add (child);
	}

	public void Delete (AnimationCombineChild.AnimationCombineData child)
	{
		animations.Remove (child);
	}

	/// <summary>サイズ取得 親が変形してる場合を考慮する</summary>
	public Vector3		GetScale()
	{	// もしかするとさらに変なっとるかもしれないので 取得する方がいいわ
		// Returns the origin scale times the parent's lossyScale. For example, scaleOrg (2,2,1)
		// under a parent scaled (0.5,0.5,1) gives (1,1,1).
		Vector3	parentScale	= Vector3.one;

		if(this.transform.parent != null)
		{
			parentScale	= this.transform.parent.lossyScale;
		}
		return	new Vector3(scaleOrg.x*parentScale.x, scaleOrg.y*parentScale.y, scaleOrg.z*parentScale.z );
	}

	/// <summary>
	/// Each set bit recaptures one origin value from the current transform or color. For example,
	/// Position|Scale leaves the rotation and color origins untouched.
	/// </summary>
	public void Reset(ResetFlag flag = ResetFlag.All)
	{
		if( (flag & ResetFlag.Position)!=0 )
		{
			posOrg = transform.localPosition.Duplicate ();
		}

		if( (flag & ResetFlag.Rotation)!=0 )
		{
			rotOrg = transform.localEulerAngles.Duplicate ();
		}

		if( (flag & ResetFlag.Scale)!=0 )
		{
			scaleOrg = transform.localScale.Duplicate ();
		}

		if( (flag & ResetFlag.Color)!=0 )
		{
			colorOrg = gameObject.GetObjectColor ();
		}
	}
}
