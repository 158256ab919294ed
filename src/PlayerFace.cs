using System;
using UnityEngine;

/// <summary>
/// Shows a player's face and rarity frame. Setting playerData reruns Start at once, so the face
/// updates whether it is set before or after Unity calls Start.
/// </summary>
public class PlayerFace : MonoBehaviour
{
	public FaceIcon faceIcon;
	public Frame[] frames;

	private PlayerData _playerData;
	public PlayerData playerData{ 
		get { return _playerData; }
		set { 
			_playerData = value;
			Start ();
		}
	}

	private void Start()
	{
		if (playerData != null) {
			faceIcon.faceID = playerData.nFaceID;
			faceIcon.isLarge = true;

			if (playerData.nRare > 0) {
				// nRare 1 selects frames[0]. Every other frame pair is hidden, and a rarity of 0
				// or less leaves the frames as they were.
				int rareID = playerData.nRare - 1;
				for (int i = 0; i < frames.Length; ++i) {
					if (frames [i].frame != null) {
						frames [i].frame.SetActive (i == rareID);
					}
					if (frames [i].rare != null) {
						frames [i].rare.SetActive (i == rareID);
					}
				}			
			}
		}
	}

	public bool isFinish(){
		return faceIcon.isFinish;
	}
	
	[Serializable]
	public class Frame{
		public GameObject frame;
		public GameObject rare;
	}
}
