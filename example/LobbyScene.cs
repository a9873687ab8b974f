/*
 * Builds the lobby under a fresh UI Root: the scroll view with its parallax layer, clouds, frame
 * and curve widgets, the tile carousel, the scroll-view game items, the bonus and daily-wheel
 * controls, the other-games panel, the transition, a museum button and the top bar. The root is
 * active, so anything made with Build.Make wakes as soon as its component is added. Objects whose
 * fields must be set first are made with Build.Inactive and activated after assignment.
 */
using UnityEngine;

/// <summary>
/// The lobby scene's objects, with their inspector fields set.
/// </summary>
public static class LobbyScene
{
    /// <summary>
    /// global::Build is required because the bare name Build here means this method.
    /// </summary>
    public static void Build()
    {
        Transform root = global::Build.Make("UI Root", null, typeof(UIRoot)).transform;

        UIScrollView scroll = global::Build.Make<UIScrollView>("LobbyScrollView", root);
        UIParalaxLayer paralax = global::Build.Make<UIParalaxLayer>("ParalaxBackground", root);
        paralax.parenLayer = scroll;

        GameObject clouds = global::Build.Inactive("Clouds", root);
        UIWidget sky = clouds.AddComponent<UIWidget>();
        // The cloud area's size is set before LobbyCloudController is added and before the object
        // wakes.
        sky.width = 1280;
        sky.height = 200;
        LobbyCloudController cloud = clouds.AddComponent<LobbyCloudController>();
        cloud.target = global::Build.Sprite2D("Cloud", clouds.transform).transform;
        clouds.SetActive(true);

        UIFrameRenderer frame = global::Build.Make<UIFrameRenderer>("Frame", root);
        frame.width = 300;
        frame.height = 200;
        // Background and border are initialised with the same 300 by 200 size as the frame
        // renderer above; changing one size alone would let them differ.
        global::Build.Make<UIFrameBackground>("FrameBackground", root).Init(new Vector2(300, 200), global::Build.Sprite("frame_bg"));
        global::Build.Make<UIFrameMeshRenderer>("FrameBorder", root).Init(new Vector2(300, 200), global::Build.Sprite("frame_border"));

        BezierLine line = global::Build.Make<BezierLine>("BezierLine", root);
        line.AddPoint(new Vector3(200, 100, 0));
        line.AddPoint(new Vector3(400, 0, 0));
        UIBezierLine curve = global::Build.Make<UIBezierLine>("BezierCurve", root);
        curve.line = line;
        // FillLine gets the length of segments_per_line as it stands after both AddPoint calls.
        curve.FillLine(line.segments_per_line.Length);

        GameObject points = global::Build.Inactive("ArtifactsProgress", root);
        UIArtifactsProgress artifacts = points.AddComponent<UIArtifactsProgress>();
        artifacts.spritePoint1 = global::Build.Sprite2D("Point1", points.transform);
        artifacts.spritePoint2 = global::Build.Sprite2D("Point2", points.transform);
        artifacts.spritePoint3 = global::Build.Sprite2D("Point3", points.transform);
        points.SetActive(true);

        // LobbyScreen goes on the already active root, so it has woken before the fields below are
        // filled. artifactsProgress points at the widget activated just above.
        LobbyScreen screen = root.gameObject.AddComponent<LobbyScreen>();
        screen.shaderGrayscale = Shader.Find("Unlit/Grayscale");
        screen.shaderNormal = Shader.Find("Unlit/Transparent Colored");
        screen.progressBgSprite = global::Build.Sprite("progress_bg");
        screen.progressSprite = global::Build.Sprite("progress");
        screen.artifactsProgress = artifacts;

        GameObject prefabs = global::Build.Inactive("Prefabs", root);
        // BonusParticles is active itself but stays asleep under the inactive Prefabs holder; it
        // becomes the bonus controller's particles below.
        GameObject particles = global::Build.Make("BonusParticles", prefabs.transform, typeof(ParticleSystem));

        LobbyGameSelector selector = global::Build.Make<LobbyGameSelector>("Carousel", root);
        // Ids 1 to 4 become Tile1 to Tile4 with game_id equal to the id, and id 5 becomes
        // TileOther with isOtherGames set and game_id 0. Only tile 1 is built in. Only ids 2 to 4
        // get a Lock sprite, so tile 1 and TileOther leave lockSprite unset. Tiles enter itemsList
        // in id order.
        for (int id = 1; id <= 5; id++)
        {
            LobbyGameItem_old tile = global::Build.Make(id < 5 ? "Tile" + id : "TileOther", selector.transform, typeof(UI2DSprite), typeof(LobbyGameItem_old)).GetComponent<LobbyGameItem_old>();
            tile.isOtherGames = id == 5;
            tile.game_id = tile.isOtherGames ? 0 : id;
            tile.isBuildin = id == 1;
            if (id > 1 && id < 5)
                tile.lockSprite = global::Build.Sprite2D("Lock", tile.transform);
            selector.itemsList.Add(tile);
        }

        for (int id = 1; id <= 4; id++)
        {
            LobbyGameItem item = global::Build.Make<LobbyGameItem>("Game" + id, scroll.transform);
            // Items stand 300 apart on one row at y -300, so Game1 is at x 0 and Game4 at x 900.
            item.transform.localPosition = new Vector3(300 * (id - 1), -300, 0);
            item.game_id = id;
            item.isBuildin = id == 1;
            item.gameSprite = global::Build.Sprite2D("Sprite", item.transform);
            item.loadSprite = global::Build.Sprite2D("LoadBadge", item.transform);
            item.lockTransform = global::Build.Sprite2D("Lock", item.transform).transform;
            item.locker1 = global::Build.Sprite2D("Locker1", item.lockTransform).transform;
            item.locker2 = global::Build.Sprite2D("Locker2", item.lockTransform).transform;
            item.locker3 = global::Build.Sprite2D("Locker3", item.lockTransform).transform;
        }

        BonusController bonus = global::Build.Make("Bonus", root, typeof(UIButton), typeof(BonusController)).GetComponent<BonusController>();
        bonus.bonusText = global::Build.Label("BonusText", bonus.transform);
        bonus.bonusText.gameObject.AddComponent<UILocalize>();
        bonus.gold_transform = global::Build.Sprite2D("Gold", bonus.transform).transform;
        bonus.particles = particles;
        bonus.anim = global::Build.Animation("CollectAnim", bonus.transform);

        GameObject daily = global::Build.Inactive("DailyBonus", root);
        daily.transform.localPosition = new Vector3(500, -250, 0);
        // The wheel is drawn at 0.55 scale. The lock shadow below starts at zero scale, so it
        // shows nothing until it is scaled up.
        daily.transform.localScale = Vector3.one * 0.55f;
        daily.AddComponent<UIPanel>();
        DailyBonusController wheel = daily.AddComponent<DailyBonusController>();
        wheel.bonusText = global::Build.Label("WheelText", daily.transform);
        wheel.wheel = global::Build.Make<BonusWheel>("Wheel", daily.transform);
        wheel.wheel.emitter = wheel.wheel.gameObject.AddComponent<MeshParticleEmitter>();
        wheel.wheel.hightLightSprite = global::Build.Sprite("wheel_highlight");
        wheel.lockShadow = global::Build.Sprite2D("LockShadow", daily.transform);
        wheel.lockShadow.transform.localScale = Vector3.zero;
        // buttonSpin holds the button's GameObject, not the UIButton that Build.Button returns.
        wheel.buttonSpin = global::Build.Button("SpinButton", daily.transform, wheel, "OnClickSpin").gameObject;
        wheel.spin_anim = global::Build.Animation("SpinAnim", daily.transform);
        daily.SetActive(true);

        OtherGamesController other = global::Build.Make<OtherGamesController>("OtherGames", root);
        // The panel is never activated here, so it and its title and Close button start asleep.
        // Close is wired to Hide on the controller.
        other.panel = global::Build.Inactive("OtherGamesPanel", other.transform);
        global::Build.Label("Title", other.panel.transform, "OTHER GAMES");
        global::Build.Button("Close", other.panel.transform, other, "Hide");

        Transition transition = global::Build.Make<Transition>("Transition", root);
        transition.lockCollider = global::Build.Inactive("LockCollider", transition.transform);
        transition.lockCollider.AddComponent<UIWidget>();

        // Game.current is read once, while the scene is built. A click then finds LoadScene with
        // one parameter on that object's scripts and passes museum converted to the parameter's
        // type.
        global::Build.Button("MuseumButton", root, Game.current, "LoadScene", "museum");
        Hud.Build(root);
    }
}
