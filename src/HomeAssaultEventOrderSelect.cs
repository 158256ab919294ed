/*
 * Fills each order slot from the current assault data and reports the player's choice to a
 * receiver object by message name. Refresh runs once from OnStart. Each slot i shows order ID i's
 * name and bonus points. A slot that has a "Num" child also shows progress, colored for cleared or
 * normal. Slots whose ID is not positive are hidden. OnPushButton maps button names to SendMessage
 * calls on objectReciever, and on cancel with no receiver it closes this object itself.
 */
using UnityEngine;

public class HomeAssaultEventOrderSelect : ExMonoBehaviour
{
	public GameObject[] objOrder;
	public GameObject objectReciever;
	public string methodSelected;
	public string methodCanceled;

	/// <summary>
	/// Default message names sent to objectReciever; an instance can change them before a button is
	/// pressed.
	/// </summary>
	public HomeAssaultEventOrderSelect()
	{
		this.methodSelected = "OnSelectAssaultEventOrder";
		this.methodCanceled = "OnCancelAssaultEventOrder";
	}
	// Use this for initialization
	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();
	}

	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		this.Refresh();
	}

	public void Refresh()
	{
		// With no assault data, nothing is updated and every slot keeps its editor state.
		if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
		{
			for(int i = 0; i < this.objOrder.Length; i++)
			{
				if(GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID(i) > 0)
				{
					var c1 = ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.OrderID(i)];
					this.objOrder[i].FindFromNameInChild("TextName").ChangeText(c1.name);
					this.objOrder[i].FindFromNameInChild("Point").ChangeText(string.Format("達成で評価に+{0}点".Localize(), c1.nDropNum.ToString()));
					if(this.objOrder[i].FindFromNameInChild("Num") != null)
					{
						this.objOrder[i].FindFromNameInChild("Num").ChangeText(c1.getCurrent().ToString() + "/" + c1.getRequired().ToString());
						if(c1.isClear())
						{
							this.objOrder[i].FindFromNameInChild("TextName").SetObjectColor(GameColor.PlusValue);
							this.objOrder[i].FindFromNameInChild("Num").SetObjectColor(GameColor.PlusValue);
						}
						else
						{
							this.objOrder[i].FindFromNameInChild("TextName").SetObjectColor(GameColor.NormalText);
							this.objOrder[i].FindFromNameInChild("Num").SetObjectColor(GameColor.NormalText);
						}
					}
				}
				else
				{
					this.objOrder[i].SetActive(false);
				}
			}
		}
	}

	public void OnPushButton(string name)
	{
		if(name == "StartButton")
		{
			if(this.objectReciever != null)
			{
				// Both entries of selectedOrder are set to 1 before the receiver is notified; with
				// no receiver, the start press does nothing.
				GameWorkData.Instance.dataAssaultEvent.selectedOrder[0] = 1;
				GameWorkData.Instance.dataAssaultEvent.selectedOrder[1] = 1;
				this.objectReciever.SendMessage(this.methodSelected);
			}
		}
		else if(name == "Back" || name == "Cancel")
		{
			if(this.objectReciever != null)
			{
					this.objectReciever.SendMessage(this.methodCanceled);
			}
			else
			{
				this.gameObject.Close();
			}
		}
	}

	public override string GetHelpMessage()
	{
		return "今回の突撃ボーナスです。1つ達成するごとに、評価に加点されます。".Localize();
	}
}
