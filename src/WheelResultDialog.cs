using UnityEngine;

/// <summary>
/// Made when the wheel starts and shown, with the prize, when it stops; collecting credits the prize
/// and starts the wheel's cooldown.
/// </summary>
public class WheelResultDialog : DialogBase
{
	public GameObject scaleObject;
	UILabel prizeLabel;

	void Awake()
	{
		prizeLabel = NGUITools.AddChild<UILabel>(gameObject);
		scaleObject = prizeLabel.gameObject;
	}

	public void InitContent(WheelPrize prize)
	{
		prizeLabel.text = prize.count + " " + prize.prizeType;
	}

	public void CastomShowDialog()
	{
		TweenScale.Begin(scaleObject, 0.3f, Vector3.one);
	}

	public void OnCollectClick()
	{
		GameServer.current.Request("bonus/daily_collect", "POST", null, (RequestData result) => {
			Player.UpdatePlayer(result.Result.ToJSON("player"));
			TimerDailyBonus.StartTimer(result.Result.ToJSON("daily_bonus").ToInt("time_left"));
			EventAggregator.CallEvent(ESlotEvent.SlotEventDailyBonusCollect);
			CloseDialog();
		});
	}
}
