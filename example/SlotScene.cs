/*
 * Builds the slot scene under a fresh UI Root. Everything goes under the Slot object, which stays
 * inactive until the last line, so each script beneath it, the top bar's included, wakes with its
 * fields already set. SlotGame gets the resource pack and five reels of five symbols. The win-line
 * controller gets the layout JSON and a 20-sprite cache, and the spin, auto-spin, bet, lines,
 * max-bet, win, free-spin and coin-panel controls are wired to their buttons by method name
 * through Wire.
 */
using UnityEngine;

/// <summary>
/// The slot scene's objects, with their inspector fields set: the screen with five reels, the spin
/// button (click is a tap, press/release a hold), auto spin, the bet, lines, win and free-spin
/// controls, the coin panel, the win lines, and the theme's sounds. The bonus game is a dialog:
/// send BonusGameBoxes OnChoice N.
/// </summary>
public static class SlotScene
{
	/// <summary>
	/// The five x_positions equal the reel x positions set in Build, and the 20 lines match
	/// LinesCount and the 20 cached line sprites. Each cells array holds one value per reel, and
	/// every value lies from 0 to 2, the same range as indexes into the three y_positions.
	/// </summary>
	const string Lines = "{\"x_positions\":[-428,-214,0,214,428],\"y_positions\":[220,0,-220],\"lines\":["
		+ "{\"number\":1,\"cells\":[1,1,1,1,1]},{\"number\":2,\"cells\":[0,0,0,0,0]},{\"number\":3,\"cells\":[2,2,2,2,2]},"
		+ "{\"number\":4,\"cells\":[0,1,2,1,0]},{\"number\":5,\"cells\":[2,1,0,1,2]},{\"number\":6,\"cells\":[0,0,1,2,2]},"
		+ "{\"number\":7,\"cells\":[2,2,1,0,0]},{\"number\":8,\"cells\":[1,0,0,0,1]},{\"number\":9,\"cells\":[1,2,2,2,1]},"
		+ "{\"number\":10,\"cells\":[1,0,1,2,1]},{\"number\":11,\"cells\":[1,2,1,0,1]},{\"number\":12,\"cells\":[0,1,0,1,0]},"
		+ "{\"number\":13,\"cells\":[2,1,2,1,2]},{\"number\":14,\"cells\":[1,1,0,1,1]},{\"number\":15,\"cells\":[1,1,2,1,1]},"
		+ "{\"number\":16,\"cells\":[0,1,1,1,0]},{\"number\":17,\"cells\":[2,1,1,1,2]},{\"number\":18,\"cells\":[0,2,0,2,0]},"
		+ "{\"number\":19,\"cells\":[2,0,2,0,2]},{\"number\":20,\"cells\":[0,0,2,0,0]}]}";

