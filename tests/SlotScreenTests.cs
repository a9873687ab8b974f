/*
 * Tests of the slot screen, loaded from the lobby with an optional saved game state and player.
 * The constructor records every ESlotEvent with its message and game time, and Dispose removes
 * those listeners. Tests then check event order, timing and the shown window. Spin seeds Unity's
 * Random before each click, so the server's result for that seed is fixed. Settle waits until the
 * screen can spin again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>
/// The slot screen, opened from the lobby of the running example. Seeds pick the server's window:
/// 4 wins line 9 (10 at bet 1), 15 puts bonus symbols on reels 0 and 1, 19 three scatters, 105
/// three bonus symbols, 2 a coin on reel 1.
/// </summary>
public class SlotScreenTests : IDisposable
{
	/// <summary>
	/// Each raised event with its message and the game time at which it was raised.
	/// </summary>
	List<(ESlotEvent e, EventMessage m, float t)> log = new List<(ESlotEvent, EventMessage, float)>();
	/// <summary>
	/// The listener added for each event, kept so Dispose can remove the same delegates.
	/// </summary>
	Dictionary<ESlotEvent, Action<EventMessage>> ears = new Dictionary<ESlotEvent, Action<EventMessage>>();

	public SlotScreenTests()
	{
		// Each foreach pass has its own e, so each listener logs the event it was added for.
		foreach (ESlotEvent e in Enum.GetValues(typeof(ESlotEvent)))
			EventAggregator.AddListener(e, ears[e] = m => log.Add((e, m, Time.time)));
	}

	public void Dispose()
	{
		foreach (var ear in ears)
			EventAggregator.RemoveListener(ear.Key, ear.Value);
	}

	/// <summary>
	/// The saved state and player are written after Start and before the lobby finishes loading, so
	/// the slot scene starts from them.
	/// </summary>
	static void Slot(string state = null, string player = null)
	{
		Host.Start();
		if (state != null) PlayerPrefs.SetString("OF_GAME_STATE", state);
		if (player != null) PlayerPrefs.SetString("OF_PLAYER", player);
		EngineLoop.RunUntil(() => Application.loadedLevelName == "lobby", 5f);
		Host.Do("send Game LoadScene slot");
		EngineLoop.Step();
	}

	bool Has(ESlotEvent e) => log.Any(l => l.e == e);
	/// <summary>
	/// Time of the first raise of the event; First throws if the event was never raised.
	/// </summary>
	float At(ESlotEvent e) => log.First(l => l.e == e).t;
	int Count(ESlotEvent e) => log.Count(l => l.e == e);
	static string Text(string name) => Host.Find<UILabel>(name).text;
	static void Spin(int seed) { Random.InitState(seed); Host.Do("click SpinButton"); }
	/// <summary>
	/// Waits for a new SlotEventCanSpin, then 1.1 s more so counters and animations settle.
	/// </summary>
	void Settle()
	{
		int n = Count(ESlotEvent.SlotEventCanSpin);
		EngineLoop.RunUntil(() => Count(ESlotEvent.SlotEventCanSpin) > n, 30f);
		EngineLoop.Run(1.1f);
	}

	static string Window()
	{
		// Joins rows with commas and reels with bars, for example 1,10,5 for reel 0. Rows 0 to 2
		// are checked to sit at y 440, 220 and 0.
		return string.Join("|", Enumerable.Range(0, 5).Select(i => string.Join(",", Enumerable.Range(0, 3).Select(r =>
		{
			GameObject cell = GameObject.Find("Reel" + i + "/Row" + r);
			Assert.Equal(440 - 220 * r, cell.transform.localPosition.y, 1);
			return cell.GetComponentInChildren<UILabel>().text;
		}))));
	}

	[Fact]
	public void ASpinTurnsTheReelsForTheModesDurationLandsTheWindowShowsTheWinAndPays()
	{
		Slot();
		Spin(4);
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventShowWinCombination), 10f);
		Assert.True(Host.Find<TweenScale>("Reel1/Row2").enabled);
		Settle();
		var order = new[] { ESlotEvent.SlotEventSpinClick, ESlotEvent.SlotEventLockButtons, ESlotEvent.SlotEventSpin, ESlotEvent.SlotEventCanStop, ESlotEvent.SlotEventStop, ESlotEvent.SlotEventReelStop, ESlotEvent.SlotEventAllReelsStop, ESlotEvent.SlotEventShowLines, ESlotEvent.SlotEventShowWinCombination, ESlotEvent.SlotEventWin, ESlotEvent.SlotEventCanSpin, ESlotEvent.SlotEventUnlockButtons };
		// OrderBy is stable and sorts by first raise time, so equality means each event first
		// fired no earlier than the one listed before it.
		Assert.Equal(order, order.OrderBy(At));
		// Reels in normal mode turn 2.8 to 4 seconds from SlotEventSpin to SlotEventAllReelsStop.
		Assert.InRange(At(ESlotEvent.SlotEventAllReelsStop) - At(ESlotEvent.SlotEventSpin), 2.8f, 4f);
		Assert.Equal("1,10,5|1,2,3|8,5,3|9,6,6|3,5,9", Window());
		Assert.Equal("10", Text("WinCount"));
		// Bet 1 on 20 lines costs 20 and the win of 10 is paid: 10000 - 20 + 10 = 9990.
		Assert.Equal(9990f, Player.current.money1);
		Assert.Equal(20, Player.current.experience_current);
	}

	[Fact]
	public void TheStopButtonLandsTheSameWindowAtOnce()
	{
		Slot();
		Spin(4);
		// A second click once stopping is allowed lands the reels within a second, on the same
		// window as the full spin.
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventCanStop), 1f);
		Host.Do("click SpinButton");
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventAllReelsStop), 5f);
		Assert.InRange(At(ESlotEvent.SlotEventAllReelsStop) - At(ESlotEvent.SlotEventSpin), 0f, 1f);
		Assert.Equal("1,10,5|1,2,3|8,5,3|9,6,6|3,5,9", Window());
	}

	[Fact]
	public void AnticipationTurnsTheLaterReelsLonger()
	{
		Slot();
		Spin(15);
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventAllReelsStop), 10f);
		UIReel[] reels = SlotGame.current.reels;
		// With bonus symbols on reels 0 and 1, anticipation runs on reels 2 to 4, and the spin
		// lasts 4.8 to 6 seconds.
		Assert.Equal(new[] { false, false, true, true, true }, reels.Select(r => r.stopScenario.anticipationActive));
		Assert.Equal(3, Count(ESlotEvent.AnticipationBegin));
		Assert.InRange(At(ESlotEvent.SlotEventAllReelsStop) - At(ESlotEvent.SlotEventSpin), 4.8f, 6f);
		Assert.Equal("1,11,6|7,11,8|3,5,4|4,1,10|3,3,5", Window());
	}

	[Fact]
	public void BetLinesAndMaxBetShowOnTheirLabelsAndMaxBetWaitsForTheSpin()
	{
		Slot();
		Host.Do("click BetPlus", "click BetPlus", "click LinesMinus");
		// Two BetPlus clicks give bet 5, one LinesMinus gives 19 lines, and the total shown is 5 ×
		// 19 = 95. Max bet sets 100 × 20 = 2000.
		Assert.Equal(new[] { "5", "19", "95" }, new[] { Text("BetCount"), Text("LinesCount"), Text("MaxBetCount") });
		Host.Do("click MaxBetButton");
		Assert.Equal(new[] { "100", "20", "2000" }, new[] { Text("BetCount"), Text("LinesCount"), Text("MaxBetCount") });
		// A max bet sent while the spin runs does not apply yet, so the label keeps 50 × 20 =
		// 1000. The bet controls are disabled meanwhile.
		Host.Do("click BetMinus", "click SpinButton", "send MaxBet OnMaxBetClick");
		Assert.Equal("1000", Text("MaxBetCount"));
		Assert.Contains("disabled", Host.Do("click BetPlus"));
	}

	[Fact]
	public void BetAndLinesStopAtTheirEnds()
	{
		Slot();
		Host.Do("click BetMinus", "click LinesPlus");
		Assert.Equal(new[] { "1", "20" }, new[] { Text("BetCount"), Text("LinesCount") });
		for (int i = 0; i < 25; i++)
			Host.Do("click BetPlus", "click LinesMinus");
		Assert.Equal(new[] { "100", "1" }, new[] { Text("BetCount"), Text("LinesCount") });
	}

	[Fact]
	public void ASpinThePlayerCannotAffordAsksForTheShop()
	{
		// 5 money1 cannot cover 20, so the click opens the coin shop, starts no spin and leaves
		// the spin button unlocked.
		Slot(null, "{\"money1\":5,\"level\":1}");
		Host.Do("click SpinButton");
		EngineLoop.Run(1f);
		Assert.True(Has(ESlotEvent.SlotEventHUDBuyButtonClick));
		Assert.Equal(EBuyDialogType.coins, Host.Find<DialogBase>("ShopDialog").data["type"]);
		Assert.False(Has(ESlotEvent.SlotEventSpin));
		Assert.False(UISpinButton.current.locked);
	}

	[Fact]
	public void ALongPressChoosesAutoSpinsWhichCountDownUntilAClick()
	{
		Slot();
		// Holding the button for 1.1 s opens the auto-spin choice, and 10 is picked. At the third
		// spin the count shows 8; a click then stops auto spins with no further spins.
		Host.Do("press SpinButton", "wait 1.1", "release SpinButton", "click 10");
		Assert.Equal("autoSpin", SlotGame.CurrentSpinMode.name);
		EngineLoop.RunUntil(() => Count(ESlotEvent.SlotEventSpin) == 3, 40f);
		Assert.Equal("8", Text("AutoCount"));
		Host.Do("click SpinButton");
		EngineLoop.Run(15f);
		Assert.Equal(3, Count(ESlotEvent.SlotEventSpin));
		Assert.False(Host.Find<UILabel>("AutoCount").enabled);
		Assert.Equal("normalSpin", SlotGame.CurrentSpinMode.name);
	}

	[Fact]
	public void ScattersStartFreeSpinsThatPlayByThemselvesAndCountDown()
	{
		Slot();
		Spin(19);
		// The scatter seed grants 10 free spins. The screen switches to free-spin mode and
		// disables the bet controls.
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventStartFreeSpins), 15f);
		EngineLoop.Run(1.1f);
		Assert.Equal("10", Text("FreeSpinsCount"));
		Assert.Equal("freeSpin", SlotGame.CurrentSpinMode.name);
		Assert.Contains("disabled", Host.Do("click BetPlus"));
		EngineLoop.RunUntil(() => SlotGame.current.free_spins == 9, 15f);
		Assert.Equal("9", Text("FreeSpinsCount"));
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventFinishFreeSpins), 300f);
		EngineLoop.Run(1f);
		Assert.Null(GameObject.Find("FreeSpinsPanel"));
		Assert.Equal("normalSpin", SlotGame.CurrentSpinMode.name);
		// All 10 free spins play by themselves after the scatter spin, so at least 11 spins occur,
		// and the mode returns to normal.
		Assert.True(Count(ESlotEvent.SlotEventSpin) >= 11);
		Assert.True(Has(ESlotEvent.SlotEventLevelUp));
	}

	[Fact]
	public void FreeSpinsWonDuringFreeSpinsAreCountedInByTheTween()
	{
		Slot("{\"free_spins\":5,\"current_free_spin\":1,\"last_bet\":1,\"last_lines\":20}");
		Assert.Equal("5", Text("FreeSpinsCount"));
		Spin(19);
		// 5 saved free spins with 1 used, plus 10 won, make 14. The label still reads 4 until its
		// tween counts up to 14.
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventStartFreeSpins) && SlotGame.current.free_spins == 14, 15f);
		Assert.Equal("4", Text("FreeSpinsCount"));
		EngineLoop.Run(1.1f);
		Assert.Equal("14", Text("FreeSpinsCount"));
	}

	[Fact]
	public void TheBonusGamesChoiceIsPaidByTheServer()
	{
		Slot();
		Spin(105);
		EngineLoop.RunUntil(() => GameObject.Find("BonusGameBoxes") != null, 15f);
		Assert.Equal(EDialogType.BonusGameBoxes, ((MessageStartBonusGame)log.First(l => l.e == ESlotEvent.SlotEventStartBonusGame).m).gameType);
		float before = Player.current.money1;
		Host.Do("send BonusGameBoxes OnChoice 2");
		Settle();
		Assert.True(Has(ESlotEvent.SlotEventFinishBonusGame));
		Assert.Null(GameObject.Find("BonusGameBoxes"));
		// The bonus win reported by the last SlotEventWin is one of the listed box prizes and is
		// paid by the server.
		float win = ((MessageSpinResult)log.Last(l => l.e == ESlotEvent.SlotEventWin).m).total_win;
		Assert.Contains(win, new[] { 40f, 100f, 200f, 300f, 500f });
		Assert.Equal(before + win, Player.current.money1);
		Assert.Equal(win.ToString(), Text("WinCount"));
	}

	[Fact]
	public void TheTenthCoinFliesToThePanelAndPaysItsWin()
	{
		Slot("{\"coins\":9,\"coins_win\":45,\"last_bet\":1,\"last_lines\":20}");
		Spin(2);
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventHighlightCoin), 10f);
		// The coin landed on this spin is the tenth: 9 to 10 coins, and 45 to 55 coins_win.
		Assert.Equal((10, 55f), (SlotGame.current.coins, SlotGame.current.coins_win));
		Assert.NotNull(GameObject.Find("CoinAnimation(Clone)"));
		EngineLoop.RunUntil(() => Has(ESlotEvent.QueueEventResume), 10f);
		// Once the queue resumes, coins and coins_win are reset to zero, the counter shows 10 / 10
		// and no Jackpot object exists.
		Assert.Equal((0, 0f), (SlotGame.current.coins, SlotGame.current.coins_win));
		Assert.Equal("10 / 10", GamePanelController.current.skulCounter.text);
		Assert.Null(GameObject.Find("Jackpot"));
		Settle();
		// The spin costs 20 and the coin panel pays its 55.
		Assert.Equal(10000f - 20f + 55f, Player.current.money1);
	}

	[Fact]
	public void ABoughtBoostMultipliesTheNextWin()
	{
		Slot();
		// Local requests call back at once, so the boost is active before the spin.
		GameServer.current.Request("boost/buy", "POST", new Dictionary<string, object> { { "boost", 1 } }, r => Player.UpdatePlayer(r.Result.ToJSON("player")));
		Assert.Equal(1, Player.current.active_boost);
		Spin(4);
		Settle();
		Assert.True(Has(ESlotEvent.SlotEventShowBoostMultiplier));
		// Boost 1 doubles the seed-4 win of 10 to 20 and is used up by the spin.
		Assert.Equal("20", Text("WinCount"));
		Assert.Equal(0, Player.current.active_boost);
	}

	[Fact]
	public void WinLinesAreBuiltFromTheTextBlinkedForWinsAndHiddenOnSkip()
	{
		Slot();
		LineInfo[] lines = SlotLineController.current.lines;
		Assert.Equal(20, lines.Length);
		Assert.Equal(new[] { 1, 2, 2, 2, 1 }, lines[8].points);
		// The ninth line follows rows 1, 2, 2, 2, 1, and its third point lies at (-214, -220).
		Assert.Equal(new Vector3(-214, -220), lines[8].lineObject.points[2]);
		Spin(4);
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventShowLines), 10f);
		// At SlotEventShowLines only the winning line is visible. It blinks off by 0.3 s and shows
		// again with the win combination.
		Assert.Equal(new[] { 1f, 0f }, new[] { lines[8].lineObject.alpha, lines[0].lineObject.alpha });
		EngineLoop.Run(0.3f);
		Assert.Equal(0f, lines[8].lineObject.alpha);
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventShowWinCombination), 5f);
		Assert.Equal(1f, lines[8].lineObject.alpha);
		// Skipping the win animation hides the line at once.
		EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation);
		Assert.Equal(0f, lines[8].lineObject.alpha);
	}

	[Fact]
	public void SoundsComeFromTheThemeElseTheDefaultsAndMusicFadesWhenTheSlotIsLeft()
	{
		Slot();
		Host.Do("click BetPlus", "click SpinButton", "wait 0.2");
		foreach (string clip in new[] { "theme_music", "defaultButtonBet", "theme_spin", "theme_reels" })
			Assert.NotNull(GameObject.Find(clip));
		EngineLoop.RunUntil(() => Has(ESlotEvent.SlotEventReelStopSingleSound), 10f);
		Assert.NotNull(GameObject.Find("theme_reel_stop"));
		// The theme's reel-stop clip plays instead of the default, and the reels sound ends once
		// the spin has settled.
		Assert.Null(GameObject.Find("defaultReelStop0"));
		Settle();
		Assert.Null(GameObject.Find("theme_reels"));
		Host.Do("click Back", "wait 0.5");
		Assert.Equal("lobby", Application.loadedLevelName);
		Assert.True(Has(ESlotEvent.SlotEventOnSlotUnloaded));
		// Back returns to the lobby, raises SlotEventOnSlotUnloaded and stops the theme music.
		Assert.False(GameObject.Find("theme_music").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void SpinModesSwitchByNameAndAutoSpinReturnsToTheRoundsMode()
	{
		// Saved free spins make the slot start in free-spin mode.
		Slot("{\"free_spins\":2,\"last_bet\":1,\"last_lines\":20}");
		Assert.Equal("freeSpin", SlotGame.CurrentSpinMode.name);
		int n = Count(ESlotEvent.SlotEventSpinModeChanged);
		SlotGame.current.SetSpinMode("autoSpin");
		// An unknown mode name is ignored, so only the switch to autoSpin raises
		// SlotEventSpinModeChanged.
		SlotGame.current.SetSpinMode("unknown");
		Assert.Equal("autoSpin", SlotGame.CurrentSpinMode.name);
		Assert.Equal(n + 1, Count(ESlotEvent.SlotEventSpinModeChanged));
		// Stopping auto spins returns to the mode the round was in, here freeSpin.
		EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin);
		Assert.Equal("freeSpin", SlotGame.CurrentSpinMode.name);
	}
}
