/*
 * Tags a UI object with strings; isContain does an exact, case-sensitive membership check.
 */
using UnityEngine;

// 動的にUIを生成する時にUI種類を判別するために利用するクラスです。
public class KTUIPartsInfo : MonoBehaviour
{
	public string[] info;
	
	public bool isContain(string check)
	{
		foreach(string i in info){
			if(i == check)return true;
		}
		return false;
	}
}
