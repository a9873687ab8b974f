using System.Collections.Generic;

/// <summary>
/// The bonus game: the player's one choice goes to games/bonus_choice, whose answer pays the win.
/// </summary>
public class BonusGameDialog : DialogBase
{
	public void OnChoice(int choice)
	{
		if (data.ContainsKey("choice"))
			return;
		data["choice"] = choice;
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("choice", choice);
		GameServer.current.Request("games/bonus_choice", "POST", param, OnBonusChoice);
	}

	void OnBonusChoice(RequestData req)
	{
		Player.UpdatePlayer(req.Result.ToJSON("player"));
		data["win"] = req.Result.ToJSON("bonus").ToFloat("win");
		EventAggregator.CallEvent(ESlotEvent.SlotEventFinishBonusGame);
		CloseDialog();
	}
}
