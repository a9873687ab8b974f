using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby: fills the carousel and the tiles from the game list, and hands the bonus info to the
/// bonus controllers.
/// </summary>
public class LobbyScreen : ScreenBase
{
	public static LobbyScreen current;

	public Shader shaderGrayscale;
	public Shader shaderNormal;
	public Sprite progressBgSprite;
	public Sprite progressSprite;
	public UIArtifactsProgress artifactsProgress;

	public override void OnAwake()
	{
		current = this;
	}

	void Start()
	{
		// Back from a game, the tiles scroll to where they were.
		GetComponentInChildren<UIScrollView>().transform.localPosition = Game.current.currentGameLobbyScrollPosition;

		GameServer.current.Request("games/list", "POST", null, OnGameList);
		GameServer.current.Request("bonus/info", "POST", null, (RequestData result) => {
			EventAggregator.CallEvent(ESlotEvent.SlotEventOnGetBonusInfo, new MessageBonusInfo(result.Result));
		});
	}

	void OnGameList(RequestData result)
	{
		List<GameInfo> games = new List<GameInfo>();
		foreach (JSON json in result.Result.ToArray<JSON>("games_list"))
			games.Add(new GameInfo(json));

		LobbyGameSelector.instance.InitItems(games, 0);

		// The game after the last opened one shows how many of its four artifacts are found.
		int next = Player.current.lastOpenedGame + 1;
		int count = Player.current.artefacts_level % 4;
		foreach (LobbyGameItem item in GetComponentsInChildren<LobbyGameItem>(true))
		{
			item.Init(games.Find(g => g.id == item.game_id));
			if (item.game_id == next)
			{
				item.InitArtifactsProgress(count);
				artifactsProgress.Init(item.transform, count);
			}
		}
	}
}
