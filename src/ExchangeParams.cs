/*
 * Fills the currency, general-count and junk-count labels on the exchange screens. RefreshParams
 * does all the work: it takes the currency from the caller and reads each count and its limit from
 * GameData on every call.
 */
using UnityEngine;

// 招き返し、付け替えで表示するゲームパラメータ
public class ExchangeParams : MonoBehaviour
{
	// 手持ち資金
	public GameObject objCurrency;

	// 現在の武将数
	public GameObject objPlayerCount;

	// 武将数上限
	public GameObject objPlayerCountMax;

	// 現在がらくた数
	public GameObject objItemCount;

	// がらくた数上限
	public GameObject objItemCountMax;

	void Start()
	{
	}
	void Update()
	{
	}

	/// <summary>
	/// Each label pair is updated only when both of its objects are assigned; otherwise that pair
	/// is skipped.
	/// </summary>
	public void RefreshParams (int nCurrency )
	{
		if (objCurrency != null) {
			objCurrency.ChangeText (nCurrency.ToString ());
		}

		int nNow;
		int nMax;
		Color objColor;

		if (objPlayerCount != null && objPlayerCountMax != null) {
			nNow=GameData.Instance.playerData.GetHavePlayerNum();
			nMax=GameData.Instance.selfData.nPlayerLimit;
			// A count at or above its limit turns the label to MinusValue. For example, 49 of 50
			// stays NormalText and 50 of 50 switches. Only the current-count label is recoloured,
			// never the limit label.
			objColor=(nNow<nMax)? GameColor.NormalText:GameColor.MinusValue;

			objPlayerCount.SetObjectColor (objColor);

			objPlayerCount.ChangeText (nNow.ToString());
			objPlayerCountMax.ChangeText (nMax.ToString());
		}

		if (objItemCount != null && objItemCountMax != null) {
			nNow = GameData.Instance.selfData.GetTotalItemCount ();
			nMax = GameData.Instance.selfData.nItemLimit;
			objColor = (nNow < nMax) ? GameColor.NormalText : GameColor.MinusValue;
	
			objItemCount.SetObjectColor (objColor);

			objItemCount.ChangeText (nNow.ToString());
			objItemCountMax.ChangeText (nMax.ToString());
		}
	}
}
