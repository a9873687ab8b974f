/*
 * A dialog that shows one promotion. Show assigns winData right after the dialog is created, and
 * Start builds the window later, so winData must be set before that frame. The background texture
 * is filled in through winData's OnBgLoaded callback. Buttons close the window with a fade and
 * then act, and OnDestroy raises QueueEventResume however the window closed.
 */
using UnityEngine;
using System.Collections;
using System;

public class PromotionWindow : DialogBase 
{
	public PromotionWindowData winData;

	UITexture background;
	UILabel timerLabel;

	public static GameObject Show(PromotionWindowData _winData) {
		PromotionWindow window = (PromotionWindow)DialogManager.ShowDialog(EDialogType.PromotionWindow, null);
		window.winData = _winData;
		return window.gameObject;
	}

	public void OnBgLoaded() {
		background.mainTexture = winData.background;
	}

	void Start() {
		BuildWindow();
	}

	/// <summary>
	/// The background (downloaded, or read from the cache), the close button, and by promo type the
	/// action button; sale and discount windows show the sale countdown and close when it ends.
	/// </summary>
	void BuildWindow() {
		background = NGUITools.AddChild<UITexture>(gameObject);
		background.name = "Background";
		background.width = 800;
		background.height = 600;
		// Assigned before Download because a cached background calls back at once, inside
		// Download.
		winData.OnBgLoaded = OnBgLoaded;
		winData.Download();

		// The close button at the top right is added for every promo type; unknown types get no
		// action button.
		AddButton(gameObject, new Vector3(370, 270, 0), new Vector2(60, 60), OnCloseClick);
		Vector3 pos = new Vector3(0, -220, 0);
		Vector2 size = new Vector2(300, 90);
		switch(winData.promoType) {
			case EPromoType.info:
				AddButton(gameObject, pos, size, OnUrlClick);
				break;
			case EPromoType.sale:
				AddButton(gameObject, pos, size, OnSaleClick);
				AddTimer(gameObject, new Vector3(0, -140, 0));
				break;
			case EPromoType.discount:
				AddButton(gameObject, pos, size, OnDiscountClick);
				AddTimer(gameObject, new Vector3(0, -140, 0));
				break;
			case EPromoType.redirect:
				AddButton(gameObject, pos, size, OnRedirectClick);
				break;
		}
	}

	void AddTimer(GameObject parent, Vector3 pos) {
		timerLabel = NGUITools.AddChild<UILabel>(parent);
		timerLabel.name = "Timer";
		timerLabel.transform.localPosition = pos;
		// Registered only for sale and discount windows, which close when the sale timer ends;
		// OnDestroy removes the listener.
		EventAggregator.AddListener(ESlotEvent.SlotEventSaleTimerFinished, OnTimerExpire);
		StartCoroutine(TimerTik());
	}

	IEnumerator TimerTik() {
		while(gameObject) {
			// Redraws the countdown text every half second while the window exists.
			timerLabel.text = TimerSale.GetTimerStr();
			yield return new WaitForSeconds(0.5f);
		}
	}

	void OnTimerExpire(EventMessage mes) {
		CloseWindow();
	}

	void AddButton(GameObject parent, Vector3 pos,Vector2 size, Action onPress) {
		UIButton button = NGUITools.AddChild<UIButton>(parent);
		// Named after the handler, for example "OnSaleClick".
		button.name = onPress.Method.Name;
		button.transform.localPosition = pos;
		UI2DSprite sprite = button.gameObject.AddComponent<UI2DSprite>();
		sprite.width = (int)size.x;
		sprite.height = (int)size.y;
		EventDelegate.Add(button.onClick, onPress.Invoke);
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
		// Fades to alpha 0 over 0.3 seconds; OnTweenAlphaFinished then destroys the window.
		TweenAlpha ta = TweenAlpha.Begin(gameObject,0.3f,0);
		ta.onFinishAction = OnTweenAlphaFinished;
	}

	void OnTweenAlphaFinished() {
		Destroy(gameObject);
	}

	void OnDestroy() {
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSaleTimerFinished, OnTimerExpire);
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume);
	}

	public void OnBackPress() {
		// Uses CloseDialog directly instead of the fade used by the buttons.
		CloseDialog();
	}
	
}
