/*
 * Fills one detail panel for a single jewel-exchange entry and turns its Decide button into a
 * purchase request. OnStart resolves jewelPlayer to its player's constant data. It then writes the
 * face, name, rarity badge, job icon, base stats, skill, price and sale end into child objects
 * found by name. RefreshButton compares the ticket balance with the price to enable or gray out
 * Decide, and it can be called again whenever the balance changes.
 */
using UnityEngine;

public class JewelExchangePlayer : ExMonoBehaviour
{
	public ConstJewelPlayerData jewelPlayer;

	public GameObject objReceiver;

	private ConstPlayerData constPlayer = null;

	public GameObject[] objDeckRank;
	
	public GameObject objFace;
	
	public GameObject objIconJob;
	
	public GameObject objName;
	
	public GameObject objParamLevel;

	public GameObject objParamCost;

	public GameObject objParamHP;

	public GameObject objParamAttack;

	public GameObject objParamSpeed;

	public GameObject objParamJob;

	public GameObject objParamSkill;

	public GameObject objExpSkill;

	public GameObject objParamPrice;
	
	public GameObject objExplain;

	public GameObject objDecideText;

	public KTUIButton buttonDecide;
	
	protected override void OnStart()
	{
		base.OnStart();

		// The badge lookup indexes objDeckRank[nRare-1], so an empty inspector array is replaced
		// by four empty slots. Rarity must therefore lie between 1 and the array length.
		if ( objDeckRank.Length == 0 ) { objDeckRank = new GameObject[4]; }

		// An id of 0 or below leaves constPlayer null, so the panel stays unfilled and the button
		// state is never set.
		if ( jewelPlayer != null && jewelPlayer.id > 0 ) { constPlayer = ConstData.Instance.playerData[jewelPlayer.playerID]; }
		
		if ( constPlayer != null )
		{
			// 顔
			GameObject objSetFace = gameObject.FindFromNameInChildWithCache("Face", ref objFace, int.MaxValue);
			FaceIcon face = objSetFace.GetComponent<FaceIcon>();
			face.faceID = constPlayer.nImageID;
			face.isLarge = true;
			
			// 名前
			SetParam("Name", constPlayer.name, ref objName);

			// レアリティ
			int nRare = constPlayer.nRare;
			// The badge is the child named "DecRank" plus the rarity; for example, rarity 3 looks
			// for "DecRank3" and uses slot 2.
			GameObject objSetDeckRank = this.gameObject.FindFromNameInChildWithCache("DecRank" + nRare.ToString(), ref objDeckRank[nRare-1], int.MaxValue);
			objSetDeckRank.SetActive(true);

			// 職業
			int iconID = ConstData.Instance.jobData[constPlayer.nJobID].nIconID;
			GameObject objSetIconJob = gameObject.FindFromNameInChildWithCache("Icon_Job", ref objIconJob, int.MaxValue);
			SpriteRenderer renIconJob = objSetIconJob.GetComponent<SpriteRenderer>();
			// An icon ID of 0 or less clears the sprite instead of loading one.
			if ( iconID > 0 ) { renIconJob.sprite = SpriteCorrecter.GetJobIcon(iconID); }
			else { renIconJob.sprite = null; }

			// パラメータ
			SetParam("Param_Level", "1", ref objParamLevel);

			SetParam("Param_Cost", constPlayer.nCost, ref objParamCost);

			SetParam("Param_HP", constPlayer.nBaseHP, ref objParamHP);

			SetParam("Param_Attack", constPlayer.nBaseAttack, ref objParamAttack);

			SetParam("Param_Speed", constPlayer.nBaseSpeed, ref objParamSpeed);

			SetParam("Param_Job", ConstData.Instance.jobData[constPlayer.nJobID].name, ref objParamJob);

			ConstPlayerSkill skill = ConstData.Instance.playerSkill[constPlayer.nSkillID];
			// If the skill lookup yields null, the skill name and explanation labels keep whatever
			// text they already had.
			if ( skill != null )
			{
				SetParam("Param_Skill", skill.name, ref objParamSkill);
				SetParam("Exp_Skill", skill.explain, ref objExpSkill);
			}

			// "N0" formats the price with group separators and no decimals; for example, 12000
			// becomes "12,000" under a culture that uses commas.
			SetParam("Param_Price", jewelPlayer.price.ToString("N0"), ref objParamPrice);

			// Limited-time entries show their end date followed by a localized suffix; permanent
			// ones blank the text.
			if ( !jewelPlayer.isPermanent )
			{
				string sEndDate = OtherExtension.ToJPTimeString(jewelPlayer.dateSellEnd);

				SetParam("Explain", sEndDate + StringExtension.Localize("まで！"), ref objExplain);
			}
			else
			{
				SetParam("Explain", string.Empty, ref objExplain);
			}
			
			RefreshButton();
		}
	}

	public void RefreshButton()
	{
		if ( jewelPlayer != null )
		{
			// Each reference that is still missing is searched for under the "Decide" child, so a
			// price label found here is the one inside the button.
			if ( buttonDecide == null ) { buttonDecide = gameObject.FindFromNameInChild("Decide", int.MaxValue).GetComponent<KTUIButton>(); }
			if ( objDecideText == null ) { objDecideText = gameObject.FindFromNameInChild("Decide", int.MaxValue).FindFromNameInChild("Text", int.MaxValue); }
			if ( objParamPrice == null ) { objParamPrice = gameObject.FindFromNameInChild("Decide", int.MaxValue).FindFromNameInChild("Param_Price", int.MaxValue); }

			// Example: 90 tickets against a price of 100 disables Decide and grays both texts; 100
			// tickets or more enables it.
			if ( GameData.Instance.selfData.nEmployTicket < jewelPlayer.price )
			{
				buttonDecide.enable = false;
				objDecideText.SetObjectColor(Color.gray);
				objParamPrice.SetObjectColor(Color.gray);
			}
			else
			{
				buttonDecide.enable = true;
				objDecideText.SetObjectColor(GameColor.NormalText);
				objParamPrice.SetObjectColor(GameColor.NormalText);
			}
		}
	}

	/// <summary>
	/// The integer overload converts the value with ToString and otherwise matches the string
	/// version.
	/// </summary>
	private void SetParam(string name, int nValue, ref GameObject objRef)
	{
		GameObject objSetItem = gameObject.FindFromNameInChildWithCache(name, ref objRef, int.MaxValue);
		objSetItem.ChangeText(nValue.ToString());
	}

	private void SetParam(string name, string value, ref GameObject objRef)
	{
		GameObject objSetItem = gameObject.FindFromNameInChildWithCache(name, ref objRef, int.MaxValue);
		objSetItem.ChangeText(value);
	}
	
	public void OnPushButton(string name)
	{
		if ( name == "Decide" )
		{
			// The whole entry object is sent here, not an id and price pair.
			objReceiver.SendMessage("OnPurchase", jewelPlayer);
		}
	}
};
