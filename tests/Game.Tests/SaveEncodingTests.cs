using Xunit;

// J29: the save text encoding that local saves and the server copy of the settings go through.
public class SaveEncodingTests
{
	[Fact]
	public void EncodedSaveReadsBackAndATamperedOneIsRefused()
	{
		byte[] data = new byte[300];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = (byte)(i * 7 + 3);
		}
		string text = data.EncodeToString();
		Assert.Equal(data, text.DecordToBinary());

		char[] chars = text.ToCharArray();
		chars[text.Length / 2] = chars[text.Length / 2] == 'A' ? 'B' : 'A';
		Assert.Null(new string(chars).DecordToBinary());
	}

	// J29: arrays of 64 or more (counts past the signed one-byte range) read back whole through DataRW, plain ones and
	// arrays of saved structs, and the field after them too.
	[Fact]
	public void LongArraysReadBack()
	{
		bool[] flags = new bool[70];
		int[] counts = new int[70];
		PlayerPosID[] places = new PlayerPosID[70];
		for (int i = 0; i < 70; i++)
		{
			flags[i] = i % 3 == 0;
			counts[i] = i * 5;
			places[i] = new PlayerPosID(i % 9);
		}
		DataRW writer = DataRW.CreateWriter();
		writer.RWArray(flags);
		writer.RWArray_MS2(counts);
		writer.RW_S(places);
		writer.RWArray_MSU2(counts);
		writer.RWArray_MSU2(System.Array.ConvertAll(counts, c => (ulong)c));
		writer.RWArray2(System.Array.ConvertAll(counts, c => (float)c));
		writer.RWArray(places);
		writer.RW(12345);
		DataRW reader = DataRW.CreateReader(writer.GetBinary());
		bool[] readFlags = new bool[70];
		reader.RWArray(readFlags);
		Assert.Equal(flags, readFlags);
		Assert.Equal(counts, reader.RWArray_MS2(null));
		Assert.Equal(places, reader.RW_S<PlayerPosID>(null));
		Assert.Equal(counts, reader.RWArray_MSU2((int[])null));
		Assert.Equal(System.Array.ConvertAll(counts, c => (ulong)c), reader.RWArray_MSU2((ulong[])null));
		Assert.Equal(System.Array.ConvertAll(counts, c => (float)c), reader.RWArray2(null));
		Assert.Equal(places, reader.RWArray((PlayerPosID[])null));
		Assert.Equal(12345, reader.RW(0));
	}
}
