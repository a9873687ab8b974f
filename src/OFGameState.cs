/*
 * Keeps the slot's between-spin state as one JSON string under a single PlayerPrefs key. The
 * constructor reads that string, Load makes a fresh read the running instance held in live, and
 * ResetCoins zeroes coins and coins_win in both a fresh read and live before writing the fresh
 * read back. Save writes ToJSON plus bonus_prizes, while ToJSON also adds a derived total_bet that
 * the constructor never reads back.
 */
using UnityEngine;

/// <summary>
/// The slot's state between spins, kept in PlayerPrefs. bonus_prizes (the drawn prizes of a
/// pending bonus game) is saved but never sent to the client.
/// </summary>
public class OFGameState
{
    const string KEY = "OF_GAME_STATE";

    /// <summary>
    /// Null until Load runs; ResetCoins skips it then.
    /// </summary>
    static OFGameState live;

    public float last_bet;
    public int last_lines;
    public int free_spins;
    public int new_free_spins;
    public int current_free_spin;
    public int coins;
    public float coins_win;
    public bool bonus_game;
    public float[] bonus_prizes;

    public OFGameState()
    {
        // With nothing saved the string is empty, and each field takes whatever the JSON readers
        // return for an absent key.
        var json = new JSON(PlayerPrefs.GetString(KEY, string.Empty));
        last_bet = json.ToFloat("last_bet");
        last_lines = json.ToInt("last_lines");
        free_spins = json.ToInt("free_spins");
        new_free_spins = json.ToInt("new_free_spins");
        current_free_spin = json.ToInt("current_free_spin");
        coins = json.ToInt("coins");
        coins_win = json.ToFloat("coins_win");
        bonus_game = json.ToBoolean("bonus_game");
        bonus_prizes = json.ToArray<float>("bonus_prizes");
    }

    /// <summary>
    /// The saved state, which becomes the running game's state that ResetCoins also clears.
    /// </summary>
    public static OFGameState Load()
    {
        return live = new OFGameState();
    }

    public static void ResetCoins()
    {
        // A fresh read rather than live is written back, so only coins and coins_win change in
        // storage even when live holds other unsaved changes.
        var saved = new OFGameState();
        foreach (var state in new[] { saved, live })
        {
            if (state == null)
                continue;
            state.coins = 0;
            state.coins_win = 0f;
        }
        // Only the fresh copy is stored; live's other fields stay as they are in memory.
        saved.Save();
    }

    public void Save()
    {
        var json = ToJSON();
        // bonus_prizes is added only here, so the stored copy keeps it for the constructor to read
        // back.
        json.fields.Add("bonus_prizes", bonus_prizes);
        PlayerPrefs.SetString(KEY, json.serialized);
        // PlayerPrefs.Save writes to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public JSON ToJSON()
    {
        var json = new JSON();
        json.fields.Add("last_bet", last_bet);
        json.fields.Add("last_lines", last_lines);
        json.fields.Add("free_spins", free_spins);
        json.fields.Add("new_free_spins", new_free_spins);
        json.fields.Add("current_free_spin", current_free_spin);
        json.fields.Add("coins", coins);
        json.fields.Add("coins_win", coins_win);
        json.fields.Add("bonus_game", bonus_game);
        // Recomputed on each call, e.g. last_bet 2 with 5 lines gives 10.
        json.fields.Add("total_bet", last_bet * last_lines);
        return json;
    }
}
