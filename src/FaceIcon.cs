/*
 * A ResourceIcon that takes face sprites from FaceReader and passes isLarge with each lookup.
 */
using UnityEngine;

public class FaceIcon : ResourceIcon
{
	public bool isLarge;

	public int faceID
	{
		get
		{
			return resourceID;
		}
		set
		{
			resourceID = value;
		}
	}

	protected override SpriteImageReader GetReader()
	{
		return FaceReader.Instance;
	}

	protected override Sprite GetData()
	{
		return FaceReader.Instance.Get(resourceID, isLarge).resource;
	}
}
