/// <summary>
/// The sale's countdown, kept like the hourly bonus wait; its end raises SlotEventSaleTimerFinished.
/// </summary>
public class TimerSale : TimerBonus
{
	public static new TimerSale current;

	TimerSale()
	{
		started = null;
		finished = ESlotEvent.SlotEventSaleTimerFinished;
	}

	public static new void StartTimer(int seconds)
	{
		current = Begin(current, seconds);
	}

	public static new string GetTimerStr()
	{
		return Format(Left(current));
	}
}
