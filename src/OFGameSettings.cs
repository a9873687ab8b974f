using UnityEngine;

/// <summary>
/// The offline game's rules from src/Resources/offline_game.json, which also holds the reels,
/// lines, pay table, spin modes, games, daily prizes and prices.
/// </summary>
public class OFGameSettings
{
    static string text;

    /// <summary>
    /// A fresh parse of the data file on each call, so callers may change what they get.
    /// </summary>
    public static JSON Data
    {
        get
        {
            if (text == null)
                text = Resources.Load<TextAsset>("offline_game").text;
            return new JSON(text);
        }
    }

    public int wild;
    public int bonus;
    public int scatter;
    public int coin;
    public int[] no_wild_effect;
    public int max_lines;
    public int free_spins_count;
    public float coin_ratio;
    public string bonus_game;
    public float[] bonus_prizes;

    public OFGameSettings(JSON json)
    {
        wild = json.ToInt("wild");
        bonus = json.ToInt("bonus");
        scatter = json.ToInt("scatter");
        coin = json.ToInt("coin");
        no_wild_effect = json.ToArray<int>("no_wild_effect");
        max_lines = json.ToInt("max_lines");
        free_spins_count = json.ToInt("free_spins_count");
        coin_ratio = json.ToFloat("coin_ratio");
        bonus_game = json.ToString("bonus_game");
        bonus_prizes = json.ToArray<float>("bonus_prizes");
    }

    public static JSON GetGameSettingJSON()
    {
        return Data.ToJSON("settings");
    }
}
