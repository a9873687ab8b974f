/*
 * Runs one slot screen against the game server. Start calls games/start_game, and OnStartGame
 * builds the spin modes, bets, lines, reel strips and saved state before events drive every spin:
 * OnSpin asks games/spin, OnSpinAnswer starts WaitAndStop, which sends each reel its stop scenario
 * and symbols. Each reel stop counts toward spinning.Count; the last one starts ShowResult, which
 * plays lines, animations, flashes and coins, applies the new state and player, may open a bonus
 * dialog, then lets NextSpin continue free or auto spins. answer and spin carry the last server
 * reply between these coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot screen: starts the game on the server, keeps bet, lines, free spins and coins, and
/// drives each spin from games/spin through the stop, the wins and the next spin.
/// </summary>
public class SlotGame : ScreenBase
{
	public static SlotGame current;
	/// <summary>
	/// Static, so it outlives the screen; SetSpinMode replaces it only with a mode the config
	/// names.
	/// </summary>
	public static OFSpinMode CurrentSpinMode = new OFSpinMode();

	public static event System.Action<float> OnBetChange;
	public static event System.Action<int> OnLinesChange;
	public static event System.Action OnFreeSpinsChanged;
	public static event System.Action<float> OnCoinWinChange;

	public UIReel[] reels = new UIReel[0];
	public GameResourcesPack pack;

	public int free_spins;
	public int new_free_spins;
	public int current_free_spin;
	public int coins;
	/// <summary>
	/// Backing field; assign through coins_win so the change event fires.
	/// </summary>
	float m_coins_win;

	Dictionary<string, OFSpinMode> modes = new Dictionary<string, OFSpinMode>();
	OFAnticipationParameters anticipation = new OFAnticipationParameters();
	/// <summary>
	/// A one-entry default gives bet a value before the config arrives.
	/// </summary>
	float[] bets = { 1f };
	int betIndex;
	int lines = 1;
	int maxLines = 1;

	/// <summary>
	/// Set at the click and at the spin, cleared only at the end of ShowResult; reel stops arriving
	/// while it is false are not counted.
	/// </summary>
	bool inSpin;
	bool stopClicked;
	/// <summary>
	/// Set before each coin highlight and cleared by QueueEventResume; ShowResult waits on it.
	/// </summary>
	bool paused;
	float spinStart;
	/// <summary>
	/// Reel stops counted in the current spin; OnSpin resets it.
	/// </summary>
	int stopped;
	/// <summary>
	/// Ids of the reels turning in the current spin; its count tells when every reel has stopped.
	/// </summary>
	List<int> spinning = new List<int>();
	JSON answer = new JSON();
	JSON spin = new JSON();

	public float coins_win
	{
		get { return m_coins_win; }
		// Raises the event even when the value is unchanged, which is why ShowResult compares
		// before assigning.
		set
		{
			m_coins_win = value;
			if (OnCoinWinChange != null) OnCoinWinChange(value);
		}
	}

	float bet
	{
		get { return bets[betIndex]; }
	}

	/// <summary>
	/// The whole stake of a spin: the bet on each line times the lines.
	/// </summary>
	public float maxBet
	{
		// E.g. a bet of 0.5 on 20 lines stakes 10.
		get { return bet * lines; }
	}

	public override void OnAwake()
	{
		current = this;
		EventAggregator.AddListener(ESlotEvent.SlotEventSpinClick, OnSpinClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventStopClick, OnStopClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventReelStop, OnReelStop);
		EventAggregator.AddListener(ESlotEvent.QueueEventResume, OnQueueResume);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinClick, OnSpinClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStopClick, OnStopClick);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventReelStop, OnReelStop);
		EventAggregator.RemoveListener(ESlotEvent.QueueEventResume, OnQueueResume);
		// Raised after this screen's own listeners are removed, so it reaches only other
		// listeners.
		EventAggregator.CallEvent(ESlotEvent.SlotEventOnSlotUnloaded);
	}

	void Start()
	{
		GameServer.current.Request("games/start_game", "POST", null, OnStartGame);
	}

	void OnStartGame(RequestData req)
	{
		JSON config = req.Result.ToJSON("config");
		JSON state = req.Result.ToJSON("state");
		foreach (OFSpinMode m in OFSpinMode.ParseSpinModesJSON(config.ToArray<JSON>("spin_modes")))
			modes[m.name] = m;
		anticipation = new OFAnticipationParameters(config.ToJSON("anticipation"));
		bets = config.ToArray<float>("bets");
		maxLines = config.ToInt("max_lines");
		// IndexOf gives -1 when the saved bet is not in the list, and Max turns that into the
		// first bet; floats are compared exactly.
		betIndex = Mathf.Max(0, System.Array.IndexOf(bets, state.ToFloat("last_bet")));
		// Keeps the saved line count in range, e.g. 0 becomes 1 and 30 with 25 max lines becomes
		// 25.
		lines = Mathf.Clamp(state.ToInt("last_lines"), 1, maxLines);
		coins = state.ToInt("coins");
		coins_win = state.ToFloat("coins_win");

		JSON[] strips = config.ToArray<JSON>("reels");
		MessageInitReels mi = new MessageInitReels();
		mi.start_positions = new int[strips.Length];
		for (int i = 0; i < strips.Length; i++)
		{
			mi.reels[i] = Symbols(strips[i].ToArray<int>("slot"));
			// Each reel starts at a random offset within its own strip length.
			mi.start_positions[i] = Random.Range(0, mi.reels[i].Count);
		}
		EventAggregator.CallEvent(ESlotEvent.SlotEventReceiveReels, mi);

		// State is applied before choosing the mode, because free_spins decides between freeSpin
		// and normalSpin.
		ApplyState(state);
		SetSpinMode(free_spins > 0 ? "freeSpin" : "normalSpin");
		BetChanged();
		LinesChanged();
		EventAggregator.CallEvent(ESlotEvent.SlotEventOnSlotLoaded, new MessageOnSlotLoaded() { pack = pack });
		// A session left during free spins goes on with them; the panel, now shown, takes the count.
		if (free_spins > 0)
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventStartFreeSpins);
			ApplyState(state);
		}
	}

	void ApplyState(JSON state)
	{
		free_spins = state.ToInt("free_spins");
		new_free_spins = state.ToInt("new_free_spins");
		current_free_spin = state.ToInt("current_free_spin");
		if (OnFreeSpinsChanged != null) OnFreeSpinsChanged();
	}

	public override void OnBackPress()
	{
		Game.current.LoadScene("lobby");
	}

	/// <summary>
	/// A mode the config does not name is ignored.
	/// </summary>
	public void SetSpinMode(string name)
	{
		OFSpinMode mode;
		if (!modes.TryGetValue(name, out mode))
			return;
		CurrentSpinMode = mode;
		EventAggregator.CallEvent(ESlotEvent.SlotEventSpinModeChanged);
	}

	public bool CanSpin()
	{
		// Free spins need no money; otherwise the balance must cover the whole stake, e.g. 100
		// covers 20.
		return free_spins > 0 || Player.current.money1 >= maxBet;
	}

	/// <summary>
	/// The offline game holds no reel between spins.
	/// </summary>
	public bool ReelIsLocked(int id)
	{
		return false;
	}

	public List<int> GetReelsForSpin()
	{
		List<int> l = new List<int>();
		// Since no reel is locked, every reel's id is listed in array order.
		foreach (UIReel reel in reels)
			if (!ReelIsLocked(reel.id))
				l.Add(reel.id);
		return l;
	}

	public UISymbol GetSymbolOnReel(int reel, int pos)
	{
		// Looks the reel up by id rather than by array index; pos is a row key in symbols_on_reel.
		return System.Array.Find(reels, r => r.id == reel).symbols_on_reel[pos];
	}

	public void IncrementBet()
	{
		// Stops at the highest bet instead of wrapping; DecrementBet likewise stops at the first.
		betIndex = Mathf.Min(betIndex + 1, bets.Length - 1);
		BetChanged();
	}

	public void DecrementBet()
	{
		betIndex = Mathf.Max(betIndex - 1, 0);
		BetChanged();
	}

	public void SetMaxBet()
	{
		betIndex = bets.Length - 1;
		// Highest bet on every line, both announced so the panels update.
		lines = maxLines;
		BetChanged();
		LinesChanged();
	}

	public void IncrementLines()
	{
		lines = Mathf.Min(lines + 1, maxLines);
		LinesChanged();
	}

	public void DecrementLines()
	{
		lines = Mathf.Max(lines - 1, 1);
		LinesChanged();
	}

	void BetChanged()
	{
		if (OnBetChange != null) OnBetChange(bet);
	}

	void LinesChanged()
	{
		if (OnLinesChange != null) OnLinesChange(lines);
	}

	void LateUpdate()
	{
		// Reels advance by the frame's delta after every Update has run.
		foreach (UIReel reel in reels)
			reel.MLateUpdate(Time.deltaTime);
	}

	void OnSpinClick(EventMessage mes)
	{
		// Marks a spin as begun at the click, before the spin event itself arrives.
		inSpin = true;
	}

	void OnSpin(EventMessage mes)
	{
		inSpin = true;
		stopClicked = false;
		stopped = 0;
		spinStart = Time.time;
		// A MessageSpin names the reels to turn; a null message falls back to every unlocked reel.
		spinning = mes != null ? ((MessageSpin)mes).reels : GetReelsForSpin();
		Dictionary<string, object> param = new Dictionary<string, object>();
		// Only bet and lines are sent; the server decides the outcome, and RequestData.Init adds
		// the project key, request number and session secret.
		param.Add("bet", bet);
		param.Add("lines", lines);
		GameServer.current.Request("games/spin", "POST", param, OnSpinAnswer);
	}

	void OnSpinAnswer(RequestData req)
	{
		// answer keeps the state and player for ShowResult; spin keeps the window, wins, coins and
		// bonus data.
		answer = req.Result;
		spin = answer.ToJSON("spin");
		StartCoroutine(WaitAndStop());
	}

	/// <summary>
	/// The stop may be clicked once every reel turns; the reels stop at the click or when the spin
	/// mode's spinDuration (milliseconds) has passed.
	/// </summary>
	IEnumerator WaitAndStop()
	{
		// The stop is held back until each spinning reel has reached rotate mode.
		while (System.Array.Exists(reels, r => spinning.Contains(r.id) && r.reelMode != EReelMode.rotate))
			yield return null;
		EventAggregator.CallEvent(ESlotEvent.SlotEventCanStop);
		// spinDuration is in milliseconds from spinStart, which was set before the server request,
		// so its wait counts too; e.g. 2000 stops the reels 2 s after the spin unless stop is
		// clicked sooner.
		while (!stopClicked && Time.time < spinStart + CurrentSpinMode.spinDuration / 1000f)
			yield return null;

		OFSpinMode m = CurrentSpinMode;
		int[][] window = spin.ToArray<int[]>("window");
		MessageStop ms = new MessageStop();
		// Anticipation symbols already seen on the reels visited earlier in array order.
		int seen = 0;
		foreach (UIReel reel in reels)
		{
			ReelStopScenario s = new ReelStopScenario();
			s.byStopButton = stopClicked;
			// The per-reel delay is indexed by reel id and converted from milliseconds.
			s.spinStopDelay = m.spinStopDelay[reel.id] / 1000f;
			s.bounceDuration = m.bounceDuration / 1000f;
			s.bounceImpositionPxl = m.bounceImpositionPxl;
			if (anticipation.activateSymbols)
				s.activateSymbols = anticipation.anticipationSymbols;
			// Once the earlier reels show symbolsCount anticipation symbols, the later ones turn at
			// the anticipation speed for addTimeRotation more.
			if (m.useAnticipation && seen >= anticipation.symbolsCount && System.Array.IndexOf(anticipation.anticipationReels, reel.id) >= 0)
			{
				s.anticipationActive = true;
				// Stored as a difference because the reel adds it to its current speed, e.g.
				// anticipation speed 30 over spin speed 20 adds 10.
				s.reelSpeed = anticipation.reelSpeed - m.spinSpeed;
				s.addTimeRotation = anticipation.addTimeRotation / 1000f;
				s.bounceDuration = anticipation.bounceDuration / 1000f;
				s.bounceImpositionPxl = anticipation.bounceImpositionPxl;
			}
			reel.stopScenario = s;
			// A reel whose id lies beyond the window gets its scenario but no symbols in the stop
			// message.
			if (reel.id < window.Length)
			{
				ms.reels[reel.id] = Symbols(window[reel.id]);
				// Counted after this reel's scenario is set, so a reel's own symbols only affect
				// later reels; with symbolsCount 2 and one symbol on each of reels 0 and 1, reel 2
				// anticipates if it is listed.
				foreach (int id in window[reel.id])
					if (System.Array.IndexOf(anticipation.anticipationSymbols, id) >= 0)
						seen++;
			}
		}
		// One stop message covers all reels; each then reports back through SlotEventReelStop.
		EventAggregator.CallEvent(ESlotEvent.SlotEventStop, ms);
	}

	void OnStopClick(EventMessage mes)
	{
		// Read by WaitAndStop's wait loop and copied into each scenario's byStopButton.
		stopClicked = true;
	}

	void OnReelStop(EventMessage mes)
	{
		// Names the cells by row, top to bottom; rows -1 and count lie outside the window.
		foreach (KeyValuePair<int, UISymbol> cell in ((MessageStopReel)mes).reel.symbols_on_reel)
			cell.Value.name = "Row" + cell.Key;
		// When the count reaches the number of spinning reels, every reel is down and the result
		// can play.
		if (inSpin && ++stopped == spinning.Count)
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventAllReelsStop);
			StartCoroutine(ShowResult());
		}
	}

	void OnQueueResume(EventMessage mes)
	{
		// Lets the coin loop in ShowResult go on to the next coin.
		paused = false;
	}

	IEnumerator ShowResult()
	{
		OFSpinMode.WinSpinMode w = CurrentSpinMode.win;
		JSON[] wins = spin.ToArray<JSON>("wins");
		// All winning lines are shown together only when something won and the mode allows it, for
		// time_all_win_lines milliseconds.
		if (wins.Length > 0 && w.show_all_win_lines)
		{
			int[] ids = new int[wins.Length];
			for (int i = 0; i < wins.Length; i++)
				ids[i] = wins[i].ToInt("line");
			EventAggregator.CallEvent(ESlotEvent.SlotEventShowLines, new MessageShowLines() { lines = ids, playingTime = w.time_all_win_lines / 1000f });
			yield return new WaitForSeconds(w.time_all_win_lines / 1000f);
		}
		if (w.show_win_animations)
		{
			foreach (JSON win in wins)
			{
				// Each combination plays for one second in turn, so three wins take three seconds.
				WinCombination c = new WinCombination() { line_id = win.ToInt("line"), win_symbols = win.ToArray<int[]>("pos") };
				EventAggregator.CallEvent(ESlotEvent.SlotEventShowWinCombination, new MessageWinCombination() { combination = c, playingTime = 1f });
				yield return new WaitForSeconds(1f);
			}
		}
		// Scatter plays before bonus, each only when the spin holds it, for two seconds each.
		foreach (string key in new[] { "scatter", "bonus" })
		{
			if (!spin.fields.ContainsKey(key))
				continue;
			JSON s = spin.ToJSON(key);
			EventAggregator.CallEvent(key == "scatter" ? ESlotEvent.SlotEventShowScatterFlash : ESlotEvent.SlotEventShowBonusFlash);
			EventAggregator.CallEvent(ESlotEvent.SlotEventHighlightSymbols, new MessageHightLightSymbols() { win_symbols = s.ToArray<int[]>("pos"), hightLightTime = 2f, symbol_id = s.ToInt("symbol") });
			yield return new WaitForSeconds(2f);
		}

		// Each coin fills the panel before it flies there; the tenth holds what the server pays.
		JSON state = answer.ToJSON("state");
		float paid = spin.ToFloat("coins_paid");
		foreach (JSON coin in spin.ToArray<JSON>("coins"))
		{
			// Capped at 10, e.g. 8 coins with three more shows 9, 10 and 10.
			coins = Mathf.Min(coins + 1, 10);
			// Only the coin that fills the panel shows the payout, e.g. 500; the others show the
			// state's coins_win.
			coins_win = paid > 0f && coins == 10 ? paid : state.ToFloat("coins_win");
			// Set before raising the event, so a handler that resumes at once is not overwritten
			// afterwards.
			paused = true;
			EventAggregator.CallEvent(ESlotEvent.SlotEventHighlightCoin, new MessageHighlightCoin() { reel_id = coin.ToInt("reel"), pos_on_reel = coin.ToInt("row") });
			while (paused)
				yield return null;
		}
		// After the animation the server's values replace the counted ones.
		coins = state.ToInt("coins");
		// Compared first so the change event is not raised again for an equal value.
		if (coins_win != state.ToFloat("coins_win"))
			coins_win = state.ToFloat("coins_win");

		if (spin.ToFloat("multiplier") > 1f)
			EventAggregator.CallEvent(ESlotEvent.SlotEventShowBoostMultiplier);
		float total = spin.ToFloat("total_win");
		// The spin's total is reported now; a bonus win is reported later as a second win event
		// with the sum.
		EventAggregator.CallEvent(ESlotEvent.SlotEventWin, new MessageSpinResult() { total_win = total });
		if (answer.fields.ContainsKey("player"))
			Player.UpdatePlayer(answer.ToJSON("player"));
		if (spin.ToBoolean("level_up"))
			EventAggregator.CallEvent(ESlotEvent.SlotEventLevelUp);

		// Applied after the win display; new free spins switch to freeSpin, while a spent run
		// (current_free_spin above 0, free_spins 0) shows the free-spin win and returns to the
		// spin button's mode.
		ApplyState(state);
		if (new_free_spins > 0)
		{
			SetSpinMode("freeSpin");
			EventAggregator.CallEvent(ESlotEvent.SlotEventStartFreeSpins);
		}
		else if (current_free_spin > 0 && free_spins == 0)
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventShowFreeSpinsWin);
			SetSpinMode(UISpinButton.current.IsAutoMode ? "autoSpin" : "normalSpin");
		}

		if (spin.fields.ContainsKey("bonus_game"))
		{
			// The name must be an EDialogType member; Enum.Parse throws on any other.
			EDialogType type = (EDialogType)System.Enum.Parse(typeof(EDialogType), spin.ToString("bonus_game"));
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin);
			EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimationForBonusGame);
			EventAggregator.CallEvent(ESlotEvent.SlotEventStartBonusGame, new MessageStartBonusGame() { gameType = type });
			DialogBase dialog = DialogManager.ShowDialog(type, null);
			while (dialog != null)
				yield return null;
			if (dialog.data.ContainsKey("win"))
				EventAggregator.CallEvent(ESlotEvent.SlotEventWin, new MessageSpinResult() { total_win = total + (float)dialog.data["win"] });
		}

		// Cleared only here, after the whole result including any bonus game, so no reel stop
		// counts until the next spin.
		inSpin = false;
		EventAggregator.CallEvent(ESlotEvent.SlotEventCanSpin);
		EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons);
		// Continues by itself while free spins remain or auto mode is on.
		if (free_spins > 0 || UISpinButton.current.IsAutoMode)
			StartCoroutine(NextSpin());
	}

	/// <summary>
	/// Free spins and auto spins go on by themselves, through the same events as a click.
	/// </summary>
	IEnumerator NextSpin()
	{
		yield return new WaitForSeconds(1f);
		// Checked again after the pause, since a manual spin or a change of auto mode may have
		// come in between.
		if (inSpin || (free_spins <= 0 && !UISpinButton.current.IsAutoMode))
			yield break;
		EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation);
		// Without money for the stake, auto spin stops and the buy button event opens the shop
		// path.
		if (!CanSpin())
		{
			EventAggregator.CallEvent(ESlotEvent.SlotEventStopAutoSpin);
			EventAggregator.CallEvent(ESlotEvent.SlotEventHUDBuyButtonClick);
			yield break;
		}
		// The same events as a manual click, with a short pause before the spin itself.
		EventAggregator.CallEvent(ESlotEvent.SlotEventSpinClick);
		EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons);
		EventAggregator.CallEvent(ESlotEvent.SlotEventLockSpinButton);
		yield return new WaitForSeconds(0.1f);
		// Names the reels explicitly so OnSpin uses this list instead of recomputing it.
		EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, new MessageSpin() { reels = GetReelsForSpin() });
	}

	/// <summary>
	/// Turns symbol ids into SymbolInfo objects in the same order.
	/// </summary>
	static List<SymbolInfo> Symbols(int[] ids)
	{
		List<SymbolInfo> l = new List<SymbolInfo>();
		foreach (int id in ids)
			l.Add(new SymbolInfo(id));
		return l;
	}
}
