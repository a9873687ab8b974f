/*
 * Runs the hourly bonus and the daily wheel. Their end times and the index of the next wheel prize
 * persist in PlayerPrefs. Each timer is stored as a UTC end time in ticks and read back as whole
 * seconds left. Collecting pays into OFPlayer.current and restarts the timer, and the daily path
 * draws the following prize right away. The answers are JSON objects in the shape that the bonus
 * info message reads.
 */
using System;
using UnityEngine;

/// <summary>
/// The hourly bonus and the daily wheel; their end times and the next wheel prize are kept in
/// PlayerPrefs.
/// </summary>
public class OFBonusController
{
    /// <summary>
    /// The hourly wait in seconds.
    /// </summary>
    const int INTERVAL = 3600;
    /// <summary>
    /// One day in seconds, used for the wheel.
    /// </summary>
    const int DAY = 86400;
    const string BONUS_END = "OF_BONUS_END";
    const string DAILY_END = "OF_DAILY_END";
    const string DAILY_PRIZE = "OF_DAILY_PRIZE";

    static OFBonusController m_current;
    public static OFBonusController current
    {
        get
        {
            if (m_current == null) m_current = new OFBonusController();
            return m_current;
        }
    }

    static int TimeLeft(string key)
    {
        // An absent key reads as "0", so a timer that was never started counts as run out.
        long end = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
        // Rounds up, so 0.2 seconds left gives 1, and an end time already past gives 0.
        return (int)Math.Max(0, Math.Ceiling(TimeSpan.FromTicks(end - DateTime.UtcNow.Ticks).TotalSeconds));
    }

    static void StartTimer(string key, int seconds)
    {
        // The end time is stored as text because a tick count does not fit PlayerPrefs' int.
        PlayerPrefs.SetString(key, DateTime.UtcNow.AddSeconds(seconds).Ticks.ToString());
    }

    static JSON Bonus(int timeLeft, int nextBonusTime)
    {
        var json = new JSON();
        json.fields.Add("time_left", timeLeft);
        json.fields.Add("next_bonus_time", nextBonusTime);
        json.fields.Add("time_interval", INTERVAL);
        return json;
    }

    public JSON GetBonusInfoJSON()
    {
        return Bonus(TimeLeft(BONUS_END), 0);
    }

    public JSON CollectBonus()
    {
        int left = TimeLeft(BONUS_END);
        // While the wait is running, nothing is paid and only the time left is returned.
        if (left > 0)
            return Bonus(left, 0);
        // The payout grows with level: level 4 gets 500 + 200 = 700 money1.
        float amount = 500f + 50f * OFPlayer.current.level;
        OFPlayer.current.money1 += amount;
        StartTimer(BONUS_END, INTERVAL);
        var json = Bonus(0, INTERVAL);
        json.fields.Add("money1", amount);
        return json;
    }

    /// <summary>
    /// The next wheel prize {id, type, count}, drawn once and kept until it is collected.
    /// </summary>
    static JSON NextPrize()
    {
        var prizes = OFGameSettings.Data.ToArray<JSON>("daily_prizes");
        int index = PlayerPrefs.GetInt(DAILY_PRIZE, -1);
        // A missing index (-1) or one outside the current prize list draws a new prize and stores
        // its index.
        if (index < 0 || index >= prizes.Length)
        {
            // The int overload of Random.Range excludes the maximum, so the index falls in 0 to
            // Length-1.
            index = UnityEngine.Random.Range(0, prizes.Length);
            PlayerPrefs.SetInt(DAILY_PRIZE, index);
        }
        return prizes[index];
    }

    public JSON GetDailyBonusInfoJSON()
    {
        var json = NextPrize();
        json.fields.Add("time_left", TimeLeft(DAILY_END));
        return json;
    }

    public JSON CollectDailyBonus()
    {
        var json = NextPrize();
        int left = TimeLeft(DAILY_END);
        // Collection happens only when the day timer has run out; otherwise the answer has
        // collected false and the time still left.
        bool collected = left == 0;
        if (collected)
        {
            // A prize of type money2 pays money2, and any other type pays money1.
            if (json.ToString("type") == "money2")
                OFPlayer.current.money2 += json.ToFloat("count");
            else
                OFPlayer.current.money1 += json.ToFloat("count");
            StartTimer(DAILY_END, DAY);
            // Clearing the index and then calling NextPrize draws and stores the next prize at
            // once, while the answer still describes the prize just paid.
            PlayerPrefs.SetInt(DAILY_PRIZE, -1);
            NextPrize();
            // The reported wait is a full day.
            left = DAY;
        }
        json.fields.Add("time_left", left);
        json.fields.Add("collected", collected);
        return json;
    }
}
