using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The panel of the studio's other games, asked from the server when it opens.
/// </summary>
public class OtherGamesController : MonoBehaviour
{
	public static OtherGamesController current;

	public GameObject panel;

	void Awake()
	{
		current = this;
	}

	public void Show(int id)
	{
		panel.SetActive(true);
		GameServer.current.Request("other_games/list", "POST", new Dictionary<string, object>() {{"id", id}}, null);
	}

	public void Hide()
	{
		panel.SetActive(false);
	}
}
