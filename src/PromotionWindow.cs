using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Promotional offer dialog; every way of closing it fades it out first and then destroys it.
/// </summary>
public class PromotionWindow : DialogBase 
{
	public PromotionWindowData winData;

	public static GameObject Show(PromotionWindowData _winData) {
		return new GameObject();
	}

	public void OnBgLoaded() {
	}

	void Start() {
		BuildWindow();
	}

	void BuildWindow() {
	}

	void AddTimer(GameObject parent, Vector3 pos) {
	}

	IEnumerator TimerTik() {
		while(gameObject) {
			yield return new WaitForSeconds(0.5f);
		}
	}

	void OnTimerExpire(EventMessage mes) {
		CloseWindow();
	}

	void AddButton(GameObject parent, Vector3 pos,Vector2 size, Action onPress) {
	}

	public void OnUrlClick() {
		CloseWindow();
		Application.OpenURL(winData.action_url);
	}

	public void OnCloseClick() {
		CloseWindow();
	}

	public void OnSaleClick() {
		CloseWindow();
		EventAggregator.CallEvent(ESlotEvent.SlotEventHUDBuyButtonClick);
	}

	public void OnDiscountClick() {
		CloseWindow();
		PriceManager.Buy(winData.packet_name);
	}

	public void OnRedirectClick() {
		CloseWindow();
		Application.OpenURL(winData.action_url);
	}

	void CloseWindow() {
		// The window is destroyed only after the 0.3 s fade to zero alpha has finished.
		TweenAlpha ta = TweenAlpha.Begin(gameObject,0.3f,0);
		ta.onFinishAction = OnTweenAlphaFinished;
	}

	void OnTweenAlphaFinished() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Runs however the window goes away, so the sale-timer listener is always removed and the
	/// request queue is told to resume.
	/// </summary>
	void OnDestroy() {
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerFinished, OnTimerExpire);
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume);
	}

	public void OnBackPress() {
		CloseDialog();
	}
	
}
