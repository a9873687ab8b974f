/*
 * Tests of the GameServer request queue against a stub remote server, together with the local
 * mode, dialog events, the menu and the control locks. RemoteLobby starts the remote game and
 * waits for its start-up traffic, so only requests under test/ are counted. The stub can fail the
 * next n requests (failNext) or stop answering (stall). Each remote test stops the stub in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;

public class RequestQueueAndDialogTests
{
    static StubGameServer RemoteLobby()
    {
        var server = new StubGameServer();
        Start(remote: server.url);
        // Waits for the second bonus/info request and one more second, so start-up requests are
        // finished before a test queues its own.
        EngineLoop.RunUntil(() => server.requests.Count(r => r.EndsWith("bonus/info")) == 2, 10f);
        EngineLoop.Run(1f);
        return server;
    }

    static string[] Sent(StubGameServer server) => server.requests.Where(r => r.Contains("test/")).ToArray();

    [Fact]
    public void RemoteQueueSendsInOrderAndRetriesAFailureAtTheBack()
    {
        var server = RemoteLobby();
        try
        {
            var done = new List<string>();
            server.failNext = 1;
            foreach (string path in new[] { "test/a", "test/b", "test/c" })
                GameServer.current.Request(path, r => done.Add(r.Result.ToString("path")));
            Assert.True(EngineLoop.RunUntil(() => done.Count == 3, 10f));
            // The failed test/a is sent again only after b and c, so the stub sees a, b, c, a and
            // the callbacks finish in the order b, c, a.
            Assert.Equal(new[] { "GET test/a", "GET test/b", "GET test/c", "GET test/a" }, Sent(server));
            Assert.Equal(new[] { "test/b", "test/c", "test/a" }, done);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void FifthFailureOpensTheErrorDialogAndHoldsTheQueueUntilItsRetry()
    {
        var server = RemoteLobby();
        try
        {
            var done = new List<string>();
            server.failNext = 5;
            RequestData x = GameServer.current.Request("test/x", "POST", new Dictionary<string, object>() { { "n", 1 } }, r => done.Add("x"));
            // Five failures of test/x open the error dialog. The queue then holds: test/y is not
            // sent, and no sixth POST goes out.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Internet_Error_Dialog") != null, 20f));
            GameServer.current.Request("test/y", r => done.Add("y"));
            EngineLoop.Run(2f);
            Assert.Equal(Enumerable.Repeat("POST test/x", 5), Sent(server));

            // NotifyError posts errors/log, while the held requests still do not complete.
            GameServer.current.NotifyError("boom", x);
            Assert.True(EngineLoop.RunUntil(() => server.requests.Contains("POST errors/log"), 5f));
            Assert.Empty(done);

            Do("send Internet_Error_Dialog OnRetryClick");
            Assert.True(EngineLoop.RunUntil(() => done.Count == 2, 10f));
            // After Retry, y completes before x, so the failed request is put behind the one that
            // waited.
            Assert.Equal(new[] { "y", "x" }, done);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void UnansweredRequestTimesOutAfterSixSecondsAndIsRetried()
    {
        var server = RemoteLobby();
        try
        {
            bool done = false;
            server.stall = true;
            float sent = Time.time;
            RequestData rd = GameServer.current.Request("test/slow", "GET", null, r => done = true);
            // A request with no answer counts as an error after 6 to 7 seconds and is sent again,
            // so the stub sees two sends.
            Assert.True(EngineLoop.RunUntil(() => rd.errorCounter == 1, 10f));
            Assert.InRange(Time.time - sent, 6f, 7f);
            server.stall = false;
            Assert.True(EngineLoop.RunUntil(() => done, 5f));
            Assert.Equal(2, Sent(server).Length);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LocalModeAnswersAtOnceAndCountsRequestsAndSessionResets()
    {
        Start();
        int n = GameServer.CurrentRequestNumber;
        bool called = false;
        RequestData rd = GameServer.current.Request("users/new", "POST", null, r => called = true);
        // Local mode calls back inside Request, so the result is ready as soon as Request returns.
        Assert.True(called && rd.isSuccess);
        Assert.Equal(n + 1, rd.parameters["request_number"]);
        Assert.Equal(n + 1, GameServer.CurrentRequestNumber);
        // Each request takes the next number and stores it in its parameters. RequestNumber then
        // reads one past CurrentRequestNumber.
        Assert.Equal(n + 2, GameServer.RequestNumber);

        EngineLoop.RunUntil(() => Application.loadedLevelName == "lobby", 5f);
        Assert.NotEmpty(GameServer.current.skey);
        // ResetSession clears the session key and the saved AUTH_SECRET.
        GameServer.ResetSession();
        Assert.Empty(GameServer.current.skey);
        Assert.Empty(PlayerPrefs.GetString("AUTH_SECRET"));
    }

    [Fact]
    public void ShowingADialogRaisesDialogShowAndClosingRaisesDialogHide()
    {
        Lobby();
        var seen = new List<string>();
        Action<EventMessage> show = m => seen.Add("show " + ((MessageDialog)m).dialog.type);
        Action<EventMessage> hide = m => seen.Add("hide " + ((MessageDialog)m).dialog.type);
        EventAggregator.AddListener(ESlotEvent.DialogShow, show);
        EventAggregator.AddListener(ESlotEvent.DialogHide, hide);
        try
        {
            DialogBase dialog = DialogManager.ShowDialog(EDialogType.GetBonusDialog, new Dictionary<string, object>() { { "bonus", "550" } });
            Assert.Contains("GetBonusDialog {bonus=550}", Do("tree"));
            Do("send GetBonusDialog CloseDialog");
            // Unity destroys the closed dialog at the end of the frame, so it compares equal to
            // null only after EngineLoop.Step.
            Assert.True(dialog != null);
            EngineLoop.Step();
            Assert.True(dialog == null);
            Assert.Equal(new[] { "show GetBonusDialog", "hide GetBonusDialog" }, seen);
        }
        finally
        {
            EventAggregator.RemoveListener(ESlotEvent.DialogShow, show);
            EventAggregator.RemoveListener(ESlotEvent.DialogHide, hide);
        }
    }

    [Fact]
    public void MenuOpensWithTheSceneNameAndArtifactClicksShowTheirDescription()
    {
        Lobby();
        Do("click MenuButton");
        // The menu dialog's data records the scene it was opened from.
        Assert.Contains("GameMenuDialog {location=lobby}", Do("tree"));
        Do("click MuseumButton", "wait 0.1", "click Item1", "wait 0.1", "click Artifact2");
        DialogBase dialog = Find<DialogBase>("ArtifactDescriptionDialog");
        // The artifact dialog has type 28 and a description naming the game and the artifact.
        Assert.Equal(28, (int)dialog.type);
        Assert.Equal("Game 1, artifact 2", dialog.data["descr"]);
    }

    [Fact]
    public void ControlsLockOnTheLockEventsAndStayLockedThroughFreeSpinsAndTheShadowFades()
    {
        Lobby();
        Do("click Game1", "wait 0.5");
        UIButtonColor bet = Find<UIButtonColor>("BetPlus"), extra = Find<UIButtonColor>("AddExtra");
        EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons);
        Assert.False(bet.isEnabled || extra.isEnabled);
        // While free spins run, the unlock event enables AddExtra but leaves BetPlus locked. Only
        // ShowFreeSpinsWin enables BetPlus again.
        EventAggregator.CallEvent(ESlotEvent.SlotEventStartFreeSpins);
        EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons);
        Assert.False(bet.isEnabled);
        Assert.True(extra.isEnabled);
        EventAggregator.CallEvent(ESlotEvent.SlotEventShowFreeSpinsWin);
        Assert.True(bet.isEnabled);

        UIWidget shadow = Find<UIWidget>("Shadow");
        Assert.Equal(0f, shadow.alpha);
        EventAggregator.CallEvent(ESlotEvent.SlotEventHighlightSymbols, new MessageHightLightSymbols());
        // Highlighting symbols fades the shadow up to 0.4 within 0.35 s, and skipping the win
        // animation fades it back to 0.
        EngineLoop.Run(0.35f);
        Assert.Equal(0.4f, shadow.alpha, 3);
        EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation);
        EngineLoop.Run(0.35f);
        Assert.Equal(0f, shadow.alpha);
    }
}
