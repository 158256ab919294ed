// Stands in for the SpriteStudio Unity player: the part base and the per-frame animation data it holds.
// A renderer: state only, nothing is drawn. No animation art is loaded here, so the data arrays stay null.
using UnityEngine;

namespace Library_SpriteStudio
{
	public class PartsBase : MonoBehaviour
	{
		public AnimationData SpriteStudioData = new AnimationData();
	}

	// Per-frame tracks of a part (index = frame number).
	public class AnimationData
	{
		public KeyFrame.ValueColor[] AnimationDataColorBlend;
		public float[] AnimationDataOpacityRate;
		public KeyFrame.ValueBools[] AnimationDataFlags;
		public KeyFrame.ValueUser[] AnimationDataUser;
		public Vector2[] AnimationDataScaling;
	}
}

namespace Library_SpriteStudio.KeyFrame
{
	public class ValueColor
	{
		public Color[] VertexColor;
	}

	public class ValueBools
	{
		[System.Flags]
		public enum FlagData
		{
			HIDE = 1,
		}
		public FlagData Flag;
		public bool IsHide { get { return (Flag & FlagData.HIDE) != 0; } }
	}

	public class ValueUser
	{
		public string Text;
		public bool IsText { get { return Text != null; } }
	}
}
