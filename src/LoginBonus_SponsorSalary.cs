/*
 * Shows a sponsor salary with an optional premium layout, and provides a sponsor logo icon whose
 * sprite comes from the shared sponsor logo reader, looked up by the icon's resource ID and the
 * large or small size flag.
 */
using UnityEngine;

/// <summary>
///  スポンサー給料クラス
/// </summary>
public class LoginBonus_SponsorSalary : MonoBehaviour {
	// 親オブジェクト
	public GameObject					objParent			= null;	
	// 部品：見出し
	public KTUIDrawFont					rewardTitle			= null;
	// 部品：給料支払額
	public KTUIDrawFont					reward				= null;
	//プレミアム表示
	public GameObject objPremiumIcon 				= null;
	public KTUIBoundObject boundObject				= null;

	/// <summary>
	///  給料をセットします。
	/// </summary>
	/// <param name="nSaraly">給料額</param>
	public void Set(int nSaraly, bool isPremium) {
		// N0 adds group separators for the current culture, so 1234567 shows as 1,234,567 where
		// the comma is the separator.
		reward.Text	= nSaraly.ToString("N0");
		if( isPremium ){
			objParent.transform.localPosition = objParent.transform.localPosition + new Vector3(0.0f,0.19f,0.0f);
			// yMin drops by 0.19 and height grows by 0.38, so the bound reaches 0.19 past both old
			// edges. These offsets add to the current values, so each premium call moves and grows
			// the parts by another step.
			boundObject.bound = new Rect( boundObject.bound.xMin,boundObject.bound.yMin-0.19f,boundObject.bound.width,boundObject.bound.height+0.38f ); 
			objPremiumIcon.SetActive(true);
		}
	}
}
/// <summary>
/// スポンサーロゴアイコン.
/// </summary>
public class SponsorLogoIcon : ResourceIcon {
	public bool		isLarge			= true;
	
	
	
	protected override SpriteImageReader GetReader() {
		return SponsorLogoReader.Instance;
	}
	
	protected override Sprite GetData() {
		return SponsorLogoReader.Instance.Get(resourceID, isLarge).resource;
	}
}
