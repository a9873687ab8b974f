/*
 * Line-count HUD control. Its plus and minus buttons announce the click and skip any win animation
 * before changing the count. The label is updated only from SlotGame's lines-change event.
 */
using UnityEngine;

public class LinesControl : GameBaseControl {
	[SerializeField]
	public UILabel linesCountText;

	#region User Interface Methods

	/// <summary>
	/// The events fire before the count changes, so listeners react while the old line count is
	/// still set.
	/// </summary>
	public void OnClickPlus () {
		EventAggregator.CallEvent (ESlotEvent.SlotEventLinesClick, null);
		EventAggregator.CallEvent (ESlotEvent.SlotEventSkipWinAnimation, null);
		
		SlotGame.current.IncrementLines ();
	}

	public void OnClickMinus () {
		EventAggregator.CallEvent (ESlotEvent.SlotEventLinesClick, null);
		EventAggregator.CallEvent (ESlotEvent.SlotEventSkipWinAnimation, null);
		
		SlotGame.current.DecrementLines ();
	}

	#endregion

	private void OnLinesCountChange (int count) {
		linesCountText.text = count.ToString ();
	}
	
	public override void RegisterListeners () {
		SlotGame.OnLinesChange += OnLinesCountChange;
	}

	public override void UnregisterListeners () {
		SlotGame.OnLinesChange -= OnLinesCountChange;
	}
}
