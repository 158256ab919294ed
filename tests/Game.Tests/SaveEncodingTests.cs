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
}
