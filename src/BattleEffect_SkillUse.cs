/*
 * Public fields holding a face icon and a text object.
 */
using UnityEngine;

public class BattleEffect_SkillUse : MonoBehaviour
{
	public FaceIcon		faceIcon;
	public GameObject	textObject;
}
