using UnityEngine;

/// <summary>
/// Asks whether to download a game; OK starts the download on the lobby tile that asked.
/// </summary>
public class LoadGameDialog : DialogBase
{
	public void OnOkClick()
	{
		// The tile is a LobbyGameItem or a carousel LobbyGameItem_old; both have Load.
		((Component)data["lobbyItem"]).SendMessage("Load");
		CloseDialog();
	}
}
