/*
 * Gives each component its own position, rotation, scale and color entry in the AnimationCombine
 * on the same GameObject. The entry is registered on Awake, adding an AnimationCombine if none
 * exists, and removed again on destroy. The public properties just read and write that entry.
 */
using UnityEngine;

public class AnimationCombineChild : ExMonoBehaviour
{
	protected AnimationCombineData animationData = new AnimationCombineData();
	public  Vector3 position{ get{ return animationData.position; } set{ animationData.position = value; } }
	public  Vector3 rotation{ get{ return animationData.rotation; } set{ animationData.rotation = value; } }
	public  Vector3 scale{ get{ return animationData.scale; } set{ animationData.scale = value; } }
	public  Color color{ get{ return animationData.color; } set{ animationData.color = value; } }
	public  AnimationCombine animationCombine{ get{ return animationData.animationCombine; } set{ animationData.animationCombine = value; } }

	protected override void OnAwake()
	{
		base.OnAwake();
		animationData.Init( gameObject );
	}

	protected override void OnDestroyCalled()
	{
		animationData.Destroy();
		base.OnDestroyCalled();
	}

	//AnimationCombine専用です
	public class AnimationCombineData{
		public AnimationCombine animationCombine;
		/// <summary>
		/// The defaults are neutral: zero offset and rotation, unit scale and white.
		/// </summary>
		public Vector3 position = Vector3.zero, rotation = Vector3.zero, scale = Vector3.one;
		public Color color = Color.white;
		public void Init(GameObject obj)
		{
			animationCombine = obj.GetComponent<AnimationCombine>();
			if (animationCombine == null) {
				animationCombine = obj.AddComponent<AnimationCombine>();
			}
			animationCombine.Add( this );
		}
		public void Destroy()
		{
			if (animationCombine != null) {
				animationCombine.Delete( this );
			}
		}
	}
}
