// Stands in for the UniClipboard plugin (the device clipboard). The value is kept in memory.
public static class UniClipboard
{
	public static string value { get; set; }
}
