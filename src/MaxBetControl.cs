/*
 * Max-bet HUD control. Its label shows SlotGame.current.maxBet whenever the bet or line count
 * changes. Clicks are ignored while the spin button is locked.
 */
using UnityEngine;

public class MaxBetControl : GameBaseControl {
	[SerializeField]
	public UILabel maxBetCountText;

	private void Start () {}

	#region User Interface Methods

	public void OnMaxBetClick () {
		if (UISpinButton.current.locked) {
			return;
		}

		EventAggregator.CallEvent (ESlotEvent.SlotEventBetClick, null);
		EventAggregator.CallEvent (ESlotEvent.SlotEventSkipWinAnimation, null);

		SlotGame.current.SetMaxBet ();
	}
	#endregion

	private void OnBetCountChange (float count) {
		SetMaxBet ();
	}

	private void OnLinesCountChange (int count) {
		SetMaxBet ();
	}

	private void SetMaxBet () {
		// Up to two decimals with trailing zeros dropped: 12.50 shows "12.5" and 3 shows "3".
		maxBetCountText.text = string.Format ("{0:0.##}", SlotGame.current.maxBet);
	}
		
	public override void RegisterListeners () {
		SlotGame.OnBetChange += OnBetCountChange;
		SlotGame.OnLinesChange += OnLinesCountChange;
	}
		
	public override void UnregisterListeners () {
		SlotGame.OnBetChange -= OnBetCountChange;
		SlotGame.OnLinesChange -= OnLinesCountChange;
	}
}
