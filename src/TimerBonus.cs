using UnityEngine;

/// <summary>
/// The wait for the hourly bonus on the game clock, kept across scenes; current is null when no wait
/// is left.
/// </summary>
public class TimerBonus : MonoBehaviour
{
	public static TimerBonus current;

	protected ESlotEvent? started = ESlotEvent.SlotEventBonusTimerStarted;
	protected ESlotEvent finished = ESlotEvent.SlotEventBonusTimerFinished;
	float end;

	public static void StartTimer(int seconds)
	{
		current = Begin(current, seconds);
	}

	/// <summary>
	/// Replaces the running timer; a wait of zero or less leaves none.
	/// </summary>
	protected static T Begin<T>(T timer, int seconds) where T : TimerBonus
	{
		if (timer != null)
			DestroyImmediate(timer.gameObject);
		if (seconds <= 0)
			return null;
		timer = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
		DontDestroyOnLoad(timer.gameObject);
		timer.end = Time.time + seconds;
		if (timer.started != null)
			EventAggregator.CallEvent(timer.started.Value);
		return timer;
	}

	public static int GetTimer()
	{
		return Left(current);
	}

	public static string GetTimerStr()
	{
		return Format(GetTimer());
	}

	protected static int Left(TimerBonus timer)
	{
		return timer == null ? 0 : Mathf.Max(0, (int)System.Math.Ceiling(timer.end - Time.time));
	}

	/// <summary>
	/// Hours, minutes and seconds: 3725 is "01:02:05".
	/// </summary>
	protected static string Format(int seconds)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	void Update()
	{
		if (Left(this) > 0)
			return;
		DestroyImmediate(gameObject);
		EventAggregator.CallEvent(finished);
	}
}
