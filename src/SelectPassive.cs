/// <summary>
/// 装備アイテム：目移植関連
/// </summary>
public class SelectPassive : ExMonoBehaviour
{
	
	public string methodSelect = "OnSelectPassive";
	
	public SelectPassiveButton[] passiveButton;
	public UnityEngine.GameObject objReceiver;

	public PlayerData basePlayer = null;
	public PlayerData materialPlayer = null;
	
	/// <summary>
	/// Read by SelectEnlightenPassiveButton: while this is false, detail presses in child rows are
	/// ignored.
	/// </summary>
	public bool isOnScreen;
	public bool isBasePlayer = true;

	public int nBasePassiveIndex = -1;
	/// <summary>
	/// Values below zero mean no material passive is chosen, and Refresh then skips the base-lock
	/// check.
	/// </summary>
	public int nMaterialPassiveIndex = -1;

	public void SetData(PlayerData basePlayer, PlayerData materialPlayer, int nBasePassiveIndex, int nMaterialPassiveIndex, bool isBase)
	{
		this.basePlayer = basePlayer;
		this.materialPlayer = materialPlayer;
		isBasePlayer = isBase;
		this.nBasePassiveIndex = nBasePassiveIndex;
		this.nMaterialPassiveIndex = nMaterialPassiveIndex;
	

		this.Refresh();
	}

	public void Refresh()
	{
		// ベースプレイヤーの付与するスロット表示
		if (isBasePlayer)
		{
			if (basePlayer != null)
			{
				// 素材がベースプレイヤーの持ってる特性枠に対して，既に選択されていないか
				bool isBaseLock = false;
				// If the chosen material passive equals any of the base's first nMaxPassive
				// passives, every slot button is disabled.
				if (materialPlayer != null && nMaterialPassiveIndex >= 0)
				{
					for (int i = 0; i < basePlayer.nMaxPassive; i++)
					{
						if (basePlayer.passive[i] == materialPlayer.passive[nMaterialPassiveIndex])
						{
							isBaseLock = true;
						}
					}
				}

				for (int i = 0; i < passiveButton.Length; i++)
				{
					passiveButton[i].SetData(basePlayer, materialPlayer, i, true);

					if (isBaseLock)
					{
						passiveButton[i].enable = false;
					}
				}
			}
		}
		else
		{
			// マテリアルプレイヤーの持ってるスロット表示
			if (materialPlayer != null)
			{
				for (int i = 0; i < passiveButton.Length; i++)
				{
					passiveButton[i].SetData(basePlayer, materialPlayer, i, false);


					if (null == basePlayer)
						continue;
					
					// A material passive that the base already holds in any slot gets its own
					// button disabled. Without a base player, no button is disabled.
					for (int j = 0; j < basePlayer.nMaxPassive; j++)
					{
						if (basePlayer.passive[j] == materialPlayer.passive[i])
						{
							passiveButton[i].enable = false;
						}
					}
				}
			}
		}
	}
 
	
	public void OnPushButton(string name)
	{
		if (name.Contains("Passive"))
		{
		
			// The index is parsed from the pressed button's name and sent to objReceiver through
			// the method named by methodSelect.
			int index = StringExtension.SplitNameInt(name, 1, '_');
			
			objReceiver.SendMessage(methodSelect, index);
		}
		
	}
	
	
}
