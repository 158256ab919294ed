/*
 * Stores up to 16 key/value string pairs in parallel arrays and exchanges them with the server as
 * the k and v arrays. RecieveData clears both arrays and copies at most 16 entries of each,
 * dropping any beyond that. CreateSendData sends all 16 slots, including empty ones. SetValue
 * overwrites the value of an existing key or takes a free slot.
 */
using LitJson;

public class InteractiveWorkData : SavedBaseData
{
	// 通信用データクラス
	public class NetworkData : NetworkData_Base
	{
		public string[] k;
		public string[] v;
		public NetworkData() : base() {}
	};

	private const int MAX_PARAMS = 16;
	private string[] keys;
	private string[] values;

	public InteractiveWorkData() : base()
	{
		keys = new string[MAX_PARAMS];
		values = new string[MAX_PARAMS];

		this.Clear();
	}

	public void Clear()
	{
		this.keys.Clear();
		this.values.Clear();
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		InteractiveWorkData.NetworkData data = _data as InteractiveWorkData.NetworkData;

		this.Clear();

		// Keys and values are copied independently, so a null k or v array leaves its side
		// cleared.
		if (data.k != null) {
			for (int ii = 0; ii < data.k.Length; ++ii) {
				if (ii < MAX_PARAMS) {
					this.keys[ii] = data.k[ii];
				}
				else {
					break;
				}
			}
		}

		if (data.v != null) {
			for (int ii = 0; ii < data.v.Length; ++ii) {
				if (ii < MAX_PARAMS) {
					this.values[ii] = data.v[ii];
				}
				else {
					break;
				}
			}
		}

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		InteractiveWorkData.NetworkData sendData = new InteractiveWorkData.NetworkData();

		sendData.k = new string[MAX_PARAMS];
		sendData.v = new string[MAX_PARAMS];

		for (int ii = 0; ii < MAX_PARAMS; ++ii) {
			sendData.k[ii] = this.keys[ii];
			sendData.v[ii] = this.values[ii];
		}

		return sendData;
	}

	public bool SetValue(string key, string value)
	{
		int index;
		int emptyIndex = -1;

		// The scan runs from slot 15 down to 0, so emptyIndex ends at the lowest free slot, and a
		// matching key anywhere wins over a free slot. With slot 0 free and "a" in slot 3,
		// SetValue("a") updates slot 3 while SetValue("b") fills slot 0.
		for (index = MAX_PARAMS; index-- > 0; ) {
			if (this.keys[index] == null) {
				emptyIndex = index;
			}
			else if (this.keys[index] == key) {
				this.values[index] = value;
				return true;
			}
		}

		if (emptyIndex >= 0) {
			this.keys[emptyIndex] = key;
			this.values[emptyIndex] = value;
			return true;
		}

		// False means all 16 slots hold other keys, and nothing was stored.
		return false;
	}

	public bool SetValue(string key, int value)
	{
		return this.SetValue(key, value.ToString());
	}
}
