/*
 * Drives the lobby through the Host helpers. Each test starts the program afresh, reaches the
 * lobby, then types commands such as click, press, drag, wait and send. It then checks the scene
 * objects, dialogs, player money and timers that result. The tests cover the turning carousel of
 * tiles, locked, downloadable and cached game tiles, the hourly bonus with its gold, the daily
 * wheel, the museum and the two bonus timers. Engine and player state are static, so the tests
 * depend on the parallel runs that Host turns off.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyBonusAndMuseumTests
{
    /// <summary>
    /// A new player with this many artifacts (4 open a game) logs in and reaches the lobby.
    /// </summary>
    static void Lobby(int artefacts)
    {
        // Start has already pointed persistentDataPath at a fresh folder, so this saved player is
        // the only saved state the login can find.
        Host.Start();
        new OFPlayer { artefacts_level = artefacts }.SavePlayerState();
        EngineLoop.RunUntil(() => Application.loadedLevelName == "lobby", 5f);
        // Gives the lobby one more frame after it loads before anything is checked.
        EngineLoop.Step();
    }

    static LobbyGameItem_old Tile(string name) => Host.Find<LobbyGameItem_old>(name);

    /// <summary>
    /// A full swipe: press, move dx pixels sideways, hold half a second, release, then wait 3 s for
    /// the carousel to come to rest.
    /// </summary>
    static void Turn(string tile, int dx) => Host.Do("press " + tile, "drag " + tile + " " + dx + " 0", "wait 0.5", "release " + tile, "wait 3");

    static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Shortest angular distance, so 179 and -179 differ by 2 rather than 358.
    /// </summary>
    static float Delta(float a, float b) => Mathf.Abs(Mathf.DeltaAngle(a, b));

    [Fact]
    public void LoginFillsPlayerOpensLobbyAndReinitRestartsBonus()
    {
        Host.Lobby();
        Assert.Equal("lobby", Application.loadedLevelName);
        Assert.Equal(10000f, Player.current.money1);
        Assert.Equal(1, Player.current.lastOpenedGame);
        Assert.NotEqual("", PlayerPrefs.GetString("AUTH_SECRET"));
        UILabel text = Host.Find<UILabel>("BonusText");
        // The click collects the bonus, so afterwards a timer is running for the reinit to show.
        Host.Do("click Bonus", "wait 0.6");
        // Blanking the label first means only a listener of the reinit event can write the timer
        // string back, so the assertion proves the bonus display restarted.
        text.text = "";
        EventAggregator.CallEvent(ESlotEvent.SlotEventPlayerReinited);
        Assert.Equal(TimerBonus.GetTimerStr(), text.text);
    }

    [Fact]
    public void CarouselPlacesDragsFlingsAndSnaps()
    {
        Host.Lobby();
        string[] tiles = { "Tile1", "Tile2", "Tile3", "Tile4", "TileOther" };
        // Five tiles sit 72 degrees apart with Tile1 at the front (180), and the front tile's z is
        // -1200.
        Assert.Equal(new[] { 180f, 108f, 36f, -36f, -108f }, tiles.Select(t => Tile(t).currentAngle));
        Assert.Equal(-1200f, Tile("Tile1").transform.localPosition.z, 2);
        // The tile follows the drag while still pressed: here 50 pixels turn it back 5 degrees,
        // from 180 to 175.
        Host.Do("press Tile1", "drag Tile1 50 0");
        Assert.Equal(175f, Tile("Tile1").currentAngle);
        // After a slow drag and release, the carousel returns to the nearest slot, leaving Tile1
        // at the front again.
        Host.Do("wait 0.5", "release Tile1", "wait 0.5");
        Assert.Equal(180f, Tile("Tile1").currentAngle, 2);

        // A 300-pixel drag within 0.1 s keeps the carousel turning after release, as the changed
        // angle 0.2 s later shows.
        Host.Do("press Tile1", "drag Tile1 -300 0", "wait 0.1", "release Tile1");
        float flung = Tile("Tile1").currentAngle;
        Host.Do("wait 0.2");
        Assert.NotEqual(flung, Tile("Tile1").currentAngle);
        // After 10 s it has stopped on a slot: exactly one tile faces front, it is not Tile1, and
        // neighbours are still 72 degrees apart.
        Host.Do("wait 10");
        Assert.Single(tiles, t => Delta(Tile(t).currentAngle, 180) < 0.01f);
        Assert.True(Delta(Tile("Tile1").currentAngle, 180) > 1);
        Assert.Equal(72f, Delta(Tile("Tile1").currentAngle, Tile("Tile2").currentAngle), 2);
    }

    [Fact]
    public void CarouselFrontClickDownloadsOpensAndComesBackToFront()
    {
        Lobby(4);
        // Tile2 is not at the front yet, so the click opens nothing.
        Host.Do("click Tile2");
        Assert.False(Shown("LoadGameDialog"));
        // Brings Tile2 to the front, where a click counts.
        Turn("Tile2", -720);
        Host.Do("click Tile2");
        DialogBase dialog = Host.Find<DialogBase>("LoadGameDialog");
        Assert.Equal(2, ((GameInfo)dialog.data["gameInfo"]).id);
        // Calls the dialog's OK handler directly; the download then unlocks the tile and hides its
        // Lock sprite.
        Host.Do("send LoadGameDialog OnOkClick");
        Assert.False(Host.Find<UI2DSprite>("Tile2/Lock").enabled);
        // After the 0.3 s transition, a second click on the front tile opens game 2.
        Host.Do("wait 0.3", "click Tile2");
        Assert.Equal(2, Game.current.currentGame.id);
        // On the way back to the lobby, the game just played is put at the front again.
        Game.current.LoadScene("lobby");
        EngineLoop.Step();
        Assert.Equal(180f, Tile("Tile2").currentAngle, 2);
    }

    [Fact]
    public void CarouselIgnoresLockedAndBackTilesAndShowsOtherGames()
    {
        Host.Lobby();
        Turn("Tile2", -720);
        // Game 2 is locked at the default artifact level, so clicking it at the front shows
        // nothing. Tile1, now off the front, ignores the click too.
        Host.Do("click Tile2", "click Tile1");
        Assert.False(Shown("LoadGameDialog") || Shown("LockGameDialog") || Shown("OtherGamesPanel"));
        // This swipe leaves Tile4 at the front. The next one brings TileOther round, and its click
        // opens the panel of other games.
        Turn("Tile2", 1440);
        Assert.Equal(180f, Tile("Tile4").currentAngle, 2);
        Turn("Tile4", -720);
        Host.Do("click TileOther");
        Assert.True(Shown("OtherGamesPanel"));
    }

    [Fact]
    public void LockedTilesAreGreyTiltedAndShowArtifactProgress()
    {
        // Level 5 leaves game 2 open and game 3 locked with one artifact, shown by its single
        // progress point.
        Lobby(5);
        LobbyGameItem game3 = Host.Find<LobbyGameItem>("Game3");
        // Locked tiles draw with the lobby's grayscale shader, open ones with the normal shader.
        Assert.Same(LobbyScreen.current.shaderGrayscale, game3.gameSprite.shader);
        Assert.Same(LobbyScreen.current.shaderNormal, Host.Find<LobbyGameItem>("Game2").gameSprite.shader);
        // The first locker is tilted at most 8 degrees either way from upright.
        Assert.True(Delta(game3.locker1.localEulerAngles.z, 0) <= 8);
        // Game 3 shows lockers 1 and 3 but not 2, while game 4 still shows its locker 2.
        Assert.Equal(new[] { true, false, true }, new[] { game3.locker1, game3.locker2, game3.locker3 }.Select(l => l.gameObject.activeSelf));
        Assert.True(Shown("Game4/Lock/Locker2"));
        Assert.True(Shown("Game3/ArtifactsProgress/Point1") && !Shown("Game3/ArtifactsProgress/Point2"));
        // An open game that is not yet downloaded carries a LoadBadge and no Lock; game 1 has no
        // badge.
        Assert.True(Shown("Game2/LoadBadge") && !Shown("Game2/Lock") && !Shown("Game1/LoadBadge"));
        // Clicking a locked tile opens the lock dialog, which carries that game's id.
        Host.Do("click Game3");
        Assert.Equal(3, Host.Find<DialogBase>("LockGameDialog").data["game_id"]);
    }

    [Fact]
    public void TileDownloadsWithProgressThenOpensKeepingScroll()
    {
        Lobby(4);
        LobbyGameItem game2 = Host.Find<LobbyGameItem>("Game2");
        // The label reads 100% right after OK, so the download has ended within these commands.
        // The transition still holds input, so a click during it only prints that input is locked.
        Host.Do("click Game2", "send LoadGameDialog OnOkClick");
        Assert.Equal("100%", game2.GetComponentInChildren<UILabel>().text);
        Assert.Contains("input is locked", Host.Do("click Game1"));
        Host.Do("wait 0.3");
        Assert.False(Transition.locked);
        // Once the transition is over, the progress label and the badge are gone and the game
        // counts as cached.
        Assert.Null(game2.GetComponentInChildren<UILabel>());
        Assert.False(Shown("Game2/LoadBadge"));
        Assert.True(GameCache.isGameCached(game2.info));
        // The scroll offset set before opening the game is restored when the lobby loads again.
        Host.Do("drag LobbyScrollView -300 0", "click Game2");
        Assert.Same(game2.info, Game.current.currentGame);
        Game.current.LoadScene("lobby");
        EngineLoop.Step();
        Assert.Equal(-300f, Host.Find<Transform>("LobbyScrollView").localPosition.x);
    }

    [Fact]
    public void FailedDownloadKeepsBadgeAndAsksToDownloadAgain()
    {
        string assets = Application.streamingAssetsPath;
        // Points at a folder the test expects not to exist, so every asset read fails. The finally
        // block puts the real path back for the tests that follow.
        Application.streamingAssetsPath = Path.Combine(Path.GetTempPath(), "slots-no-assets");
        try
        {
            Lobby(4);
            Host.Do("click Game2", "send LoadGameDialog OnOkClick", "wait 0.3");
            LobbyGameItem game2 = Host.Find<LobbyGameItem>("Game2");
            // A failed download keeps the badge and leaves the game uncached, so the next click
            // asks to download again.
            Assert.True(Shown("Game2/LoadBadge"));
            Assert.False(GameCache.isGameCached(game2.info));
            Host.Do("click Game2");
            Assert.True(Shown("LoadGameDialog"));
            Host.Do("send LoadGameDialog CloseDialog");
            Turn("Tile2", -720);
            // The carousel path fails the same way: after OK and a click, the load dialog comes
            // back and the scene stays the lobby.
            Host.Do("click Tile2", "send LoadGameDialog OnOkClick", "wait 0.3", "click Tile2", "wait 0.5");
            Assert.True(Shown("LoadGameDialog"));
            Assert.Equal("lobby", Application.loadedLevelName);
        }
        finally
        {
            Application.streamingAssetsPath = assets;
        }
    }

    [Fact]
    public void HourlyBonusCollectsThenCountsDownWithSinkingGold()
    {
        Host.Lobby();
        // Before collecting, the bonus label shows the collect text key.
        Assert.Equal("TEXT_DAILYBONUS_COLLECT", Host.Find<UILabel>("BonusText").text);
        Host.Do("click Bonus");
        // Collecting adds 550 to the starting 10000, giving 10550.
        Assert.Equal("550", Host.Find<DialogBase>("GetBonusDialog").data["bonus"]);
        Assert.Equal(10550f, Player.current.money1);
        Game.current.LoadScene("lobby");
        EngineLoop.Step();
        // The fresh hourly timer shows 01:00:00 or a few seconds under it, and the gold starts at
        // y -41.
        Assert.Matches("^(01:00:00|00:59:5.)$", Host.Find<UILabel>("BonusText").text);
        Assert.Equal(-41f, Host.Find<Transform>("Gold").localPosition.y, 0);
        Host.Do("click Bonus");
        Assert.True(Shown("BonusTimerDialog"));
        // Halfway through the hour, after 1800 one-second steps, the gold's y lies between -21 and
        // -20.
        EngineLoop.Run(1800, 1f);
        Assert.InRange(Host.Find<Transform>("Gold").localPosition.y, -21f, -20f);
        // 1801 more seconds take the total past 3600, so the timer has ended and the label offers
        // collecting again.
        EngineLoop.Run(1801, 1f);
        Assert.True(TimerBonus.current == null);
        Assert.Equal("TEXT_DAILYBONUS_COLLECT", Host.Find<UILabel>("BonusText").text);
    }

    [Fact]
    public void WheelIdlesSpinsToPrizeCollectsAndTurnsBack()
    {
        Host.Lobby();
        Transform wheel = Host.Find<Transform>("Wheel");
        // The wheel keeps turning while idle, so its angle changes within a second.
        float z = wheel.localEulerAngles.z;
        Host.Do("wait 1");
        Assert.NotEqual(z, wheel.localEulerAngles.z);
        JSON prize = OFBonusController.current.GetDailyBonusInfoJSON();
        Host.Do("click SpinButton", "wait 6");
        // The spin stops with prize id n at (n - 1) * 60 degrees, so id 1 lands at 0 and id 4 at
        // 180.
        Assert.True(Delta(wheel.localEulerAngles.z, (prize.ToInt("id") - 1) * 60) < 0.01f);
        Assert.Same(wheel.GetComponent<BonusWheel>().hightLightSprite, wheel.GetComponentInChildren<UI2DSprite>().sprite2D);
        WheelResultDialog dialog = Host.Find<WheelResultDialog>("WheelResultDialog");
        // The result dialog has finished scaling up to full size.
        Assert.Equal(Vector3.one.x, dialog.scaleObject.transform.localScale.x);
        Assert.Equal(prize.ToInt("count") + " " + prize.ToString("type"), dialog.GetComponentInChildren<UILabel>().text);
        float money = Player.current.money1 + Player.current.money2;
        bool collected = false;
        System.Action<EventMessage> onCollect = m => collected = true;
        // The listener is added only around the collect and removed before the asserts, so it sees
        // just this event.
        EventAggregator.AddListener(ESlotEvent.SlotEventDailyBonusCollect, onCollect);
        Host.Do("send WheelResultDialog OnCollectClick", "wait 3");
        EventAggregator.RemoveListener(ESlotEvent.SlotEventDailyBonusCollect, onCollect);
        Assert.True(collected);
        // Collecting adds the prize count to the sum of both currencies.
        Assert.Equal(money + prize.ToInt("count"), Player.current.money1 + Player.current.money2);
        // After collecting, the wheel turns back to 0 and drops its child, and the daily timer
        // starts just under 24 hours.
        Assert.True(Delta(wheel.localEulerAngles.z, 0) < 0.01f && wheel.childCount == 0);
        Assert.StartsWith("23:59:5", Host.Find<UILabel>("WheelText").text);
        // With the daily timer running, spinning again opens the timer dialog instead.
        Host.Do("click SpinButton");
        Assert.True(Shown("WheelTimerDialog"));
    }

    [Fact]
    public void MuseumShowsOpenedArtifactsOfTheClickedGame()
    {
        // At level 6, museum items 1 and 2 are enabled and 3 and 4 are not.
        Lobby(6);
        Host.Do("click MuseumButton", "wait 0.1");
        MuseumGameItem[] items = Enumerable.Range(1, 4).Select(i => Host.Find<MuseumGameItem>("Item" + i)).ToArray();
        Assert.Equal(new[] { true, true, false, false }, items.Select(i => i.isEnable));
        Assert.Same(ScreenMuseum.current.unlockedSprite, items[1].statusIcon.sprite2D);
        MuseumExposition exposition = Host.Find<MuseumExposition>("Exposition");
        bool[] Artifacts(string click)
        {
            Host.Do("click " + click, "wait 0.1");
            // Each click leaves the exposition a single child, the clicked game's pack, which is
            // searched with inactive objects included.
            MuseumGamePack pack = exposition.GetComponentInChildren<MuseumGamePack>(true);
            Assert.Equal(1, exposition.transform.childCount);
            return new[] { pack.artifact1, pack.artifact2, pack.artifact3, pack.artifact4 }.Select(a => a.gameObject.activeSelf).ToArray();
        }
        // Game 3 shows its first two artifacts, game 2 all four, and game 4 none.
        Assert.Equal(new[] { true, true, false, false }, Artifacts("Item3"));
        Assert.Equal(new[] { true, true, true, true }, Artifacts("Item2"));
        Assert.True(items[1].statusIcon.enabled && !items[0].statusIcon.enabled);
        Assert.Equal(new[] { false, false, false, false }, Artifacts("Item4"));
        Host.Do("click BackButton");
        Assert.Equal("lobby", Application.loadedLevelName);
        // Leaving the museum also clears the static item-click handler.
        Assert.Null(MuseumGameItem.onMuseumItemClick);
    }

    [Fact]
    public void TileNormalisesAngleAndFadesScalesTurnsByBand()
    {
        Host.Lobby();
        LobbyGameItem_old tile = Tile("Tile3");
        UI2DSprite sprite = tile.GetComponent<UI2DSprite>();
        // Angles wrap into the range above -180 up to 180, so 190 becomes -170 and -540 becomes
        // 180.
        tile.currentAngle = 190;
        Assert.Equal(-170f, tile.currentAngle);
        // At 150 and at -175 the tile is half faded. At 150 it turns -30 degrees about y, that is
        // 150 - 180.
        tile.currentAngle = 150;
        Assert.Equal(0.5f, sprite.alpha, 3);
        Assert.Equal(-30f, Mathf.DeltaAngle(0, tile.transform.localEulerAngles.y), 2);
        tile.currentAngle = -175;
        Assert.Equal(0.5f, sprite.alpha, 3);
        Assert.Equal(7.5f, Mathf.DeltaAngle(0, tile.transform.localEulerAngles.y), 2);
        // At 120 the tile is half size, fully transparent and unturned; at 60 its scale reaches 0.
        tile.currentAngle = 120;
        Assert.Equal(0.5f, tile.transform.localScale.x, 3);
        Assert.Equal(0f, sprite.alpha);
        Assert.Equal(0f, tile.transform.localEulerAngles.y, 2);
        tile.currentAngle = -540;
        Assert.Equal(180f, tile.currentAngle);
        tile.currentAngle = 60;
        Assert.Equal(0f, tile.transform.localScale.x);
    }

    [Fact]
    public void TimersCountDownAndFormatTheirStrings()
    {
        EngineLoop.Reset();
        // 3725 seconds is 1 h 2 min 5 s, formatted 01:02:05. Five 1-second steps then leave 3720.
        TimerBonus.StartTimer(3725);
        Assert.Equal("01:02:05", TimerBonus.GetTimerStr());
        EngineLoop.Run(5, 1);
        Assert.Equal(3720, TimerBonus.GetTimer());
        TimerDailyBonus.StartTimer(86400);
        Assert.Equal("24:00:00", TimerDailyBonus.GetTimerStr());
        // 3720 steps of 10 s make 37200 s. That ends the hourly timer but not the 86400-second
        // daily one, and an ended timer formats as 00:00:00.
        EngineLoop.Run(3720, 10);
        Assert.True(TimerBonus.current == null && TimerDailyBonus.current != null);
        Assert.Equal("00:00:00", TimerBonus.GetTimerStr());
        // A timer started with 0 seconds has already ended.
        TimerDailyBonus.StartTimer(0);
        Assert.True(TimerDailyBonus.current == null);
    }
}
