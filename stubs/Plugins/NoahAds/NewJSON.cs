// Stands in for the JSON reader bundled with the Noah ad SDK: JsonDecode turns JSON text into Hashtable
// (object), ArrayList (array), string, long or double, bool and null; text that is not JSON gives null.
using System.Collections;
using System.Text.Json;

namespace NoahUnity
{
	public static class NewJSON
	{
		public static object JsonDecode(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
					return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable h = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Convert(p.Value);
					return h;
				case JsonValueKind.Array:
					ArrayList a = new ArrayList();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(Convert(x));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
