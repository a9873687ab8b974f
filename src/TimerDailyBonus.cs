/// <summary>
/// The daily wheel's cooldown, kept like the hourly bonus wait.
/// </summary>
public class TimerDailyBonus : TimerBonus
{
	public static new TimerDailyBonus current;

	TimerDailyBonus()
	{
		started = ESlotEvent.SlotEventDailyBonusTimerStarted;
		finished = ESlotEvent.SlotEventDailyBonusTimerFinished;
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
