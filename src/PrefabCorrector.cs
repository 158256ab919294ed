/*
 * Prefab pairs a smartphone and a web player prefab and casts to the smartphone one;
 * PrefabCorrector keeps its object across scene loads.
 */
using UnityEngine;
using System;

//[Add] Prefabの切り向け用実装の為追加

[System.Serializable]
public class Prefab
{
	public GameObject prefabSmartPhone;

	public GameObject prefabWebplayer;

	public static explicit operator GameObject (Prefab p){
		return p.prefabSmartPhone;
	}
};

public class PrefabCorrector : MonoBehaviour
{
	public GameObject[] prefabs;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}
}