	/// <summary>
	/// global::Build is required because inside this class Build names this method.
	/// </summary>
	public static void Build()
	{
		Transform root = global::Build.Make("UI Root", null, typeof(UIRoot)).transform;
		GameObject screen = global::Build.Inactive("Slot", root);
		Transform s = screen.transform;
		SlotGame game = screen.AddComponent<SlotGame>();
		game.currentRoot = root.GetComponent<UIRoot>();

		GameResourcesPack pack = game.pack = global::Build.Make<GameResourcesPack>("ResourcesPack", s);
		pack.backgroundNormal = global::Build.Clip("theme_music");
		pack.backgroundFreeSpins = global::Build.Clip("theme_free_spins_music");
		pack.reelRotation = global::Build.Clip("theme_reels");
		pack.buttonSpin = global::Build.Clip("theme_spin");
		pack.reelSingleStop = global::Build.Clip("theme_reel_stop");
		pack.win = global::Build.Clip("theme_win");

		game.reels = new UIReel[5];
		for (int i = 0; i < 5; i++)
		{
			UIReel reel = game.reels[i] = global::Build.Make<UIReel>("Reel" + i, s);
			// Reel i sits at x = -428 + 214 * i, so reel 0 is at -428 and reel 4 at 428, as in the
			// layout's x_positions.
			reel.transform.localPosition = new Vector3(-428 + 214 * i, -220, 0);
			reel.id = i;
			reel.count = 3;
			reel.delta = new Vector2(0, 220);
			reel.start_pos = new Vector3(0, 880, 0);
			reel.finish_pos = new Vector3(0, -220, 0);
			reel.symbols = new UISymbol[5];
			for (int k = 0; k < 5; k++)
			{
				UISymbol symbol = reel.symbols[k] = global::Build.Make<UISymbol>("Symbol" + k, reel.transform);
				// Symbol k sits at y = -220 + 220 * k, giving -220, 0, 220, 440 and 660, one delta
				// apart, though count is 3.
				symbol.transform.localPosition = new Vector3(0, -220 + 220 * k, 0);
				symbol.label = global::Build.Label("Label", symbol.transform);
			}
		}

		global::Build.Make<UI2DSprite>("Shadow", s).gameObject.AddComponent<ShadowSpriteControl>();
		GameObject lines = global::Build.Make("WinLines", s, typeof(LinesTexturesCache));
		for (int i = 1; i <= 20; i++)
			lines.GetComponent<LinesTexturesCache>().cache.Add(global::Build.Sprite("line_" + i));
		SlotLineController slc = lines.AddComponent<SlotLineController>();
		slc.jsonText = Lines;
		slc.LinesCount = 20;
		slc.ReelsCount = 5;

		// The Wire starts with no target because UISpinButton is added only after Build.Button
		// returns. The next line points it at the spin button, whose OnButtonClick is then found
		// by name.
		UISpinButton spin = global::Build.Button("SpinButton", s, null, "OnButtonClick").gameObject.AddComponent<UISpinButton>();
		spin.GetComponent<Wire>().target = spin;
		spin.collider = spin.gameObject.AddComponent<BoxCollider2D>();
		spin.sprite = spin.gameObject.AddComponent<UI2DSprite>();
		spin.spinSprite = global::Build.Sprite("spin");
		spin.stopSprite = global::Build.Sprite("stop");
		spin.autoStopSprite = global::Build.Sprite("auto_stop");
		spin.animationIdle = global::Build.Animation("SpinIdle", spin.transform);
		spin.animationClick = global::Build.Animation("SpinClick", spin.transform);
		spin.animationClick.playOnStart = false;
		spin.animationClick.mode = ESpriteAnimationPlayMode.once;
		// Build.Animation already added three blank frames, so each animation ends with seven.
		for (int i = 0; i < 4; i++)
		{
			spin.animationIdle.frames.Add(global::Build.Sprite("spin_idle_" + i));
			spin.animationClick.frames.Add(global::Build.Sprite("spin_click_" + i));
		}
		spin.autoCountLabel = global::Build.Label("AutoCount", spin.transform);

		AutoSpinSelector auto = global::Build.Make<AutoSpinSelector>("AutoSpinSelector", s);
		auto.panel = global::Build.Make("AutoSpinPanel", auto.transform);
		foreach (string count in new[] { "10", "25", "50" })
			global::Build.Button(count, auto.panel.transform, auto, "OnSelect", "self");
		auto.closeCollider = global::Build.Button("AutoSpinClose", auto.transform, auto, "Hide").gameObject;

		BetControl bet = global::Build.Make<BetControl>("Bet", s);
		// LockOnFreeSpins is set on bet, lines and max bet, not on win or free spins.
		bet.LockOnFreeSpins = true;
		bet.betCountText = global::Build.Label("BetCount", bet.transform);
		global::Build.Button("BetPlus", bet.transform, bet, "OnClickPlus");
		global::Build.Button("BetMinus", bet.transform, bet, "OnClickMinus");
		LinesControl line = global::Build.Make<LinesControl>("Lines", s);
		line.LockOnFreeSpins = true;
		line.linesCountText = global::Build.Label("LinesCount", line.transform);
		global::Build.Button("LinesPlus", line.transform, line, "OnClickPlus");
		global::Build.Button("LinesMinus", line.transform, line, "OnClickMinus");
		MaxBetControl max = global::Build.Make<MaxBetControl>("MaxBet", s);
		max.LockOnFreeSpins = true;
		max.maxBetCountText = global::Build.Label("MaxBetCount", max.transform);
		global::Build.Button("MaxBetButton", max.transform, max, "OnMaxBetClick");
		WinControl win = global::Build.Make<WinControl>("Win", s);
		win.winText = global::Build.Label("WinCount", win.transform, "0");

		FreeSpinsControl free = global::Build.Make<FreeSpinsControl>("FreeSpins", s);
		free.FreeSpinsPanel = global::Build.Make("FreeSpinsPanel", free.transform).transform;
		free.FreeSpinsPanel.localPosition = new Vector3(370, -500, 0);
		free.freeSpinsCount = global::Build.Label("FreeSpinsCount", free.FreeSpinsPanel, "0");

		Transform group = global::Build.Make<GamePanelGroup>("PanelGroup", s).transform;
		GamePanelController coinPanel = global::Build.Make<GamePanelController>("CoinPanel", group);
		coinPanel.parentTransform = coinPanel.transform;
		coinPanel.panel = global::Build.Make("CoinPanelSlide", coinPanel.transform);
		coinPanel.panel.transform.localPosition = new Vector3(-310, 6, 0);
		coinPanel.content = global::Build.Make("CoinContent", coinPanel.panel.transform);
		coinPanel.skulImage = global::Build.Sprite2D("CoinIcon", coinPanel.content.transform);
		coinPanel.skulCounter = global::Build.Label("CoinCounter", coinPanel.content.transform, "0 / 10");
		// Open, close and jackpot all call OnOpenButtonClick on the coin panel. Close sits inside
		// the sliding panel; the other two sit on the controller's own object.
		coinPanel.openButton = global::Build.Button("CoinPanelOpen", coinPanel.transform, coinPanel, "OnOpenButtonClick");
		coinPanel.closeButton = global::Build.Button("CoinPanelClose", coinPanel.panel.transform, coinPanel, "OnOpenButtonClick").gameObject;
		coinPanel.jackpotButton = global::Build.Button("Jackpot", coinPanel.transform, coinPanel, "OnOpenButtonClick");
		coinPanel.JackpotObject = coinPanel.jackpotButton.gameObject;
		coinPanel.JackpotLabel = global::Build.Label("JackpotValue", coinPanel.JackpotObject.transform, "0");
		coinPanel.panelSound = global::Build.Clip("coin_panel");
		coinPanel.coinsSound = global::Build.Clip("coins");
		coinPanel.coinsFlySound = global::Build.Clip("coin_fly");
		coinPanel.shotSound = global::Build.Clip("coin_shot");
		// The prefab lies under an inactive holder, so only its copies wake.
		GameObject coin = global::Build.Make("CoinAnimation", global::Build.Inactive("Prefabs", root).transform, typeof(SpriteRenderer), typeof(SpriteAnimationAtlas));
		// This holder is a second Prefabs object directly under the root, outside Slot, so
		// activating the screen does not wake the single-frame coin prefab.
		coin.GetComponent<SpriteAnimationAtlas>().frames.Add(global::Build.Sprite("coin_0"));
		global::Build.Make("Particles", coin.transform, typeof(ParticleSystem));
		coinPanel.coinAnimation = coin;

		global::Build.Make("Back", s, typeof(UIButton), typeof(BackButtonControl));
		// The true flag adds extra symbols and boosts. Hud's own SetActive calls run under the
		// still inactive screen, so its controls wake only on the next line.
		Hud.Build(s, true);
		screen.SetActive(true);
	}
}
