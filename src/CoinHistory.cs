/// <summary>
/// One coin gain and when it came (Defines.GetRealTimeNow), for the coins-per-second label.
/// </summary>
public class CoinHistory
{
	public double time;
	public long coin;

	public CoinHistory(double time, long coin)
	{
		this.time = time;
		this.coin = coin;
	}
}
