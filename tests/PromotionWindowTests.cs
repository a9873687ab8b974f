/*
 * Tests of the promotion window and its data: how PromotionWindowData reads each promotion type
 * and starts the sale timer, how the background image is downloaded once and then cached, and what
 * each button does before the window fades. One test runs against a stub remote server so
 * downloads can be counted or made to fail; the others use the local lobby.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class PromotionWindowTests
{
    /// <summary>
    /// Wraps one options object as the JSON that PromotionWindowData reads.
    /// </summary>
    static PromotionWindowData Data(string options) => new PromotionWindowData(new JSON("{\"options\":" + options + "}"));

    /// <summary>
    /// Returns null while no PromotionWindow background exists, so callers can wait for it to
    /// appear.
    /// </summary>
    static UITexture Background() => GameObject.Find("PromotionWindow/Background")?.GetComponent<UITexture>();

    [Fact]
    public void DataReadsEachTypeAndASaleOrDiscountStartsTheSaleTimer()
    {
        Lobby();
        int refresh = 0;
        Action<EventMessage> count = m => refresh++;
        EventAggregator.AddListener(ESlotEvent.SlotEventNeedRefreshPrice, count);
        PromotionWindowData info = Data("{\"type\":\"info\",\"background\":\"/bg.png\",\"packet_name\":\"https://x\"}");
        // For an info promotion, packet_name serves as the action URL, and a relative background
        // path gets the server domain in front of it.
        Assert.Equal("https://x", info.action_url);
        Assert.Equal(GameServer.current.domain + "/bg.png", info.background_url);
        PromotionWindowData discount = Data("{\"type\":\"discount\",\"remain_time\":90,\"packet_name\":\"gems_1\"}");
        Assert.Equal(EPromoType.discount, discount.promoType);
        Assert.Equal("gems_1", discount.packet_name);
        // A discount or sale starts TimerSale with remain_time and asks listeners to refresh
        // prices. 90 seconds shows as 00:01:30, then the sale resets it to 30.
        Assert.Equal("00:01:30", TimerSale.GetTimerStr());
        Assert.Equal(EPromoType.sale, Data("{\"type\":\"sale\",\"remain_time\":30}").promoType);
        Assert.Equal("00:00:30", TimerSale.GetTimerStr());
        EventAggregator.RemoveListener(ESlotEvent.SlotEventNeedRefreshPrice, count);
        // One price refresh came from the discount and one from the sale; the info promotion
        // raised none.
        Assert.Equal(2, refresh);

        // Without a type, a promotion is info, and its background_url stays empty even when a
        // background is given.
        foreach (PromotionWindowData none in new[] { new PromotionWindowData(new JSON()), Data("{\"background\":\"/bg.png\"}") })
        {
            Assert.Equal(EPromoType.info, none.promoType);
            Assert.Empty(none.background_url);
        }
    }

    [Fact]
    public void BackgroundIsDownloadedOnceThenReadFromTheCacheAndAFailureStillFinishes()
    {
        var server = new StubGameServer();
        try
        {
            Start(remote: server.url);
            EngineLoop.RunUntil(() => Application.loadedLevelName == "lobby", 10f);
            Do("promo redirect");
            Assert.True(EngineLoop.RunUntil(() => Background()?.mainTexture != null, 5f));
            // The second redirect window must show its image from the cache, so the stub records a
            // single request for the png.
            Do("click OnCloseClick", "wait 0.5", "promo redirect", "wait 0.1");
            Assert.NotNull(Background().mainTexture);
            Assert.Single(server.requests, r => r.EndsWith("promo/redirect.png"));

            // The next download fails, yet the window still reaches finished, shows no texture and
            // caches nothing.
            server.failNext = 1;
            Do("click OnCloseClick", "wait 0.5", "promo info");
            PromotionWindow window = Find<PromotionWindow>("PromotionWindow");
            Assert.True(EngineLoop.RunUntil(() => window.winData.finished, 5f));
            Assert.Null(Background().mainTexture);
            Assert.False(GameCache.isCached(window.winData.background_url));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void EachButtonActsThenTheWindowFadesOutAndResumesTheQueue()
    {
        Lobby();
        int resumes = 0, buys = 0;
        Action<EventMessage> resume = m => resumes++, buy = m => buys++;
        EventAggregator.AddListener(ESlotEvent.QueueEventResume, resume);
        EventAggregator.AddListener(ESlotEvent.SlotEventHUDBuyButtonClick, buy);
        try
        {
            // The URL click opens the link but leaves the window up briefly. 0.3 s later it has
            // faded out and resumed the queue once.
            Do("promo info", "wait 0.1", "click OnUrlClick", "wait 0.1");
            Assert.Equal("https://promo.example/news", Application.lastOpenedURL);
            Assert.NotNull(GameObject.Find("PromotionWindow"));
            Do("wait 0.3");
            Assert.Null(GameObject.Find("PromotionWindow"));
            Assert.Equal(1, resumes);

            // The sale button raises the HUD buy click, which opens the coin shop.
            Do("promo sale", "wait 0.1", "click OnSaleClick", "wait 0.5");
            Assert.Equal(1, buys);
            Assert.Equal(EBuyDialogType.coins, Find<DialogBase>("ShopDialog").data["type"]);
            Do("promo discount", "wait 0.1", "click OnDiscountClick", "wait 1");
            // The discount purchase is not paid, so money1 stays at 10000.
            Assert.Equal(10000f, Player.current.money1);
            Do("promo redirect", "wait 0.1", "click OnRedirectClick", "wait 0.5");
            Assert.Equal("https://promo.example/news", Application.lastOpenedURL);
            Do("promo info", "wait 0.1", "click OnCloseClick", "wait 0.5");
            // Five windows were closed, one per promo command, and each resumed the queue once.
            Assert.Equal(5, resumes);
        }
        finally
        {
            EventAggregator.RemoveListener(ESlotEvent.QueueEventResume, resume);
            EventAggregator.RemoveListener(ESlotEvent.SlotEventHUDBuyButtonClick, buy);
        }
    }

    [Fact]
    public void SaleCountdownShowsAndTheWindowClosesWhenTheSaleEnds()
    {
        Lobby();
        // A 3-second sale shows 00:00:02 after 1.1 s, and is still open at 2.6 s. The window
        // closes on its own by 3.6 s, when the sale has ended.
        Do("promo sale 3", "wait 1.1");
        Assert.Equal("00:00:02", Find<UILabel>("Timer").text);
        Do("wait 1.5");
        Assert.NotNull(GameObject.Find("PromotionWindow"));
        Do("wait 1");
        Assert.Null(GameObject.Find("PromotionWindow"));
    }
}
