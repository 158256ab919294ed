/// <summary>
/// Filters server messages by type. Both helpers skip null entries and messages carrying the
/// point-reward icon while NetConf reports that reward as closed. GetAll can further filter by
/// purchase price through a six-flag buttons array.
/// </summary>
public static class ServerMessageExtension
{
	[System.Obsolete("複数にリスト化してから使ってない")]
	public static ServerMessage Get(this ServerMessage[] list, ServerMessage.Type type)
	{
		// Returns the first match, or null when there is none.
		foreach (ServerMessage msg in list)
		{
			// 該当なし
			if (msg == null || msg.type != type)
			{
				continue;
			}
			if (!NetConf.IsRakutenRewardOpen && msg.icon == ServerMessage.Icon.RakutenPoint)
			{
				continue;
			}
			return msg;
		}

		return null;
	}

	public static ServerMessage[] GetAll(this ServerMessage[] list, ServerMessage.Type type, int nPrice = 0)
	{
		System.Collections.Generic.List<ServerMessage> msgList = new System.Collections.Generic.List<ServerMessage>();

		// 全て取り出す
		foreach (ServerMessage msg in list)
		{
			// 該当なし
			if (msg == null || msg.type != type)
			{
				continue;
			}
			if (!NetConf.IsRakutenRewardOpen && msg.icon == ServerMessage.Icon.RakutenPoint)
			{
				continue;
			}
			// Price tiers 120, 480, 960, 3000, 5000 and 9800 map to buttons 0 to 5, so 960 checks
			// buttons[2]; any other positive price drops the message. Messages without exactly six
			// flags, or calls with no price, are kept.
			if (msg.buttons != null && msg.buttons.Length == 6 && nPrice > 0)
			{
				switch (nPrice)
				{
				case 120:
					if (msg.buttons[0])
					{
						msgList.Add(msg);
					}
					break;
				case 480:
					if (msg.buttons[1])
					{
						msgList.Add(msg);
					}
					break;
				case 960:
					if (msg.buttons[2])
					{
						msgList.Add(msg);
					}
					break;
				case 3000:
					if (msg.buttons[3])
					{
						msgList.Add(msg);
					}
					break;
				case 5000:
					if (msg.buttons[4])
					{
						msgList.Add(msg);
					}
					break;
				case 9800:
					if (msg.buttons[5])
					{
						msgList.Add(msg);
					}
					break;
				}
			}
			else
			{
				msgList.Add(msg);
			}
		}

		return msgList.ToArray();
	}
}
