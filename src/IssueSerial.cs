/// <summary>
/// Plain data holders for a serial-issue campaign entry and its category. Both constructors set
/// strings to empty and dates to the current local time, so no field is null before data is
/// assigned.
/// </summary>
public class IssueSerialData
{
    public int campaign_id;
    public int category;
    public string condition;
    public string serial;
    public System.DateTime start_date;
    public System.DateTime end_date;

    public IssueSerialData()
    {
        campaign_id = 0;
        category = 0;
        condition = string.Empty;
        serial = string.Empty;
        start_date = System.DateTime.Now;
        end_date = System.DateTime.Now;
    }
}

public class IssueSerialCategoryData
{
    public int id;
    public string name;
    public System.DateTime start_date;
    public System.DateTime end_date;

    public IssueSerialCategoryData()
    {
        id = 0;
        name = string.Empty;
        start_date = System.DateTime.Now;
        end_date = System.DateTime.Now;
    }
}
