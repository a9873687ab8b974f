/*
 * Fills the museum items from games/list, and on a click loads that game's exhibit and moves the
 * selection across all items. The screen subscribes to the static item click event in OnAwake and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The museum: enables the items of the opened games and shows the exhibit of the one clicked.
/// </summary>
public class ScreenMuseum : ScreenBase
{
	public static ScreenMuseum current;

	public Sprite unlockedSprite;
	public MuseumExposition exposition;

	public override void OnAwake()
	{
		current = this;
		MuseumGameItem.onMuseumItemClick += OnItemClick;
	}

	void OnDestroy()
	{
		// Without removal the static event would keep calling this destroyed screen.
		MuseumGameItem.onMuseumItemClick -= OnItemClick;
	}

	void Start()
	{
		GameServer.current.Request("games/list", "POST", null, (RequestData result) => {
			JSON[] games = result.Result.ToArray<JSON>("games_list");
			// Inactive items are included; an item whose id has no game in the list gets null.
			foreach (MuseumGameItem item in GetComponentsInChildren<MuseumGameItem>(true))
			{
				JSON game = System.Array.Find(games, g => g.ToInt("id") == item.id);
				item.Init(game != null ? new GameInfo(game) : null);
			}
		});
	}

	void OnItemClick(int id)
	{
		exposition.LoadGame(id);
		foreach (MuseumGameItem item in GetComponentsInChildren<MuseumGameItem>(true))
			item.SetSelection(id);
	}

	public override void OnBackPress()
	{
		Game.current.LoadScene("lobby");
	}
}
