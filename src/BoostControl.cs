/*
 * Shows a sliding panel of three purchasable boosts and locks the game's buttons while a boost is
 * active. Start hides the panel, applies the current mode and requests the boost list. The reply
 * fills the cost and value labels, reads the player's active boost and marks the control inited.
 * Buying hides the panel and clears isInited until the buy reply arrives, so meanwhile the panel
 * cannot reopen and the buttons cannot unlock. Player.OnBoostChanged keeps boostMode in step with
 * the player's active boost.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostControl : GameBaseControl {

	public Transform panelBoost;

	bool panelIsVisible;

	public List<UILabel> costTexts;

	public List<UILabel> valueTexts;

	bool isInited;

	bool boostMode;

	public override void RegisterListeners(){
		Player.OnBoostChanged += OnBoostStateChanged;
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
		HidePanel();
	}
	public override void UnregisterListeners(){
		Player.OnBoostChanged -= OnBoostStateChanged;
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
	}

	void OnSkipAnimation(EventMessage mes){
		HidePanel();
	}

	void Start () {
		panelBoost.gameObject.SetActive(false);

		SetMode();

		GameServer.current.Request("boost/list", "POST", OnGetBoostList);
	}

	void OnBoostStateChanged(int old_boost, int new_boost ){
		
		Debug.LogWarning("########################## boost " + old_boost + " " + new_boost );
		
		boostMode = new_boost > 0;
		
		// The mode is redrawn only on a real change; OnGetBoostList passes the same value twice
		// to set boostMode and redraws the mode itself once it is inited.
		if(old_boost != new_boost)
			SetMode();
	}

	void SetMode(){
		if(boostMode){
			// With a boost active, the buttons lock and the boost icon shows. Otherwise unlocking
			// goes through the override below, which does nothing until the control is inited.
			OnLockButtons(null);
			iconBoost.gameObject.SetActive(true);
		}else{
			OnUnlockButtons(null);
			iconBoost.gameObject.SetActive(false);
		}
	}

	void OnGetBoostList(RequestData req){

		if(!req.isSuccess) return;

		JSON json = req.Result.ToJSON("boosts_list");

		// The reply must hold objects keyed "1" to "3", and they fill the first three label
		// entries in order.
		for(int i = 1; i <= 3; i ++){
			JSON table = json.ToJSON(i.ToString());

			costTexts[i - 1].text = table.ToInt("price_money2").ToString();
			valueTexts[i - 1].text = table.ToInt("value").ToString();
		}

		OnBoostStateChanged(Player.current.active_boost, Player.current.active_boost);

		isInited = true;
		// This runs after isInited is set, because OnUnlockButtons ignores calls made before then.
		SetMode();
	}

	#region control events

	public UI2DSprite iconBoost;

	public void OnBoostClick(){

		if(panelIsVisible)
			HidePanel();
		else ShowPanel();

	}
	void ShowPanel(){

		if(!isInited) return;

		panelBoost.gameObject.SetActive(true);
		Vector3 vp = panelBoost.localPosition;
		// The panel slides in to y = -70 and is marked visible only when the tween ends. A second
		// click during the slide-in therefore calls ShowPanel again rather than hiding the panel.
		vp.y = -70;

		TweenPosition tp = TweenPosition.Begin(panelBoost.gameObject, 0.5f, vp);
		tp.method = UITweener.Method.EaseOut;
		tp.onFinishAction = OnShow;

	}
	void OnShow(){
		panelIsVisible = true;
	}
	void HidePanel(){

		// Hiding runs even when the panel is already hidden. OnHide deactivates the panel at the
		// end of the slide to y = -700.
		Vector3 vp = panelBoost.localPosition;
		vp.y = -700;
		
		TweenPosition tp = TweenPosition.Begin(panelBoost.gameObject, 0.5f, vp);
		tp.method = UITweener.Method.EaseOut;
		tp.onFinishAction = OnHide;
	}
	void OnHide(){
		panelIsVisible = false;
		panelBoost.gameObject.SetActive(false);
	}


	public void OnBuy1Click(){
		OnBuyClick(1);
	}

	public void OnBuy2Click(){
		OnBuyClick(2);
	}
	public void OnBuy3Click(){
		OnBuyClick(3);
	}
	void OnBuyClick(int id){

		HidePanel();

		Dictionary<string, System.Object> param = new Dictionary<string, object>();
		param.Add("boost", id);

		// OnBuyBoost sets this back on any reply, whether it succeeds or fails.
		isInited = false;
		GameServer.current.Request("boost/buy", "POST", param, OnBuyBoost);
	}
	
	public void OnBuyBoost(RequestData req){
		
		if(req.isSuccess && req.Result.fields.ContainsKey("player"))
			Player.UpdatePlayer(req.Result.ToJSON("player"));

		isInited = true;
	}

	#endregion

	public override void OnUnlockButtons(EventMessage mes){

		// Unlocking is refused while a boost is active or while a list or buy reply is pending, so
		// the buttons stay locked.
		if(isInited && !boostMode)
			base.OnUnlockButtons(null);
	}
}
