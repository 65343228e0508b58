/// <summary>
/// One row of PopupStatistics: its ID, the name's localization key and the value already formatted.
/// </summary>
public class StatisticsData
{
	public int ID;
	public string namekey;
	public string value;

	public StatisticsData(int ID, string namekey, string value)
	{
		this.ID = ID;
		this.namekey = namekey;
		this.value = value;
	}
}
