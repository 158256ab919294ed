/*
 * Fills a confirmation panel for passing one passive skill from materialPlayer to basePlayer, with
 * assistPlayer helping. It shows the avatars, three before-and-after passive labels with an arrow
 * on the chosen slot, the success chance and the cost, and it sets whether the decide button is
 * enabled. SetPlayers stores the selection and Refresh redraws every part; OnStart also calls
 * Refresh. Child objects are found by name and cached in the ref fields. Short presses are
 * forwarded to objReceiver, and long presses on an avatar open that player's status view.
 */
using UnityEngine;

public class SuccessionConfirm : ExMonoBehaviour
{
	public PlayerData			basePlayer;
	public PlayerData			materialPlayer;
	public PlayerData[]			assistPlayer;
	public GameObject			objBase;
	public GameObject			objMaterial;
	public GameObject			objAssist;
	public GameObject			objInfo;
	public GameObject			objReceiver;

	public GameObject			objBaseName;
	public GameObject			objBasePlayerAvatar;
	public GameObject[]			objParamPassive;
	public GameObject[]			objParamPassiveAfter;
	public GameObject[]			objArrow;
	public GameObject			objMaterialPlayerAvatar;
	private GameObject[]		objAssistPlayerAvatarList;
	public GameObject			objAssistPlayerAvatar;
	public GameObject			objAssistPlayerEmpty;
	public GameObject			objParamChance;
	public GameObject			objParamCredit;
	public KTUIButton			buttonDecide;

	/// <summary>
	/// -1 means no passive is chosen; RefreshBase and RefreshInfo skip the parts that need an index
	/// while it is negative.
	/// </summary>
	public int					nBasePassiveIndex = -1;
	public int					nMaterialPassiveIndex = -1;

	//-----------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
		// Five assist slots and three passive slots match the fixed loop counts in RefreshAssist
		// and RefreshBase. Arrays left empty in the inspector are created here so the cached
		// lookups have somewhere to store their results.
		objAssistPlayerAvatarList = new GameObject[5];

		if (objParamPassive.Length == 0)
		{
			objParamPassive = new GameObject[3];
		}

		if (objParamPassiveAfter.Length == 0)
		{
			objParamPassiveAfter = new GameObject[3];
		}

