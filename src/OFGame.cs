/*
 * The offline slot engine for the game being played. The constructor reads reels, lines, pay table
 * and settings from the shared data file and loads the saved state. Spin charges or uses a free
 * spin, draws a window, and scores the line wins. It then checks the scatter and bonus triggers,
 * counts coins toward a pot, and pays everything into the player. The bonus game's prizes are
 * drawn on trigger and held in the state until FinishBonusGame pays the chosen one. State changes
 * stay in memory until PostProcess saves them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running offline slot: its reels, lines and pay table from the data file, and the spin and
/// bonus-game rules.
/// </summary>
public class OFGame
{
    /// <summary>
    /// A scatter or bonus symbol needs this many hits to trigger.
    /// </summary>
    const int TRIGGER_COUNT = 3;
    /// <summary>
    /// The coin pot pays out once this many coins are held.
    /// </summary>
    const int MAX_COINS = 10;

    OFPlayer player;
    OFGameState state;
    OFGameSettings settings;
    JSON data;
    OFReels reels;
    OFLines lines;
    OFPayTable paytable;

    public OFGame(OFPlayer player)
    {
        this.player = player;
        data = OFGameSettings.Data;
        settings = new OFGameSettings(data.ToJSON("settings"));
        reels = new OFReels(data.ToArray<JSON>("reels"));
        lines = new OFLines(data.ToArray<JSON>("lines"));
        paytable = new OFPayTable(data.ToArray<JSON>("paytable"));
        state = OFGameState.Load();
        // A saved state with no lines counts as a first play: the bet starts at the first listed
        // bet and the lines at the maximum.
        if (state.last_lines <= 0)
        {
            state.last_bet = data.ToArray<float>("bets")[0];
            state.last_lines = settings.max_lines;
        }
    }

    public JSON GetGameConfigJSON()
    {
        var json = new JSON();
        json.fields.Add("reels", reels.ToJSON());
        json.fields.Add("lines", data.ToArray<JSON>("lines"));
        json.fields.Add("paytable", data.ToArray<JSON>("paytable"));
        json.fields.Add("spin_modes", OFSpinMode.ToJSON(OFSpinMode.ParseSpinModesJSON(data.ToArray<JSON>("spin_modes"))));
        json.fields.Add("anticipation", new OFAnticipationParameters(data.ToJSON("anticipation")).GetAnticipationParametersJSON());
        json.fields.Add("bets", data.ToArray<float>("bets"));
        json.fields.Add("max_lines", settings.max_lines);
        json.fields.Add("wild", settings.wild);
        json.fields.Add("bonus", settings.bonus);
        json.fields.Add("scatter", settings.scatter);
        json.fields.Add("coin", settings.coin);
        json.fields.Add("free_spins_count", settings.free_spins_count);
        json.fields.Add("bonus_game", settings.bonus_game);
        return json;
    }

    public JSON GetGameStateJSON()
    {
        return state.ToJSON();
    }

    public static JSON[] GetGameListJSON()
    {
        int opened = OFPlayer.current.lastOpenedGame;
        var games = OFGameSettings.Data.ToArray<JSON>("games");
        foreach (var game in games)
        {
            int id = game.ToInt("id");
            bool builtIn = game.ToBoolean("built_in");
            // Every game with an id up to and including the last opened one is unlocked.
            game.fields["unlocked"] = id <= opened;
            game.fields["built_in"] = builtIn;
            // A downloadable game points to a bundle in streaming assets, e.g. id 3 gives
            // ".../Games/game_3.bundle"; built-in games get an empty url.
            game.fields["loadUrl"] = builtIn ? string.Empty : Application.streamingAssetsPath + "/Games/game_" + id + ".bundle";
        }
        return games;
    }

    /// <summary>
    /// A free spin plays at the bet and lines that won it; any other spin takes "bet" and "lines"
    /// from the request (0 keeps the last ones) and is refused without money1 for it.
    /// </summary>
    public void Spin(ref JSON data, RequestData req)
    {
        if (state.free_spins > 0)
        {
            // A free spin charges nothing and keeps the stored bet and lines.
            state.free_spins--;
            state.current_free_spin++;
        }
        else
        {
            float bet = req.GetParameter<float>("bet");
            // Lines are capped at max_lines before the zero check, so asking for more plays the
            // maximum.
            int count = Math.Min(req.GetParameter<int>("lines"), settings.max_lines);
            if (bet <= 0f)
                bet = state.last_bet;
            if (count <= 0)
                count = state.last_lines;
            // With a bet of 2 on 20 lines the spin needs 40 money1. With less, only the error is
            // added and no state changes.
            if (player.money1 < bet * count)
            {
                data.fields.Add("error", "not_enough_money");
                return;
            }
            state.last_bet = bet;
            state.last_lines = count;
            // A paid spin resets the free spin counter.
            state.current_free_spin = 0;
            player.money1 -= bet * count;
        }
        // Free spins also use the stored bet and lines, so their wins and coins scale with the
        // spin that won them.
        float totalBet = state.last_bet * state.last_lines;
        var spin = new JSON();
        int[][] window = reels.GetSpinResult();
        spin.fields.Add("window", window);

        var wins = lines.CheckLines(window, state, paytable, settings);
        var winsJson = new JSON[wins.Count];
        float win = 0f;
        for (int i = 0; i < wins.Count; i++)
        {
            win += wins[i].win;
            winsJson[i] = wins[i].ToJSON();
        }
        spin.fields.Add("wins", winsJson);

        // Cleared on each spin, so new_free_spins reports only this spin's award, which adds to
        // any free spins still left.
        state.new_free_spins = 0;
        // Trigger succeeds when lines.CheckSymbolAnyPosition finds the symbol at the trigger count
        // of 3, and it adds the details to the spin under the given key.
        if (Trigger(settings.scatter, "scatter", window, spin))
        {
            state.new_free_spins = settings.free_spins_count;
            state.free_spins += state.new_free_spins;
        }
        if (Trigger(settings.bonus, "bonus", window, spin))
        {
            state.bonus_game = true;
            // Prizes are fixed at trigger time from this spin's total bet.
            state.bonus_prizes = DrawPrizes(totalBet);
            spin.fields.Add("bonus_game", settings.bonus_game);
        }

        var coins = new List<JSON>();
        for (int reel = 0; reel < window.Length; reel++)
        {
            for (int row = 0; row < window[reel].Length; row++)
            {
                if (window[reel][row] != settings.coin)
                    continue;
                var coin = new JSON();
                coin.fields.Add("reel", reel);
                coin.fields.Add("row", row);
                coins.Add(coin);
                // Only the first ten coins add to the pot, each worth totalBet * coin_ratio, but
                // every coin still appears in the list.
                if (state.coins < MAX_COINS)
                {
                    state.coins++;
                    state.coins_win += totalBet * settings.coin_ratio;
                }
            }
        }
        spin.fields.Add("coins", coins.ToArray());
        float coinsPaid = 0f;
        // The server empties its coin panel when it pays; the client learns of it from coins_paid.
        if (state.coins >= MAX_COINS)
        {
            // With ten coins the whole pot is paid and both counters restart at zero.
            coinsPaid = state.coins_win;
            state.coins = 0;
            state.coins_win = 0f;
        }

        float multiplier = 1f;
        // A pending boost multiplies the line wins only, not the coin pot, and this spin uses it
        // up.
        if (player.active_boost > 0)
        {
            multiplier = OFBoosts.current.GetMultiplier(player.active_boost);
            player.active_boost = 0;
        }
        win *= multiplier;
        player.money1 += win + coinsPaid;

        spin.fields.Add("total_win", win);
        spin.fields.Add("multiplier", multiplier);
        spin.fields.Add("new_free_spins", state.new_free_spins);
        // Experience grows by the total bet, free spins included.
        spin.fields.Add("level_up", player.AddExperience(totalBet));
        spin.fields.Add("coins_paid", coinsPaid);
        data.fields.Add("spin", spin);
    }

    /// <summary>
    /// This returns false and adds nothing when the check fails; otherwise it adds {symbol, count,
    /// pos} to the spin.
    /// </summary>
    bool Trigger(int symbol, string key, int[][] window, JSON spin)
    {
        int count;
        int[][] pos;
        if (!lines.CheckSymbolAnyPosition(symbol, TRIGGER_COUNT, window, settings, out count, out pos))
            return false;
        var json = new JSON();
        json.fields.Add("symbol", symbol);
        json.fields.Add("count", count);
        json.fields.Add("pos", pos);
        spin.fields.Add(key, json);
        return true;
    }

    /// <summary>
    /// The bonus game's prizes: the settings' multipliers of the total bet, shuffled.
    /// </summary>
    float[] DrawPrizes(float totalBet)
    {
        var prizes = new float[settings.bonus_prizes.Length];
        for (int i = 0; i < prizes.Length; i++)
        {
            // This is an inside-out Fisher–Yates shuffle. Each new prize goes to a random slot j
            // from 0 to i, and the value already there moves to slot i, so every order is equally
            // likely. Multipliers {1,2,5} with a total bet of 10 give some order of {10,20,50}.
            int j = UnityEngine.Random.Range(0, i + 1);
            prizes[i] = prizes[j];
            prizes[j] = settings.bonus_prizes[i] * totalBet;
        }
        return prizes;
    }

    public void FinishBonusGame(ref JSON data, RequestData req)
    {
        var bonus = new JSON();
        float win = 0f;
        // Without a pending bonus game, the answer still carries a win of 0.
        if (state.bonus_game)
        {
            // The choice is clamped into the prize list, so -1 picks the first prize and 99 the
            // last.
            int choice = Math.Clamp(req.GetParameter<int>("choice"), 0, state.bonus_prizes.Length - 1);
            win = state.bonus_prizes[choice];
            bonus.fields.Add("choice", choice);
            bonus.fields.Add("prizes", state.bonus_prizes);
            player.money1 += win;
            state.bonus_game = false;
            // Clearing the flag and the prizes means a repeated request pays nothing.
            state.bonus_prizes = new float[0];
        }
        bonus.fields.Add("win", win);
        data.fields.Add("bonus", bonus);
    }

    public void PostProcess()
    {
        // Spins and bonus results change the state in memory only; this call writes it through
        // OFGameState.Save.
        state.Save();
    }
}
