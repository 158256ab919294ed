/*
 * Unity component that only holds two assignable GameObject references: a text object and its
 * shadow.
 */
using UnityEngine;

public class BattleEffect_SupportResult : MonoBehaviour {
	public GameObject textObject;
	public GameObject textObjectShadow;
}
