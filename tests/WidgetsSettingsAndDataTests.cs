/*
 * Tests that audio switches persist across a reset, that curve and frame widgets build their
 * geometry, that lobby animations move as expected, and that spin modes, anticipation parameters,
 * reels and pay tables survive JSON. Most tests load the lobby through Host and look up components
 * by object name, advancing time with EngineLoop. The last four build data objects straight from
 * JSON text without any scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetsSettingsAndDataTests
{
    [Fact]
    public void SettingsSwitchesOutliveARestart()
    {
        Host.Start();
        Assert.True(Settings.FXEnable && Settings.MusicEnable && Settings.VoicesEnable);
        Settings.FXEnable = false;
        Settings.MusicEnable = false;
        // The voice switch is written straight to PlayerPrefs as 2 rather than through Settings,
        // and the test expects that stored value to read back as enabled.
        PlayerPrefs.SetInt("VOICES_ENABLE", 2);
        // Reset stands in for a restart, so the asserted values must come back from stored
        // preferences, not from memory.
        EngineLoop.Reset();
        Assert.False(Settings.FXEnable);
        Assert.False(Settings.MusicEnable);
        Assert.True(Settings.VoicesEnable);
        Settings.MusicEnable = true;
        EngineLoop.Reset();
        Assert.True(Settings.MusicEnable);
    }

    [Fact]
    public void BezierLineEvaluatesAndUIBezierLineFillsQuads()
    {
        Host.Lobby();
        BezierLine line = Host.Find<BezierLine>("BezierLine");
        Assert.Equal(3, line.points.Length);
        Assert.Equal(4, line.tangents.Length);
        BezierSegment s = line.GetSegment(1);
        // Segment 1 runs from (200,100,0) at t=0 to (400,0,0) at t=1.
        Assert.Equal(new Vector3(400, 0, 0), line.Evaluate(1f, s));
        Assert.Equal(new Vector3(200, 100, 0), line.Evaluate(0f, s));
        // Three points give two segments, 0 and 1, so index 2 yields null instead of throwing.
        Assert.Null(line.GetSegment(2));

        UIBezierLine curve = Host.Find<UIBezierLine>("BezierCurve");
        Assert.Equal(2 * 49 * 4, curve.verts.size);
        // Each vertex needs its own texture coordinate, so the two buffers must stay the same
        // length.
        Assert.Equal(curve.verts.size, curve.uvs.size);
        // The first quad stands half_width (8) to each side of the curve's start at the origin.
        Assert.Equal(8f, curve.verts[0].magnitude, 3);
        Assert.Equal(8f, curve.verts[1].magnitude, 3);
    }

    [Fact]
    public void FramesBuildTheirMeshes()
    {
        Host.Lobby();
        UIFrameRenderer frame = Host.Find<UIFrameRenderer>("Frame");
        Assert.Equal(16, frame.verts.size);
        Assert.Equal(new Vector3(-150, -100, 0), frame.verts[0]);
        Assert.Equal(new Vector3(-130, 80, 0), frame.verts[2]);

        Mesh bg = Host.Find<MeshFilter>("FrameBackground").mesh;
        // The background is one quad split into two triangles that share vertices 0 and 2.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, bg.triangles);
        Assert.Equal(new Vector3(150, 100, 0), bg.vertices[2]);

        UIFrameMeshRenderer border = Host.Find<UIFrameMeshRenderer>("FrameBorder");
        Mesh mesh = Host.Find<MeshFilter>("FrameBorder").mesh;
        Assert.Equal(10, mesh.vertices.Length);
        Assert.Equal(new Vector3(-137, -87, 0), mesh.vertices[1]);
        // Setting alpha must recolour the existing mesh at once, with no engine step in between.
        border.alpha = 0.25f;
        Assert.All(mesh.colors, c => Assert.Equal(0.25f, c.a));
    }

    [Fact]
    public void CloudDriftsAcrossAndRestartsFromTheFarEdge()
    {
        Host.Lobby();
        Transform cloud = GameObject.Find("Cloud").transform;
        float last = cloud.localPosition.x;
        bool restarted = false;
        // The loop is bounded so a cloud that never restarts fails the test instead of hanging it.
        for (int i = 0; i < 60 * 30 && !restarted; i++)
        {
            EngineLoop.Step();
            float x = cloud.localPosition.x;
            // While drifting x only falls, so the first rise marks the jump back to the far edge.
            restarted = x > last;
            if (!restarted)
                Assert.True(x >= -640f);
            last = x;
        }
        Assert.True(restarted);
        // The restart places the cloud at x = 640, checked to zero decimal places.
        Assert.Equal(640f, last, 0);
        EngineLoop.Run(1f);
        Assert.True(cloud.localPosition.x < 640f);
        // Restarting must reuse the one tween rather than stacking a new one each cycle.
        Assert.Single(cloud.gameObject.GetComponents<TweenPosition>());
    }

    [Fact]
    public void ParalaxLayerFollowsItsScrollView()
    {
        Host.Lobby();
        Host.Do("drag LobbyScrollView -120 0");
        EngineLoop.Step();
        // A drag of -120 moves the layer -60, half the scroll distance.
        Assert.Equal(-60f, GameObject.Find("ParalaxBackground").transform.localPosition.x);
    }

    [Fact]
    public void ArtifactsProgressShowsUpToThreePoints()
    {
        Host.Lobby();
        UIArtifactsProgress progress = Host.Find<UIArtifactsProgress>("ArtifactsProgress");
        Transform parent = GameObject.Find("UI Root").transform;
        // Each pair is an artifact count and the points expected visible; 5 caps at 3.
        foreach (var (count, shown) in new[] { (0, 0), (2, 2), (5, 3) })
        {
            // Init runs again on the same instance, so each call must also hide points left
            // visible by the previous one.
            progress.Init(parent, count);
            var points = new[] { progress.spritePoint1, progress.spritePoint2, progress.spritePoint3 };
            Assert.Equal(shown, points.Count(p => p.gameObject.activeSelf));
        }
    }

    [Fact]
    public void SpinModeAndAnticipationRoundTripThroughJSON()
    {
        var mode = new OFSpinMode() { name = "freeSpin", spinSpeed = 20, spinAccelerationRatio = 0.25f, canStop = false };
        mode.spinStopDelay = new[] { 0, 100, 200, 300, 400 };
        mode.win.loop_single_win_lines = false;
        string text = new JSON() { fields = { { "modes", OFSpinMode.ToJSON(new[] { mode, new OFSpinMode() { name = "normalSpin" } }) } } }.serialized;
        OFSpinMode[] back = OFSpinMode.ParseSpinModesJSON(new JSON(text).ToArray<JSON>("modes"));
        Assert.Equal(new[] { "freeSpin", "normalSpin" }, back.Select(m => m.name));
        // Comparing serialized text checks every written field at once, not just the name.
        Assert.Equal(mode.ToJSON().serialized, back[0].ToJSON().serialized);
        Assert.False(back[0].win.loop_single_win_lines);

        var ap = new OFAnticipationParameters() { symbolsCount = 3, anticipationReels = new[] { 2, 3 }, activateSymbols = false };
        var copy = new OFAnticipationParameters(new JSON(ap.GetAnticipationParametersJSON().serialized));
        Assert.Equal(ap.GetAnticipationParametersJSON().serialized, copy.GetAnticipationParametersJSON().serialized);
    }

    [Fact]
    public void ReelWindowWrapsPastTheStripEnd()
    {
        var reels = new OFReels(new[] { new JSON("{\"id\":0,\"size\":3,\"slot\":[0,1,2,3,4,5,6,7,8,9]}") });
        // A fixed seed makes the 200 spins repeat identically on every run.
        Random.InitState(7);
        bool wrapped = false;
        for (int i = 0; i < 200; i++)
        {
            int[] w = reels.GetSpinResult()[0];
            Assert.Equal(new[] { w[0], (w[0] + 1) % 10, (w[0] + 2) % 10 }, w);
            // A window starting at 8 or 9 runs past the tenth symbol and wraps to index 0.
            wrapped |= w[0] >= 8;
        }
        Assert.True(wrapped);
    }

    [Fact]
    public void PayTableRationIsByMatchDepth()
    {
        var table = new OFPayTable(new[] { new JSON("{\"id\":5,\"ration\":[0,0,5,20,100],\"position\":\"left\"}") });
        // The ration array is indexed by match depth: depth 2 pays 5, depth 4 pays 100.
        Assert.Equal(5f, table.GetRation(5, 2));
        Assert.Equal(100f, table.GetRation(5, 4));
        // A symbol id with no table entry pays 0.
        Assert.Equal(0f, table.GetRation(6, 4));
    }
}
