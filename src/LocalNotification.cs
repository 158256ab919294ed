/*
 * Forwards local notification requests to an Android Java plugin object, which both methods create
 * on first use and then share. Each notification is keyed by its enum value cast to int.
 */
using System;
using UnityEngine;

public class LocalNotification
{
	private static AndroidJavaObject m_plugin;

	public enum eNotificationType
	{
		DebugTest,
		RankMatchSessionStart,
	}

	public static void SendNotification(eNotificationType eType, DateTime time, string title, string content)
	{
		if (m_plugin == null)
		{
			m_plugin = new AndroidJavaObject("jp.co.welvaren.Nobu201X.LocalNotification");
		}

		// The time is converted to UTC before it becomes a Java timestamp.
		m_plugin.Call("sendNotification", time.ToUniversalTime().ToJavaTimeStamp(), (int)eType, title, content);
	}
	public static void ClearNotification(eNotificationType eType)
	{
		if (m_plugin == null)
		{
			m_plugin = new AndroidJavaObject("jp.co.welvaren.Nobu201X.LocalNotification");
		}

		m_plugin.Call("clearNotification", (int)eType);
	}
}
