/// <summary>
/// Holds one excursion subject entry: id, title id, subject id and name, moved by RW in that order.
/// The name starts as an empty string.
/// </summary>
public class ConstExcursionSubject : ConstBaseData
{
	public int title_id { get; set; }
	public int subject_id { get; set; }
	public string name { get; set; }

	public ConstExcursionSubject()
	{
		this.id = 0;
		this.title_id = 0;
		this.subject_id = 0;
		this.name = string.Empty;
	}

	protected override bool RW( DataRW data )
	{
		this.id				= (int)data.RW_MS( (uint)this.id );
		this.title_id		= (int)data.RW_MS( (uint)this.title_id );
		this.subject_id		= (int)data.RW_MS( (uint)this.subject_id );
		this.name			= data.RW( this.name );
		return true;
	}
}
