/*
 * Shows the spin's total win on a label. A win event's message is read as a spin result, and its
 * total_win is counted up on the label over one second from the previous win. When the tween ends,
 * the value is written in its final form.
 */
using UnityEngine;

public class WinControl : GameBaseControl
{
    public UILabel winText;
    public float lastWin = 0f;

	// Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void RegisterListeners()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventWin, OnWin);
    }

    public override void UnregisterListeners()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, OnWin);
    }

    void OnWin(EventMessage mes)
    {
        MessageSpinResult res = (MessageSpinResult)mes;
        OnWinEvent(res.total_win);
    }

    public void OnWinEvent(float winCount)
    {
        // A zero win tweens from 0 rather than from the last win. Whole numbers show during the
        // tween and the final text keeps up to two decimals, so 12.25 shows as 12 and then as
        // 12.25.
        TweenValue tween = TweenValue.BeginLabel(winText, 1f , (winCount != 0f)?lastWin:0f , winCount, "{0:0}");
        lastWin = winCount;
        tween.onFinishAction = OnFinishAnimateWin;
    }

    void OnFinishAnimateWin()
    {
        winText.text = string.Format("{0:0.##}", lastWin);
    }
}
