/*
 * Steps the bet up or down through SlotGame and shows each new bet value it receives from the
 * OnBetChange event.
 */
using UnityEngine;

public class BetControl : GameBaseControl {
	
	public UILabel betCountText;
	
	public void OnClickPlus() {
		
		// Both events fire before the bet changes, so any win animation is skipped first.
		EventAggregator.CallEvent(ESlotEvent.SlotEventBetClick, null);
		EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
	 	SlotGame.current.IncrementBet();
	}
	
	public void OnClickMinus() {
		EventAggregator.CallEvent(ESlotEvent.SlotEventBetClick, null);
		EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);
	 	SlotGame.current.DecrementBet();
	}
	
	void OnBetCountChange(float count){
		// Shows at most two decimals and drops trailing zeros, so 2.50 shows as 2.5 and 3.0 as 3.
		betCountText.text = string.Format("{0:0.##}", count);
	}
	
	public override void RegisterListeners(){
		SlotGame.OnBetChange += OnBetCountChange;
	}
	public override void UnregisterListeners(){
		SlotGame.OnBetChange -= OnBetCountChange;
	}
}
