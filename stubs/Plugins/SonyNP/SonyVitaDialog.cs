// Stands in for the Sony PS Vita dialog plugin (Sony.Vita.Dialog). No device here: nothing is shown,
// the request is only logged.
namespace Sony.Vita.Dialog
{
	public static class Common
	{
		public enum EnumSystemMessageType { MES_EXSTORE_NO_ITEM }

		public static void ShowSystemMessage(EnumSystemMessageType type)
		{
			UnityEngine.Debug.Log("Sony.Vita.Dialog: no device, system message not shown: " + type);
		}
	}
}
