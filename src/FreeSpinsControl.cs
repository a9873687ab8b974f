/*
 * Shows a free-spins counter panel. It slides in when free spins start and out once they end with
 * none left. spin_counter counts spins made while a free spin is in progress. While it is zero the
 * label shows the full free_spins; afterwards it subtracts new_free_spins so newly won spins can
 * be counted up. The finish event fires one second after the last win is shown, and then all
 * counters are reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeSpinsControl : MonoBehaviour {

	[SerializeField]
	public Transform FreeSpinsPanel;
	[SerializeField]
	public UILabel freeSpinsCount;
	private bool freeSpinsIsEnabled;
	private int spin_counter;
	/// <summary>
	/// Assigned in the reset but never read.
	/// </summary>
	private int spinRem = -1;

	void Awake () {
		SlotGame.OnFreeSpinsChanged+= OnFreeSpins;
		EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins,StartFreeSpins);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin,OnSpin);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin,FinishFreeSpins);

		FreeSpinsPanel.gameObject.SetActive(false);
	}

	void OnDestroy () {
		SlotGame.OnFreeSpinsChanged-= OnFreeSpins;
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins,StartFreeSpins);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin,OnSpin);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin,FinishFreeSpins);
	}

	public void OnFreeSpins () {
		#region FreeSpins count

		if (freeSpinsIsEnabled) {
			// Example: free_spins 12, new_free_spins 5 and spin_counter 3 show 7. If spin_counter
			// were 0 it would show 12.
			int spinsCount = spin_counter != 0 ? SlotGame.current.free_spins - SlotGame.current.new_free_spins : SlotGame.current.free_spins;
			freeSpinsCount.text = spinsCount.ToString();
		}

		#endregion
	}

	private void StartFreeSpins (EventMessage mes) 
	{
		if (Game.debug) {
			Debug.LogWarning ("####### OnFreeSpinsStart");
		}
		
		ShowPanel ();
		OnNewFreespins (null);
		
		// Set after the count-up starts, so OnFreeSpins calls made before this line leave the
		// label alone.
		freeSpinsIsEnabled = true;
	}

	private void OnNewFreespins(EventMessage mes) 
	{
		if (SlotGame.current.new_free_spins > 0)
		{
			int freeSpins = spin_counter != 0 ? SlotGame.current.free_spins - SlotGame.current.new_free_spins : SlotGame.current.free_spins;

				
			// Starts a 1s count-up only when none is running. Otherwise it cancels the running one
			// and writes the final total at once.
			if (freeSpinsCount.GetComponent<TweenValue>() == null)
			{
				TweenValue.BeginLabel (freeSpinsCount, 1f, freeSpins, SlotGame.current.free_spins, "{0:0}").onFinishAction = OnFinishTweenLabel;
			}
			else
			{
				Destroy (freeSpinsCount.GetComponent<TweenValue> ());

				freeSpinsCount.text = SlotGame.current.free_spins.ToString();
			}
		}
	}

	private void OnFinishTweenLabel(){
		freeSpinsCount.text = SlotGame.current.free_spins.ToString();
		
		Destroy (freeSpinsCount.GetComponent<TweenValue> ());
	}
	
	private void OnSpin(EventMessage mes) 
	{
		// Only spins made while a free spin is in progress are counted.
		if (SlotGame.current.current_free_spin > 0)
		{
			spin_counter++;
		}
	}	
	private void FinishFreeSpins(EventMessage mes) 
	{
		// Finishes only once, while enabled and with zero free spins left. Clearing the flag first
		// stops repeated wins events from starting more coroutines.
		if (freeSpinsIsEnabled && SlotGame.current.free_spins == 0)
		{
			freeSpinsIsEnabled = false;
			
			StartCoroutine(WaitAndFinishFreeSpins());
		}
	}

	private IEnumerator WaitAndFinishFreeSpins()
	{
		yield return new WaitForSeconds(1f);
		
		EventAggregator.CallEvent(ESlotEvent.SlotEventFinishFreeSpins, null);				
		OnFreeSpinsFinish();
	}

	public void OnFreeSpinsFinish()
	{
		if (Game.debug) 
		{
			Debug.LogWarning ("####### OnFreeSpinsFinish");
		}
		spin_counter = 0;

		freeSpinsIsEnabled = false;

		HidePanel ();

		spinRem = -1;
		freeSpinsCount.text = "0";
	}

	private void ShowPanel () {
		FreeSpinsPanel.gameObject.SetActive(true);
		// Slides up to y -264 with no finish callback. This clears any OnHide left by an earlier
		// hide, which would otherwise deactivate the panel.
		TweenPosition tp = TweenPosition.Begin (FreeSpinsPanel.gameObject, 0.5f, new Vector3 (370, -264, 0));
		tp.method = UITweener.Method.EaseOut;
		tp.onFinishAction = null;
	}

	private void HidePanel () {
		TweenPosition tp = TweenPosition.Begin (FreeSpinsPanel.gameObject, 0.5f, new Vector3 (370, -500, 0));
		tp.method = UITweener.Method.EaseIn;
		// The panel is deactivated only after the 0.5s slide to y -500 has finished.
		tp.onFinishAction = OnHide;
	}

	private void OnHide () {
		FreeSpinsPanel.gameObject.SetActive (false);
	}
}
