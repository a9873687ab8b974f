/*
 * Tests for the offline server, which each test resets with Start and then drives through
 * Host.Ask. Ask takes a request path and optional name-value parameters and returns the answer as
 * JSON. The tests cover new users, the game list, spins and pays, free spins, the bonus game,
 * timed bonuses, boosts, payments, promotions and the line rules. Most tests depend on call order:
 * a user must exist before games/start_game, and a game must be started before games/spin. Amounts
 * are checked against the 10000 money1 a new user starts with.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class OfflineServerTests
{
    static JSON Player(JSON answer) => answer.ToJSON("player");

    /// <summary>
    /// Spins at bet 1 on 20 lines until the predicate accepts an answer, and returns that answer.
    /// It throws after max spins so a test waiting for a rare outcome fails instead of looping
    /// forever.
    /// </summary>
    static JSON SpinUntil(Func<JSON, bool> found, int max = 2000)
    {
        for (int i = 0; i < max; i++)
        {
            JSON answer = Ask("games/spin", ("bet", 1), ("lines", 20));
            if (found(answer))
                return answer;
        }
        throw new Exception("not found in " + max + " spins");
    }

    [Fact]
    public void NewUserAndLoginWhichResetsTheCoins()
    {
        Start();
        JSON answer = Ask("users/new");
        Assert.Equal(10000f, Player(answer).ToFloat("money1"));
        Assert.NotEmpty(answer.ToJSON("user").ToString("auth_secret"));
        Assert.Equal(10, answer.ToJSON("game_settings").ToInt("wild"));
        Ask("games/start_game");
        // Spins until at least one coin is counted, so the later check of zero coins shows that
        // login cleared the coins.
        SpinUntil(a => a.ToJSON("state").ToInt("coins") > 0);
        Ask("users/login");
        Assert.Equal(0, Ask("games/state").ToJSON("state").ToInt("coins"));
    }

    [Fact]
    public void GameListConfigAndStateAfterStart()
    {
        Start();
        Ask("users/new");
        // Before games/start_game there is no state or config, so both answers have no fields at
        // all.
        Assert.Empty(Ask("games/state").fields);
        Assert.Empty(Ask("games/config").fields);
        JSON[] games = Ask("games/list").ToArray<JSON>("games_list");
        // Only the first of the four games starts unlocked. The first game is built in, and the
        // second names a file on disk through loadUrl.
        Assert.Equal(new[] { true, false, false, false }, games.Select(g => g.ToBoolean("unlocked")));
        Assert.True(games[0].ToBoolean("built_in"));
        Assert.True(File.Exists(games[1].ToString("loadUrl")));
        JSON start = Ask("games/start_game");
        Assert.Equal(5, start.ToJSON("config").ToArray<JSON>("reels").Length);
        Assert.Equal(20, start.ToJSON("state").ToInt("last_lines"));
        // The config returned by games/config must serialize the same as the one sent by
        // games/start_game.
        Assert.Equal(start.ToJSON("config").serialized, Ask("games/config").ToJSON("config").serialized);
    }

    [Fact]
    public void SpinChargesPaysLinesAndGivesExperience()
    {
        Start();
        Ask("users/new");
        Ask("games/start_game");
        float money = 10000f;
        bool lineWin = false;
        // The loop keeps its own expected balance and checks it against the server after each
        // spin, so a wrong charge or pay shows up on the spin where it happens.
        for (int i = 0; i < 30; i++)
        {
            JSON answer = Ask("games/spin", ("bet", 2), ("lines", 10));
            JSON spin = answer.ToJSON("spin"), state = answer.ToJSON("state");
            Assert.Equal(5, spin.ToArray<int[]>("window").Length);
            JSON[] wins = spin.ToArray<JSON>("wins");
            Assert.All(wins, w => Assert.InRange(w.ToInt("line"), 1, 10));
            // total_win must equal the sum of the line wins within 2 decimals, which means no
            // multiplier applies without a boost.
            Assert.Equal(wins.Sum(w => w.ToFloat("win")), spin.ToFloat("total_win"), 2);
            lineWin |= wins.Length > 0;
            // A free spin costs nothing. Otherwise the charge is bet times lines: 2 × 10 = 20.
            float charge = state.ToInt("current_free_spin") > 0 ? 0f : 20f;
            money += spin.ToFloat("total_win") + spin.ToFloat("coins_paid") - charge;
            Assert.Equal(money, Player(answer).ToFloat("money1"), 1);
            Assert.Equal(2f, state.ToFloat("last_bet"));
        }
        Assert.True(lineWin);
        // Experience grows by bet times lines on each spin: 2 × 10 = 20, over 30 spins = 600.
        Assert.Equal(20 * 30, OFPlayer.current.experience);
    }

    [Fact]
    public void ScatterStartsFreeSpinsAndBonusGameIsSettledByTheChoice()
    {
        Start();
        Ask("users/new");
        Ask("games/start_game");
        JSON free = SpinUntil(a => a.ToJSON("spin").fields.ContainsKey("scatter"));
        // A scatter win needs at least 3 scatter symbols and grants 10 free spins.
        Assert.True(free.ToJSON("spin").ToJSON("scatter").ToInt("count") >= 3);
        Assert.Equal(10, free.ToJSON("spin").ToInt("new_free_spins"));
        float money = Player(free).ToFloat("money1");
        JSON next = Ask("games/spin", ("bet", 1), ("lines", 20));
        Assert.Equal(1, next.ToJSON("state").ToInt("current_free_spin"));
        // The first free spin does not charge the bet, so the balance before it equals the balance
        // after it minus the win and the coins paid.
        Assert.Equal(money, Player(next).ToFloat("money1") - next.ToJSON("spin").ToFloat("total_win") - next.ToJSON("spin").ToFloat("coins_paid"), 1);

        // SpinUntil keeps spinning, through any free spins left, until a spin reports a bonus
        // game.
        JSON bonus = SpinUntil(a => a.ToJSON("spin").fields.ContainsKey("bonus_game"));
        Assert.True(bonus.ToJSON("state").ToBoolean("bonus_game"));
        money = Player(bonus).ToFloat("money1");
        JSON choice = Ask("games/bonus_choice", ("choice", 2));
        float win = choice.ToJSON("bonus").ToFloat("win");
        // The win is the prize at the chosen index, and the server pays it into money1.
        Assert.Equal(choice.ToJSON("bonus").ToArray<float>("prizes")[2], win);
        Assert.Equal(money + win, Player(choice).ToFloat("money1"));
        // A second choice on the same bonus game pays 0, because the game was already settled by
        // the first choice.
        Assert.Equal(0f, Ask("games/bonus_choice", ("choice", 2)).ToJSON("bonus").ToFloat("win"));
    }

    [Fact]
    public void HourlyAndDailyBonusesAreRefusedWhileTheirTimersRun()
    {
        Start();
        Ask("users/new");
        JSON info = Ask("bonus/info");
        // A new user can collect the hourly bonus at once, so time_left is 0.
        Assert.Equal(0, info.ToJSON("bonus").ToInt("time_left"));
        JSON prize = info.ToJSON("daily_bonus");
        Assert.InRange(prize.ToInt("id"), 1, 6);

        JSON collect = Ask("bonus/collect");
        // The hourly bonus pays 550 and sets the next bonus 3600 seconds away, so money1 goes from
        // 10000 to 10550.
        Assert.Equal(550f, collect.ToJSON("bonus").ToFloat("money1"));
        Assert.Equal(3600, collect.ToJSON("bonus").ToInt("next_bonus_time"));
        Assert.Equal(10550f, Player(collect).ToFloat("money1"));
        JSON again = Ask("bonus/collect").ToJSON("bonus");
        Assert.False(again.fields.ContainsKey("money1"));
        // A repeated collect pays nothing and only reports the time left, which is still close to
        // the full hour.
        Assert.InRange(again.ToInt("time_left"), 3500, 3600);

        JSON daily = Ask("bonus/daily_collect");
        JSON got = daily.ToJSON("daily_bonus");
        Assert.True(got.ToBoolean("collected"));
        Assert.Equal(prize.ToInt("count"), got.ToInt("count"));
        string currency = prize.ToString("type");
        // The daily prize is paid in the currency it names. The base is 10550 money1 after the
        // hourly bonus, or 20 for the other currency.
        Assert.Equal((currency == "money1" ? 10550f : 20f) + prize.ToInt("count"), Player(daily).ToFloat(currency));
        JSON refused = Ask("bonus/daily_collect").ToJSON("daily_bonus");
        Assert.False(refused.ToBoolean("collected"));
        Assert.True(refused.ToInt("time_left") > 0);
    }

    [Fact]
    public void BoostMultipliesOneSpinAndLevelUpAndVideoBonusesPay()
    {
        Start();
        Ask("users/new");
        Ask("games/start_game");
        // Boost 2 is priced at 5 money2, so buying it lowers the starting 20 to 15.
        Assert.Equal(5, Ask("boost/list").ToJSON("boosts_list").ToJSON("2").ToInt("price_money2"));
        JSON bought = Ask("boost/buy", ("boost", 2));
        Assert.Equal(15f, Player(bought).ToFloat("money2"));
        Assert.Equal(2, Player(bought).ToInt("active_boost"));
        JSON spin = Ask("games/spin", ("bet", 10), ("lines", 20));
        // With boost 2 active the spin multiplier is 4, and total_win is 4 times the sum of the
        // line wins. The boost is used up by this one spin.
        Assert.Equal(4f, spin.ToJSON("spin").ToFloat("multiplier"));
        Assert.Equal(4f * spin.ToJSON("spin").ToArray<JSON>("wins").Sum(w => w.ToFloat("win")), spin.ToJSON("spin").ToFloat("total_win"), 2);
        Assert.Equal(0, Player(spin).ToInt("active_boost"));
        // Bet 10 on 20 lines adds 200 experience, which is enough for a level up from a new user.
        Assert.True(spin.ToJSON("spin").ToBoolean("level_up"));

        float money = Player(spin).ToFloat("money1");
        Assert.Equal(money + 200f, Player(Ask("bonus/levelup_collect")).ToFloat("money1"));
        // A second levelup_collect pays nothing more, so the balance stays 200 above the post-spin
        // money.
        Assert.Equal(money + 200f, Player(Ask("bonus/levelup_collect")).ToFloat("money1"));
        // The reward video bonus adds 250 more, which makes 450 above the post-spin money.
        Assert.Equal(money + 450f, Player(Ask("bonus/rewardvideo_bonus_collect")).ToFloat("money1"));
    }

    [Fact]
    public void PaymentsListAndGoogleProcessCreditThePacket()
    {
        Start();
        Ask("users/new");
        JSON[] prices = Ask("payments/list").ToArray<JSON>("payments");
        Assert.Contains(prices, p => p.ToString("kind") == "gem");
        Assert.Contains(prices, p => p.ToString("packet") == "money_2_first");
        // Each google_process call credits the named packet: gems_1 raises money2 from 20 to 30,
        // and money_2_first raises money1 from 10000 to 60000.
        Assert.Equal(30f, Player(Ask("payments/google_process", ("purchase", "gems_1"))).ToFloat("money2"));
        Assert.Equal(60000f, Player(Ask("payments/google_process", ("purchase", "money_2_first"))).ToFloat("money1"));
        // An unknown purchase name leaves the balance as it was.
        Assert.Equal(60000f, Player(Ask("payments/google_process", ("purchase", "nothing"))).ToFloat("money1"));
    }

    [Fact]
    public void PromotionOfferKeepsAQuietSpellOfTwoToElevenHours()
    {
        Start();
        Ask("users/new");
        // With no recent promotion the check answers a command to show the money_2_first window.
        JSON command = Ask("promotion/check_no_money_spin").ToArray<JSON>("commands")[0];
        Assert.Equal("ShowSinglePromotionWindow", command.ToString("command"));
        Assert.Equal("money_2_first", command.ToJSON("parameters").ToString("packet_name"));
        // LAST_PROMOTION holds the time of the last offer as DateTime.ToBinary text. The offer is
        // shown again 1 hour or 13 hours later, but not 3 or 11 hours later.
        foreach (var (hours, shown) in new[] { (1, true), (3, false), (11, false), (13, true) })
        {
            PlayerPrefs.SetString("LAST_PROMOTION", DateTime.Now.AddHours(-hours).ToBinary().ToString());
            Assert.Equal(shown, Ask("promotion/check_no_money_spin").fields.ContainsKey("commands"));
        }
    }

    [Fact]
    public void UnknownRequestAnswersNothingAndStillSavesThePlayer()
    {
        Start();
        Ask("users/new");
        // The saved player is deleted first, so its return proves the unknown request still saved
        // the player.
        PlayerPrefs.DeleteKey("OF_PLAYER");
        Assert.Empty(Ask("no/such/request").fields);
        Assert.True(PlayerPrefs.HasKey("OF_PLAYER"));
    }

    [Fact]
    public void LineRulesForWildsNoWildEffectAndLinesInPlay()
    {
        Start();
        // The paytable, lines and state are built directly, so CheckLines is tested without the
        // server's random reels.
        var settings = new OFGameSettings(OFGameSettings.GetGameSettingJSON());
        var table = new OFPayTable(OFGameSettings.Data.ToArray<JSON>("paytable"));
        var lines = new OFLines(new[] { new JSON("{\"id\":1,\"pivots\":[1,1,1,1,1]}"), new JSON("{\"id\":2,\"pivots\":[0,0,0,0,0]}") });
        var state = new OFGameState() { last_bet = 2, last_lines = 1 };
        // Builds a 5-reel window from a top row and a middle row, with the bottom row always
        // symbol 1.
        Func<int[], int[], int[][]> window = (top, middle) => top.Select((t, i) => new[] { t, middle[i], 1 }).ToArray();

        var wilds = lines.CheckLines(window(new[] { 5, 5, 5, 5, 5 }, new[] { 10, 10, 10, 10, 10 }), state, table, settings);
        Assert.Equal(10, wilds.Single().symbol);
        Assert.Equal(2f * 4000, wilds.Single().win);

        // The 10s on the middle row stand in for the 3s, so 10, 3, 10 make three 3s. The run stops
        // at the 12, giving 3 positions paid at bet 2 times the table ratio.
        var cut = lines.CheckLines(window(new[] { 5, 5, 5, 5, 5 }, new[] { 10, 3, 10, 12, 3 }), state, table, settings).Single();
        Assert.Equal(3, cut.symbol);
        Assert.Equal(3, cut.pos.Length);
        Assert.Equal(2f * table.GetRation(3, 2), cut.win);

        state.last_lines = 2;
        // With 2 lines in play the top row of 5s also wins, so the same window gives two wins.
        Assert.Equal(2, lines.CheckLines(window(new[] { 5, 5, 5, 5, 5 }, new[] { 10, 10, 10, 10, 10 }), state, table, settings).Count);
    }
}