		if (objArrow.Length == 0)
		{
			objArrow = new GameObject[3];
		}
	}

	//-----------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();
		Refresh();
	}

	//-----------------------------------------------
	public void SetPlayers(
		PlayerData basePlayer,
		PlayerData materialPlayer,
		PlayerData[] assistPlayer,
		int nBasePassiveIndex,
		int nMaterialPassiveIndex)
	{
		this.basePlayer = basePlayer;
		this.materialPlayer = materialPlayer;
		this.assistPlayer = assistPlayer;

		this.nBasePassiveIndex = nBasePassiveIndex;
		this.nMaterialPassiveIndex = nMaterialPassiveIndex;

		Refresh();
	}

	//-----------------------------------------------
	public void Refresh()
	{
		RefreshBase();
		RefreshMaterial();
		RefreshAssist();
		RefreshInfo();
	}

	//-----------------------------------------------
	public void RefreshBase()
	{
		if (basePlayer != null)
		{
			// Name
			objBase.FindFromNameInChildWithCache("Name", ref objBaseName).ChangeText(basePlayer.name);

			// Player
			GameObject objPlayer = objBase.FindFromNameInChildWithCache("BasePlayerAvatar", ref objBasePlayerAvatar);
			PlayerFrameSN frame = objPlayer.GetComponent<PlayerFrameSN>();
			frame.SetBaseParts(true);
			frame.playerData = basePlayer;

			// Passive
			for (int i = 0; i < 3; ++i)
			{
				GameObject objPassive = objBase.FindFromNameInChildWithCache("Param_Passive" + i, ref objParamPassive[i]);
				GameObject objPassiveAffter = objBase.FindFromNameInChildWithCache("Param_PassiveAffter" + i, ref objParamPassiveAfter[i]);

				objPassive.SetActive(true);
				objPassiveAffter.SetActive(true);
				objPassiveAffter.SetBlink(false);

				// A missing passive, or one with an id of 0 or less, shows the localized none text
				// in both labels.
				if (basePlayer.passive[i] != null && basePlayer.passive[i].id > 0)
				{
					objPassive.ChangeText(basePlayer.passive[i].name);
					objPassiveAffter.ChangeText(basePlayer.passive[i].name);
				}
				else
				{
					objPassive.ChangeText("なし".Localize());
					objPassiveAffter.ChangeText("なし".Localize());
				}

				// Slots from nMaxPassive on are hidden, so nMaxPassive 1 shows slot 0 only.
				if (basePlayer.nMaxPassive <= i)
				{
					objPassive.SetActive(false);
					objPassiveAffter.SetActive(false);
				}

				// Every arrow starts hidden; only the chosen slot's arrow is shown below.
				GameObject objArrowl = objBase.FindFromNameInChildWithCache("Arrow" + i, ref objArrow[i]);
				objArrowl.SetActive(false);
			}

			// With both indexes chosen, the after label of the base slot shows the material
			// passive's name and blinks. The arrow is shown even when that material passive is
			// missing.
			if (nBasePassiveIndex >= 0 && nMaterialPassiveIndex >= 0)
			{
				// Passive
				GameObject objPassiveAfter = objBase.FindFromNameInChildWithCache("Param_PassiveAffter" + nBasePassiveIndex, ref objParamPassiveAfter[nBasePassiveIndex]);

				if (materialPlayer != null && materialPlayer.passive[nMaterialPassiveIndex] != null && materialPlayer.passive[nMaterialPassiveIndex].id > 0)
				{
					objPassiveAfter.ChangeText(materialPlayer.passive[nMaterialPassiveIndex].name);
					objPassiveAfter.SetBlink(true);
				}

				GameObject objArrowl = objBase.FindFromNameInChildWithCache("Arrow" + nBasePassiveIndex, ref objArrow[nBasePassiveIndex]);
				objArrowl.SetActive(true);
			}
		}
	}

	//-----------------------------------------------
	public void RefreshMaterial()
	{
		if (materialPlayer != null)
		{
			GameObject objPlayer = objMaterial.FindFromNameInChildWithCache("MaterialPlayerAvatar", ref objMaterialPlayerAvatar);
			objPlayer.GetComponent<PlayerFrameSN>().SetBaseParts(true);
			objPlayer.GetComponent<PlayerFrameSN>().playerData = materialPlayer;
		}
	}

	//-----------------------------------------------
	public void RefreshAssist()
	{
		int index = 0;

		// Clones from an earlier refresh are named AssistPlayerAvatar0 to 4, and destroying them
		// first keeps repeated refreshes from stacking avatars.
		for (index = 0; index < 5; index++)
		{
			GameObject obj = objAssist.FindFromNameInChildWithCache("AssistPlayerAvatar" + index, ref objAssistPlayerAvatarList[index]);

			if (obj != null)
			{
				GameObject.Destroy(obj);
				objAssistPlayerAvatarList[index] = null;
			}
		}

		int count = 0;
		// The template's size plus a 0.05 margin gives the spacing between slots.
		float xSpan = objAssist.FindFromNameInChildWithCache("AssistPlayerAvatar",
			ref objAssistPlayerAvatar).GetBound(false, false).width + 0.05f;
		float ySpan = objAssist.FindFromNameInChildWithCache("AssistPlayerAvatar",
			ref objAssistPlayerAvatar).GetBound(false, false).height + 0.05f;
		Vector3 StartPosition = objAssist.FindFromNameInChildWithCache("AssistPlayerAvatar",
			ref objAssistPlayerAvatar).transform.localPosition;

		// Avatars
		if (assistPlayer != null && assistPlayer.Length > 0)
		{
			GameObject objAvatar = objAssist.FindFromNameInChildWithCache("AssistPlayerAvatar",
				ref objAssistPlayerAvatar);
			// The template is active while it is cloned so the clones come out active, and it is
			// hidden again afterward.
			objAvatar.SetActive(true);

			for (int i = 0; i < assistPlayer.Length; i++)
			{
				GameObject obj = Instantiate(objAvatar) as GameObject;
				obj.name = "AssistPlayerAvatar" + i;
				obj.transform.parent = objAssist.transform;
				// Three slots fit in each row, and each later row moves down by ySpan and right by
				// half a span. Slot 4 lands at column 1 of row 1: x is the start plus 1.5 xSpan,
				// and y is the template y minus ySpan.
				obj.transform.localPosition = new Vector3(StartPosition.x + xSpan * (i % 3) + xSpan / 2.0f * (i / 3), objAvatar.transform.localPosition.y - ySpan * (i / 3), objAvatar.transform.localPosition.z);
				obj.GetComponent<PlayerFrameSN>().SetBaseParts(true);
				obj.GetComponent<PlayerFrameSN>().playerData = assistPlayer[i];

				objAssistPlayerAvatarList[i] = obj;
				count++;
			}

			objAvatar.SetActive(false);
		}

		// Empty Avatars
		if (count < 5)
		{
			GameObject objEmpty = objAssist.FindFromNameInChildWithCache("AssistPlayerEmpty",
				ref objAssistPlayerEmpty);
			objEmpty.SetActive(true);

			// Empty frames fill the slots after the assist avatars up to five and use the same
			// names, so the next refresh removes them as well.
			for (int i = count; i < 5; i++)
			{
				GameObject obj = Instantiate(objEmpty) as GameObject;
				obj.name = "AssistPlayerAvatar" + i;
				obj.transform.parent = objAssist.transform;
				obj.transform.localPosition = new Vector3(StartPosition.x + xSpan * (i % 3) + xSpan / 2.0f * (i / 3), objEmpty.transform.localPosition.y - ySpan * (i / 3), objEmpty.transform.localPosition.z);
				objAssistPlayerAvatarList[i] = obj;
				count++;
			}

			objEmpty.SetActive(false);
		}
	}

	//-----------------------------------------------
	public void RefreshInfo()
	{
		if (basePlayer != null && materialPlayer != null && nMaterialPassiveIndex >= 0)
		{
			// 引き継ぎ率
			int nChanceRaw	= ConstPassiveSkill.CalculateSuccessionChance(basePlayer, materialPlayer, nMaterialPassiveIndex);
			// The chance adds the base rate, the assist bonus, a campaign bonus only when it is 1
			// to 99, and a sponsor bonus, then caps at 100. So 40 + 10 + 20 + 0 shows 70%, and 60
			// + 30 + 20 shows 100%.
			int nChance		= nChanceRaw;

			if (assistPlayer != null && materialPlayer != null && nMaterialPassiveIndex >= 0)
			{
				nChance += assistPlayer.GetSuccessionAssistChanceRate(materialPlayer.passive[nMaterialPassiveIndex]);
			}

			// キャンペーン用
			int nCampaign = LimitEventData.GetLimitCampaign_Successionup();

			// The chance text switches to the plus color whenever a campaign or sponsor bonus
			// applies.
			if (nCampaign > 0 && nCampaign < 100)
			{
				nChance += nCampaign;
				objInfo.FindFromNameInChildWithCache("Param_Chance", ref objParamChance).SetObjectColor(GameColor.PlusValue);
			}

			// SPONSOR
			int nSponsor = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SuccessionRateUp);

			if (nSponsor > 0)
			{
				nChance += nSponsor;
				objInfo.FindFromNameInChildWithCache("Param_Chance", ref objParamChance).SetObjectColor(GameColor.PlusValue);
			}

			nChance = Mathf.Min(nChance, 100);
			objInfo.FindFromNameInChildWithCache("Param_Chance",
				ref objParamChance).ChangeText(nChance + "%");

			// 必要素材数
			int nCost = materialPlayer.passive[nMaterialPassiveIndex].GetSuccessionCost();
			// N0 formats the cost with group separators and no decimals, so 12000 shows as 12,000
			// in cultures that use commas.
			objInfo.FindFromNameInChildWithCache("Param_Credit",
				ref objParamCredit).ChangeText(nCost.ToString("N0"));

			// 不足時はコストの色を変更
			// ボタンを無効化する
			if (GameData.Instance.selfData.nCredit < nCost)
			{
				// With too little credit, the cost turns the minus color and the decide button is
				// disabled; otherwise the normal color and the enabled button are restored. When
				// buttonDecide is not set, the child named Decide is used.
				objInfo.FindFromNameInChildWithCache("Param_Credit",
					ref objParamCredit).SetObjectColor(GameColor.MinusValue);

				if (buttonDecide)
				{
					buttonDecide.enable = false;
				}
				else
				{
					base.gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = false;
				}
			}
			else
			{
				objInfo.FindFromNameInChildWithCache("Param_Credit",
					ref objParamCredit).SetObjectColor(GameColor.NormalText);

				if (buttonDecide)
				{
					buttonDecide.enable = true;
				}
				else
				{
					base.gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = true;
				}
			}
		}
	}

	//-----------------------------------------------
	// Message
	public void OnPushButton(string name)
	{
		objReceiver.SendMessage("OnPushButton", name);
	}

	//-----------------------------------------------
	public void OnPushButtonLong(string name)
	{
		if (name == "BasePlayerAvatar")
		{
			KTUIRoot.PlayerStatus(basePlayer, false, true);
		}

		if (name == "MaterialPlayerAvatar")
		{
			KTUIRoot.PlayerStatus(materialPlayer, false, true);
		}

		if (name.Contains("AssistPlayerAvatar"))
		{
			// The slot index is the last character of the name, so AssistPlayerAvatar3 gives 3.
			// Empty slots past the end of the assist list open nothing.
			string indexStr = name.Substring(name.Length - 1);
			Debug.Log(indexStr);
			int index = int.Parse(indexStr);

			if (assistPlayer != null && index < assistPlayer.Length)
			{
				KTUIRoot.PlayerStatusList(assistPlayer, assistPlayer[index], false, true);
			}
		}
	}
}
