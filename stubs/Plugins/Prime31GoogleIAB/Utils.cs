// Stands in for Prime31's Utils: logObject prints an object (each element of a list) to the log.
using System.Collections;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			if (obj is IEnumerable list && !(obj is string))
			{
				foreach (object o in list) UnityEngine.Debug.Log(o);
				return;
			}
			UnityEngine.Debug.Log(obj);
		}
	}
}
