/*
 * Tests of the lobby and slot HUD, each starting from Host.Lobby, or from Slot, which also opens
 * Game1 and lets it settle. They check counting balances and the coin nudge, the shop dialog and
 * its unpaid purchases, the experience bar and level, the extra symbol icons, and the boost panel
 * with its control lock.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class PlayerAndHudTests
{
    static string Text(string label) => Find<UILabel>(label).text;

    static void Slot()
    {
        Lobby();
        Do("click Game1");
        EngineLoop.Run(0.5f);
    }

    [Fact]
    public void BalancesCountUpWithTheirSoundAndTheCoinButtonIsNudged()
    {
        Lobby();
        Assert.Equal("10000", Text("Money1Text"));
        Assert.Equal("20", Text("Money2Text"));
        SpriteAnimationAtlas nudge = Find<SpriteAnimationAtlas>("AddCoins");
        Assert.False(nudge.isPlaying);
        // The AddCoins nudge first plays about 10 seconds into the game, between 10 and 10.1 s of
        // game time.
        EngineLoop.RunUntil(() => nudge.isPlaying, 10.1f);
        Assert.InRange(Time.time, 10f, 10.1f);

        Do("click Bonus");
        EngineLoop.Run(0.5f);
        // Half a second after the bonus click the label is still counting between 10000 and 10550,
        // and the add_money sound object is present. After 1.1 s in all it shows the full 10550.
        Assert.InRange(float.Parse(Text("Money1Text")), 10001f, 10549f);
        Assert.NotNull(GameObject.Find("add_money"));
        EngineLoop.Run(0.6f);
        Assert.Equal("10550", Text("Money1Text"));
    }

    [Fact]
    public void ShopButtonsListPacketsAndAPurchaseStaysUnpaid()
    {
        Lobby();
        Do("click AddCoinsButton");
        DialogBase shop = Find<DialogBase>("ShopDialog");
        Assert.Equal(EBuyDialogType.coins, shop.data["type"]);
        Assert.All((JSON[])shop.data["packets"], p => Assert.Equal("coin", p.ToString("kind")));
        // Without a paid store the packet click produces no output and changes no balance.
        Assert.Empty(Do("send ShopDialog OnPacketClick coins_1", "wait 1.5"));
        Assert.Equal(10000f, Player.current.money1);
        Assert.Equal("10000", Text("Money1Text"));
        // The paid flag is reset right after the purchase so later purchases stay unpaid again.
        // coins_1 then adds 5000 to money1.
        AppStore.SetPaidForTest(true);
        Do("send ShopDialog OnPacketClick coins_1");
        AppStore.SetPaidForTest(false);
        Assert.Equal(15000f, Player.current.money1);

        Do("send ShopDialog CloseDialog", "wait 0.1", "click AddGems");
        Assert.Equal(EBuyDialogType.gems, Find<DialogBase>("ShopDialog").data["type"]);
    }

    [Fact]
    public void ExperienceBarAndLevelFollowThePlayer()
    {
        Lobby();
        UI2DSprite bar = Find<UI2DSprite>("ExperienceBar");
        Assert.Equal(40, bar.width);
        Assert.Equal("1", Text("LevelText"));
        Ask("games/start_game");
        Player.UpdatePlayer(Ask("games/spin", ("bet", 1), ("lines", 20)).ToJSON("player"));
        EngineLoop.Run(0.3f);
        // The bar grows over time: partway at 0.3 s, and at its final width after 0.7 s.
        Assert.InRange(bar.width, 41, 79);
        EngineLoop.Run(0.4f);
        // The bar width starts at 40 and ends at 40 + 200 * 20 / 100 = 80 after the 20 experience
        // of a bet-1, 20-line spin.
        Assert.Equal(40 + 200 * 20 / 100, bar.width);
        Player.UpdatePlayer(Ask("games/spin", ("bet", 5), ("lines", 20)).ToJSON("player"));
        // A bet-5 spin on 20 lines adds 100 more experience, which raises the level to 2.
        Assert.Equal("2", Text("LevelText"));
    }

    [Fact]
    public void ExtraSymbolsShowPresentOrNoneAndTheAddButtonOpensTheExtraShop()
    {
        Slot();
        Assert.Equal("wild_none", Find<UI2DSprite>("ExtraWild").sprite2D.name);
        JSON player = OFPlayer.current.ToJson();
        // The extra counts are changed on a copy of the player and sent through UpdatePlayer. The
        // icons show present for a count above zero, and none for the scatter, which stays at
        // zero.
        player.fields["extraWild"] = 2;
        player.fields["extraBonus"] = 1;
        Player.UpdatePlayer(player);
        Assert.Equal("wild_present", Find<UI2DSprite>("ExtraWild").sprite2D.name);
        Assert.Equal("scatter_none", Find<UI2DSprite>("ExtraScatter").sprite2D.name);
        Assert.Equal("bonus_present", Find<UI2DSprite>("ExtraBonus").sprite2D.name);
        Do("click AddExtra");
        Assert.NotNull(GameObject.Find("ExtraShopDialog"));
    }

    [Fact]
    public void BoostListPanelAndABoughtBoostLockTheControlsUntilItIsUsed()
    {
        Slot();
        BoostControl boost = Find<BoostControl>("Boost");
        // The boost panel lists costs 2, 5 and 10, and multiplier values 2, 4 and 8.
        Assert.Equal(new[] { "2", "5", "10" }, boost.costTexts.Select(l => l.text));
        Assert.Equal(new[] { "2", "4", "8" }, boost.valueTexts.Select(l => l.text));
        Transform panel = boost.panelBoost;
        Do("click BoostButton", "wait 0.6");
        Assert.Equal(-70f, panel.localPosition.y);
        // Buying boost 2 hides the panel and lowers money2 from 20 to 15.
        Do("click BuyBoost2", "wait 1");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal("15", Text("Money2Text"));
        Assert.Contains("BoostButton (disabled)", Do("tree"));
        // The disabled BoostButton stays disabled after leaving the slot and entering it again,
        // while the active boost lasts.
        Do("click Back", "wait 1", "click Game1", "wait 1");
        Assert.NotNull(GameObject.Find("BoostIcon"));
        Assert.Contains("BoostButton (disabled)", Do("tree"));
        Do("click SpinButton");
        // Waits until the spin ends and BetPlus is enabled again. By then the boost is used up and
        // BoostButton is enabled.
        EngineLoop.RunUntil(() => Find<UIButtonColor>("BetPlus").isEnabled, 30f);
        Assert.Equal(0, Player.current.active_boost);
        Assert.DoesNotContain("BoostButton (disabled)", Do("tree"));
    }
}
