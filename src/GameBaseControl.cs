/*
 * Base class for HUD controls. It enables and disables every UIButtonColor under it in response to
 * lock and unlock events. With LockOnFreeSpins set, the buttons stay locked from free-spins start
 * until the free-spins win is shown, and ordinary unlock events are ignored in between. Subclasses
 * add their own subscriptions by overriding RegisterListeners and UnregisterListeners, which Awake
 * and OnDestroy call.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBaseControl : MonoBehaviour {
	public bool LockOnFreeSpins;
	private bool freeSpinsIsLocked = false;
	
	private List<UIButtonColor> childControls = new List<UIButtonColor> ();


	private void Awake () {
		// Collected once, inactive children included, so buttons added later are never locked or
		// unlocked.
		gameObject.GetComponentsInChildren <UIButtonColor>(true, childControls);

		EventAggregator.AddListener (ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.AddListener (ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.AddListener (ESlotEvent.SlotEventStartFreeSpins, LockFreeSpins);
		EventAggregator.AddListener (ESlotEvent.SlotEventShowFreeSpinsWin, UnlockFreeSpins);

		RegisterListeners ();
	}

	public virtual void RegisterListeners () {}

	private void OnDestroy () {
		EventAggregator.RemoveListener (ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventStartFreeSpins, LockFreeSpins);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventShowFreeSpinsWin, UnlockFreeSpins);

		UnregisterListeners ();
	}

	public virtual void UnregisterListeners () {}

	public virtual void OnLockButtons (EventMessage mes) {
		foreach (var control in childControls) {
			control.isEnabled = false;
		}
	}

	public virtual void OnUnlockButtons (EventMessage mes) {
		// Ignored while a free-spins lock holds. UnlockFreeSpins clears the lock before calling
		// this, so that call goes through.
		if (LockOnFreeSpins && freeSpinsIsLocked) {
			return;
		}

		foreach (var control in childControls) {
			control.isEnabled = true;
		}
	}
	
	private void LockFreeSpins (EventMessage mes) {
		if (LockOnFreeSpins) {
			freeSpinsIsLocked = true;
			OnLockButtons (null);
		}
	}
	
	private void UnlockFreeSpins (EventMessage mes) {
		if (LockOnFreeSpins && freeSpinsIsLocked) {
			freeSpinsIsLocked = false;
			OnUnlockButtons (null);
		}
	}
}
