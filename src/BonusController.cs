/*
 * Drives the bonus button. While a bonus countdown runs, it shows the remaining time and lowers a
 * gold graphic. When the countdown ends, it shows a collect label and plays an animation. Bonus
 * info arrives from an event or from the collect response. Either way it restarts TimerBonus and
 * then chooses the running or finished state by whether TimerBonus.current is null. A click during
 * the countdown opens a dialog. Otherwise the click disables the child buttons and posts the
 * collect request, and the reply goes through ParseRequest.
 */
using UnityEngine;
using System.Collections;

public class BonusController : MonoBehaviour {
	
	public UILabel bonusText;
	
	bool timerStarted;
	
	string KEY_COLLECT = "TEXT_DAILYBONUS_COLLECT";
	
	public static BonusController current;
	int time_interval;
	
	public Transform gold_transform;
	
	public GameObject particles;
	
	public SpriteAnimationAtlas anim;
	
	#region monobehaviour events
	void Awake(){
		
		EventAggregator.AddListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
		EventAggregator.AddListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
		EventAggregator.AddListener(ESlotEvent.SlotEventPlayerReinited, Restart);
	}
	
	void OnDestroy(){
		EventAggregator.RemoveListener(ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerStarted, OnBonusTimerStarded);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusTimerFinished, OnBonusTimerFinished);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventPlayerReinited, Restart);
	}
	
	void Restart(EventMessage mes){
		// Re-running Start restarts TikTimer after the player is reinitialised. The loop ends at
		// once unless timerStarted is set.
		Start ();
	}
	
	void OnGetBonusInfo(EventMessage mes){
		
		MessageBonusInfo mb = (MessageBonusInfo)mes;
		
		TimerBonus.StartTimer(mb.bonusTimer);
		time_interval = mb.bonusTimer;
		
		if(TimerBonus.current == null){
			OnBonusTimerFinished(null);
		}else{
			OnBonusTimerStarded(null);
		}
	}
	
	void Start () {
		// TikTimer loops only while timerStarted is true, so a call made before the timer-started
		// handler ends immediately.
		StartCoroutine("TikTimer");
	}
	
	IEnumerator TikTimer () {
		
		while(gameObject && timerStarted){
			bonusText.text = TimerBonus.GetTimerStr();
			
			float y_pos = 0f;
			
			if(TimerBonus.GetTimer() > 0){
				// The gold graphic drops by up to 41 units in proportion to the time left over the
				// full interval. For example, 300 of 600 seconds left gives -20.5. Time left
				// beyond the interval clamps to -41.
				y_pos = - 41f * Mathf.Clamp((float)TimerBonus.GetTimer() / time_interval, 0f, 1f);
			}
			
			y_pos = Mathf.Clamp(y_pos, -41f, 0f);
			
			gold_transform.localPosition = new Vector3(0f,  y_pos, 0f);
			
			yield return new WaitForSeconds(0.5f);
		}
		
	}
	#endregion
	
	#region control events
	
	public void OnClick(){
		
		if(timerStarted){
			DialogManager.ShowDialog(EDialogType.BonusTimerDialog, null);
			return;
		}
		
		// Only OnBonusTimerStarded turns these buttons back on.
		SetActive(false);
		
		OnCollectBonus();
	}
	
	void OnCollectBonus(){
		
		GameServer.current.Request("bonus/collect", "POST", (RequestData result) => {
			
			if(result.isSuccess){
				
				ParseRequest(result.Result);
				EventAggregator.CallEvent(ESlotEvent.SlotEventBonusCollect, null);

				// The particle effect is parented here at a fixed offset and destroyed after 3
				// seconds.
				GameObject go = Instantiate(particles);
				
				go.transform.parent = transform;
				
				go.transform.localPosition = new Vector3(0f, 32f, 0f);
				go.transform.localEulerAngles = new Vector3(-88f, 179f, 179f);
				go.transform.localScale = Vector3.one;
				
				Destroy(go, 3f);
			}
		});
	
	}
	
	#endregion
	
	void ParseRequest(JSON json){
		
		JSON bonus = json.ToJSON("bonus");
		
		// The new countdown is time_left plus next_bonus_time from the bonus object. The interval
		// that scales the gold graphic comes separately from time_interval.
		TimerBonus.StartTimer(bonus.ToInt("time_left") + bonus.ToInt("next_bonus_time"));
		time_interval = bonus.ToInt("time_interval");
		
		if(json.fields.ContainsKey("player"))
			Player.UpdatePlayer(json.ToJSON("player"));
		
		if(bonus.fields.ContainsKey("money1")){
			
			float val = bonus.ToFloat("money1");
			
			// The amount is formatted to at most two decimals before it goes to the bonus dialog.
			DialogManager.ShowDialog(EDialogType.GetBonusDialog, new System.Collections.Generic.Dictionary<string, object>(){{"bonus", string.Format("{0:0.##}", val)}});
		}
		
		if(TimerBonus.current == null){
			OnBonusTimerFinished(null);
		}else{
			OnBonusTimerStarded(null);
		}
	}
	
	void OnBonusTimerStarded(EventMessage mes){
		
		// In the running state the animation is hidden and the buttons are re-enabled. The label's
		// localization key is also cleared, and OnBonusTimerFinished sets it back to KEY_COLLECT.
		anim.gameObject.SetActive(false);
		
		timerStarted = true;
		
		StartCoroutine("TikTimer");
		
		SetActive(true);
		
		bonusText.GetComponent<UILocalize>().key = string.Empty;
		bonusText.GetComponent<UILocalize>().Refresh();
		
	}
	void OnBonusTimerFinished(EventMessage mes){
		
		anim.gameObject.SetActive(true);
		anim.PlayAnimation();
		
		timerStarted = false;
		
		// Stopping by name matches the string-based StartCoroutine calls. The loop would also end
		// by itself after its next wait, because timerStarted is now false.
		StopCoroutine("TikTimer");
		
		
		bonusText.GetComponent<UILocalize>().key = KEY_COLLECT;
		bonusText.GetComponent<UILocalize>().Refresh();
		
	}
	void SetActive(bool active){
		
		// GetComponentsInChildren without arguments skips inactive objects, so only active child
		// buttons are switched.
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		
		foreach(UIButton b in buttons)
			b.isEnabled = active;
	}
}
