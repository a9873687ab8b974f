/*
 * Holds the offline player's money, level and boosts, and derives level progress and unlocked
 * games from experience. Restore replaces current with a default player, then overwrites it with
 * the saved fields when a save exists, and SavePlayerState writes ToJson back. AddExperience
 * raises the level through LevelStart thresholds and banks a bonus that GetBonusForLevelUp pays
 * out once. ToJson adds the derived experience fields and lastOpenedGame, which Restore does not
 * read.
 */
using System;
using UnityEngine;

/// <summary>
/// The offline player, kept in PlayerPrefs as its own ToJson.
/// </summary>
public class OFPlayer
{
    const string KEY = "OF_PLAYER";

    public static OFPlayer current;

    /// <summary>
    /// Starting balances used only when nothing is saved.
    /// </summary>
    public float money1 = 10000f;
    public float money2 = 20f;
    public int level = 1;
    public float experience;
    public int extraWild;
    public int extraScatter;
    public int extraBonus;
    public int active_boost;
    public int artefacts_level;
    public float levelup_bonus;

    public static OFPlayer Restore()
    {
        current = new OFPlayer();
        var json = new JSON(PlayerPrefs.GetString(KEY, string.Empty));
        // An empty save keeps the defaults; once any field is saved, every field is read from the
        // JSON, so an absent key does not fall back to the defaults above.
        if (json.fields.Count > 0)
        {
            current.money1 = json.ToFloat("money1");
            current.money2 = json.ToFloat("money2");
            current.level = json.ToInt("level");
            current.experience = json.ToFloat("experience");
            current.extraWild = json.ToInt("extraWild");
            current.extraScatter = json.ToInt("extraScatter");
            current.extraBonus = json.ToInt("extraBonus");
            current.active_boost = json.ToInt("active_boost");
            current.artefacts_level = json.ToInt("artefacts_level");
            current.levelup_bonus = json.ToFloat("levelup_bonus");
        }
        return current;
    }

    public void SavePlayerState()
    {
        PlayerPrefs.SetString(KEY, ToJson().serialized);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Total experience at the start of a level: 0, 100, 300, 600... (level L lasts 100 * L).
    /// </summary>
    static float LevelStart(int level)
    {
        // E.g. level 3 starts at 50 * 3 * 2 = 300 and level 4 at 600, so level 3 spans 300.
        return 50f * level * (level - 1);
    }

    /// <summary>
    /// One artifact a level; every 4 artifacts open the next game.
    /// </summary>
    public int lastOpenedGame
    {
        // The cached file text is parsed on each read; e.g. artefacts_level 9 gives 1 + 2 = 3,
        // capped by the number of games.
        get { return Math.Min(OFGameSettings.Data.ToArray<JSON>("games").Length, 1 + artefacts_level / 4); }
    }

    /// <summary>
    /// Returns whether a level was gained; each level adds an artifact and 100 * level of pending
    /// bonus.
    /// </summary>
    public bool AddExperience(float exp)
    {
        experience += exp;
        bool up = false;
        // A loop, so one large gain can cross several thresholds: at level 1 with 350 experience,
        // 350 >= 100 gives level 2, 350 >= 300 gives level 3, and 600 stops it, adding 200 + 300 =
        // 500 bonus and two artifacts.
        while (experience >= LevelStart(level + 1))
        {
            level++;
            artefacts_level++;
            levelup_bonus += 100f * level;
            up = true;
        }
        return up;
    }

    public float GetBonusForLevelUp()
    {
        float bonus = levelup_bonus;
        // Cleared so the bonus is paid once; a second call returns 0 until another level is
        // gained.
        levelup_bonus = 0f;
        return bonus;
    }

    public JSON ToJson()
    {
        var json = new JSON();
        json.fields.Add("money1", money1);
        json.fields.Add("money2", money2);
        json.fields.Add("level", level);
        json.fields.Add("experience", experience);
        // Progress inside the level, e.g. 350 experience at level 3 gives 50 of the 300 needed to
        // reach 600.
        json.fields.Add("experience_current", experience - LevelStart(level));
        json.fields.Add("experience_prev", LevelStart(level));
        json.fields.Add("experience_next", LevelStart(level + 1));
        json.fields.Add("extraWild", extraWild);
        json.fields.Add("extraScatter", extraScatter);
        json.fields.Add("extraBonus", extraBonus);
        json.fields.Add("active_boost", active_boost);
        json.fields.Add("lastOpenedGame", lastOpenedGame);
        json.fields.Add("artefacts_level", artefacts_level);
        json.fields.Add("levelup_bonus", levelup_bonus);
        return json;
    }
}
