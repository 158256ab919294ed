/*
 * Serializable container so Unity can store the number sprite array.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class EffectManager_Number{
	public UnityEngine.Sprite[] numbers;
}
