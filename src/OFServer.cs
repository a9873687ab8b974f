/*
 * Answers client requests locally. ProcessRequest switches on the request's short URL and fills a
 * JSON payload from the player, game, bonus, boost, payment and promotion objects. It then saves
 * player state and hands the payload back through the request before notifying it. The player must
 * be created by users/new or users/login before any other route, since it is dereferenced after
 * the switch on every path. The game exists only after games/start_game.
 */
using UnityEngine;


using OFPayments;

public class OFServer : MonoBehaviour
{
    /// <summary>
    /// Set by users/new or users/login, then reused by every later request until replaced.
    /// </summary>
    private OFPlayer player;

    /// <summary>
    /// Null until games/start_game; games/spin and games/bonus_choice call into it without a null
    /// check.
    /// </summary>
    private OFGame game;

    public static OFServer Create()
    {
        OFServer server = new GameObject("OfflineServer", new System.Type[] { typeof(OFServer) }).GetComponent<OFServer>();
        // Keeps the server object alive across scene loads, so player and game persist between
        // scenes.
        DontDestroyOnLoad(server.gameObject);

        return server;
    }

    public void ProcessRequest(RequestData req)
    {
        req.Init();

        var data = new JSON();
        switch (req.short_url)
        {
            case "users/new":
                // users/new always reloads the player, while users/login reuses one already
                // restored.
                player = OFPlayer.Restore();
                data.fields.Add("player", player.ToJson());
                data.fields.Add("user", OFUser.GetUserJSON());
                data.fields.Add("game_settings", OFGameSettings.GetGameSettingJSON());
                break;

            case "users/login":
                if (player == null)
                    player = OFPlayer.Restore();
                data.fields.Add("player", player.ToJson());
                data.fields.Add("user", OFUser.GetUserJSON());
                data.fields.Add("game_settings", OFGameSettings.GetGameSettingJSON());
                // Login also resets the coin state kept in OFGameState.
                OFGameState.ResetCoins();
                break;

            case "games/state":
                if (game != null)
                    data.fields.Add("state", game.GetGameStateJSON());
                break;

            case "games/config":
                if (game != null)
                    data.fields.Add("config", game.GetGameConfigJSON());
                break;

            case "payments/list":
                // Replaces the whole payload instead of adding a field to it.
                data = OFPayments.OFPayments.GetPaymentsJSON();
                break;

            case "games/list":
                data.fields.Add("games_list", OFGame.GetGameListJSON());
                break;

            case "other_games/list":
                break;

            case "bonus/info":
                data.fields.Add("bonus", OFBonusController.current.GetBonusInfoJSON());
                data.fields.Add("daily_bonus", OFBonusController.current.GetDailyBonusInfoJSON());
                break;

            case "bonus/collect":
                data.fields.Add("bonus", OFBonusController.current.CollectBonus());
                data.fields.Add("daily_bonus", OFBonusController.current.GetDailyBonusInfoJSON());
                data.fields.Add("player", player.ToJson());

                break;

            case "bonus/daily_collect":
                data.fields.Add("bonus", OFBonusController.current.GetBonusInfoJSON());
                data.fields.Add("daily_bonus", OFBonusController.current.CollectDailyBonus());
                data.fields.Add("player", player.ToJson());
                break;

            case "games/start_game":
                // Starting a game replaces any previous game and binds the new one to the current
                // player.
                game = new OFGame(player);
                data.fields.Add("config", game.GetGameConfigJSON());
                data.fields.Add("state", game.GetGameStateJSON());
                break;

            case "games/spin":
                // Spin writes its own fields into data by reference before player and state are
                // appended.
                game.Spin(ref data, req);
                data.fields.Add("player", player.ToJson());
                data.fields.Add("state", game.GetGameStateJSON());
                break;

            case "games/bonus_choice":
                game.FinishBonusGame(ref data, req);
                data.fields.Add("player", player.ToJson());
                break;

            case "boost/list":
                data.fields.Add("boosts_list", OFBoosts.current.GetBoosts());
                break;

            case "boost/buy":
                OFBoosts.current.BuyBoost(req.GetParameter<int>("boost"));
                data.fields.Add("player", player.ToJson());
                break;

            case "bonus/rewardvideo_bonus_collect":
                player.money1 += 250f;
                data.fields.Add("player", player.ToJson());
                data.fields.Add("game_settings", OFGameSettings.GetGameSettingJSON());
                break;

            case "bonus/levelup_collect":
                player.money1 += player.GetBonusForLevelUp();
                data.fields.Add("player", player.ToJson());
                break;
            case "promotion/check_no_money_spin":
                OFPromotion.CheckPromotion(ref data);
                break;
            case "payments/google_process":
                // Strips backslashes from the request's current result and makes the cleaned JSON
                // both the result and the payload. The purchase is then processed with the player
                // passed by reference, so it may be replaced.
                req.Result = data = new JSON(req.Result.serialized.Replace("\\", string.Empty));
                OFPayments.OFPayments.GoogleProcess(req.GetParameter<string>("purchase"), ref player);
                data.fields.Add("player", player.ToJson());
                break;

            default:
                break;
        }

        // Runs for every route, including default and the routes that never touch the player, so
        // player must already be set.
        player.SavePlayerState();
        if (game != null)
            game.PostProcess();

        // The wrapping response is used only in the debug log; the request receives the bare
        // payload.
        JSON response = new JSON();
        response.fields.Add("data", data);
        req.Result = data;

        if (Game.debug)
            Debug.LogWarning(req.full_url + "  SUCCESS = " + response.serialized);


        // Called last so listeners see the final Result.
        req.Notify();
    }
}
