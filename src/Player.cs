/*
 * Client-side mirror of the player, overwritten in place from each player JSON the server returns.
 * UpdatePlayer snapshots the current values, copies every field from the JSON, then compares old
 * with new to raise only the events whose value changed. The events are static, so handlers stay
 * subscribed until they remove themselves.
 */
using System;

/// <summary>
/// The client's copy of the player, filled from the server's player JSON; each change event is
/// raised only for a value that changed.
/// </summary>
public class Player
{
    public static Player current = new Player();

    public float money1;
    public float money2;
    public int level;
    public long experience_current;
    public long experience_next;
    public long experience_prev;
    public int extraWild;
    public int extraScatter;
    public int extraBonus;
    public int active_boost;
    public int lastOpenedGame;
    public int artefacts_level;

    public static event Action<float, float> OnPlayerMoney1Changed;
    public static event Action<float, float> OnPlayerMoney2Changed;
    public static event Action<long, long> OnPlayerExperienceChanged;
    public static event Action<int> OnPlayerLevelChanged;
    public static event Action<int> OnExtraWildChange;
    public static event Action<int> OnExtraScatterChange;
    public static event Action<int> OnExtraBonusChange;
    public static event Action<int, int> OnBoostChanged;

    public static void UpdatePlayer(JSON json)
    {
        Player p = current;
        // A shallow copy is enough because every instance field is a value type, so the
        // assignments below leave the snapshot untouched.
        Player old = (Player)p.MemberwiseClone();
        p.money1 = json.ToFloat("money1");
        p.money2 = json.ToFloat("money2");
        p.level = json.ToInt("level");
        p.experience_current = json.ToLong("experience_current");
        p.experience_next = json.ToLong("experience_next");
        p.experience_prev = json.ToLong("experience_prev");
        p.extraWild = json.ToInt("extraWild");
        p.extraScatter = json.ToInt("extraScatter");
        p.extraBonus = json.ToInt("extraBonus");
        p.active_boost = json.ToInt("active_boost");
        p.lastOpenedGame = json.ToInt("lastOpenedGame");
        p.artefacts_level = json.ToInt("artefacts_level");

        // Events fire only after all fields are assigned, so a handler reading Player.current sees
        // the whole new state; money, experience and boost handlers get old and new values, the
        // others only the new one.
        if (old.money1 != p.money1 && OnPlayerMoney1Changed != null) OnPlayerMoney1Changed(old.money1, p.money1);
        if (old.money2 != p.money2 && OnPlayerMoney2Changed != null) OnPlayerMoney2Changed(old.money2, p.money2);
        if (old.level != p.level && OnPlayerLevelChanged != null) OnPlayerLevelChanged(p.level);
        // experience_next and experience_prev raise no event, so a level change that leaves
        // experience_current equal raises only the level event.
        if (old.experience_current != p.experience_current && OnPlayerExperienceChanged != null) OnPlayerExperienceChanged(old.experience_current, p.experience_current);
        if (old.extraWild != p.extraWild && OnExtraWildChange != null) OnExtraWildChange(p.extraWild);
        if (old.extraScatter != p.extraScatter && OnExtraScatterChange != null) OnExtraScatterChange(p.extraScatter);
        if (old.extraBonus != p.extraBonus && OnExtraBonusChange != null) OnExtraBonusChange(p.extraBonus);
        // lastOpenedGame and artefacts_level change silently; readers must poll Player.current for
        // them.
        if (old.active_boost != p.active_boost && OnBoostChanged != null) OnBoostChanged(old.active_boost, p.active_boost);
    }
}
