/*
 * Runs the lobby daily-bonus wheel. It keeps the prize from the latest bonus info and switches
 * between a countdown state, where a label shows the remaining time, and a spin-ready state. For a
 * spin it moves the panel to screen center, and after collection it moves it back. After every
 * call to TimerDailyBonus.StartTimer, a null TimerDailyBonus.current means ready and anything else
 * means counting down. The timerStarted flag both blocks spinning and keeps the label-refresh
 * coroutine looping. Entering the ready state also asks the server for fresh bonus info and
 * replaces the prize when that request succeeds.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyBonusController : MonoBehaviour {
	public static DailyBonusController current;

	[SerializeField]
	public UILabel bonusText;
	private bool timerStarted = false;
	public BonusWheel wheel;

	private WheelPrize prize;

	public UI2DSprite lockShadow;

	/// <summary>
	/// Declared but not read anywhere in this class.
	/// </summary>
	private string KEY_COLLECT = "BTN_LOBBY_WHEEL_SPIN";
	private Vector3 startPosition;
	private Vector3 centerPosition;

	public GameObject buttonSpin;

	private bool canSpin = false;

	public SpriteAnimationAtlas spin_anim;

	void Awake () {
		SetActive (false);

		// Listeners are added in Awake and removed one-for-one in OnDestroy, so the handlers stop
		// receiving events once this object is destroyed.
		EventAggregator.AddListener (ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		
		EventAggregator.AddListener (ESlotEvent.SlotEventDailyBonusCollect, OnCollectDailyBonus);
		EventAggregator.AddListener (ESlotEvent.SlotEventDailyBonusTimerStarted, OnDailyBonusTimerStarded);
		EventAggregator.AddListener (ESlotEvent.SlotEventDailyBonusTimerFinished, OnDailyBonusTimerFinished);
		
		EventAggregator.AddListener (ESlotEvent.SlotEventPlayerReinited, Restart);
	}

	void OnDestroy () {
		EventAggregator.RemoveListener (ESlotEvent.SlotEventOnGetBonusInfo, OnGetBonusInfo);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventDailyBonusCollect, OnCollectDailyBonus);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventDailyBonusTimerStarted, OnDailyBonusTimerStarded);
		EventAggregator.RemoveListener (ESlotEvent.SlotEventDailyBonusTimerFinished, OnDailyBonusTimerFinished);
		
		EventAggregator.RemoveListener (ESlotEvent.SlotEventPlayerReinited, Restart);
	}

	/// <summary>
	/// Re-running Start on player reinit refreshes the anchors, restarts the timer coroutine and
	/// re-captures both positions.
	/// </summary>
	private void Restart (EventMessage mes) {
		Start ();
	}

	/// <summary>
	/// Builds the prize from the message fields, then picks the ready or countdown state the same
	/// way ParseRequest does.
	/// </summary>
	private void OnGetBonusInfo(EventMessage mes) {
		MessageBonusInfo message = (MessageBonusInfo)mes;

		prize = new WheelPrize ();
		prize.id = message.dailyBonus_id;
		prize.prizeType = message.dailyBonus_type;
		prize.count = message.dailyBonus_count;
		
		TimerDailyBonus.StartTimer (message.dailyBonusTimer);
		if (TimerDailyBonus.current == null) {
			OnDailyBonusTimerFinished (null);
		} else {
			OnDailyBonusTimerStarded (null);
		}
	}
	
	private void Start () {
		GetComponent<UIPanel> ().UpdateAnchorsForce ();

		// Started by name so StopCoroutine("TikTimer") can end it. If timerStarted is false, the
		// loop exits at once.
		StartCoroutine ("TikTimer");

		startPosition = transform.localPosition;
		// Half of the world origin in local space, offset by the current position, with x forced
		// to 0. Example: start (200,-300,0) and an inverse point (-400,600,0) give
		// (-200,300,0)+(200,-300,0), which becomes (0,0,0).
		centerPosition = transform.InverseTransformPoint (Vector3.zero) * 0.5f;
		
		centerPosition += startPosition;
		centerPosition.x = 0f;
	}
	
	private IEnumerator TikTimer () {
		// Updates the label twice a second until the timer is marked finished or the object is
		// gone.
		while (gameObject && timerStarted) {
			bonusText.text = TimerDailyBonus.GetTimerStr ();
			
			yield return new WaitForSeconds (0.5f);
		}
	}

	private void OnCollectDailyBonus (EventMessage mess) {
		StartCoroutine (ResetWheel ());
	}

	/// <summary>
	/// An optional "player" field refreshes the player first. The "daily_bonus" object's time_left
	/// then restarts the timer and picks the state.
	/// </summary>
	private void ParseRequest (JSON json) {
		if (json.fields.ContainsKey ("player")) {
			Player.UpdatePlayer (json.ToJSON ("player"));
		}

		JSON j = json.ToJSON ("daily_bonus");
		TimerDailyBonus.StartTimer (j.ToInt ("time_left"));
		if (TimerDailyBonus.current == null) {
			OnDailyBonusTimerFinished (null);
		} else {
			OnDailyBonusTimerStarded (null);
		}
	}

	public void OnClickSpin () {
		// While the countdown runs, a click only opens the timer dialog and the wheel stays still.
		if (timerStarted) {
			DialogManager.ShowDialog (EDialogType.WheelTimerDialog, null);
			return;
		}

		SetActive (false);

		// Captured again here so that ResetWheel later returns the panel to where it was just
		// before this spin.
		startPosition = transform.localPosition;
		centerPosition = transform.InverseTransformPoint (Vector3.zero) * 0.5f;
		
		centerPosition += startPosition;
		centerPosition.x = 0f;

		buttonSpin.SetActive (false);

		wheel.Rotate (prize);

		bonusText.enabled = false;

		TweenPosition.Begin (gameObject, 0.8f, centerPosition);
		TweenScale.Begin (gameObject, 0.8f, Vector2.one);
		// The shadow is enlarged tenfold and made fully transparent, then faded to 30% black over
		// 0.5s to darken the background behind the wheel.
		lockShadow.transform.localScale = Vector2.one * 10f;
		lockShadow.color = new Color (0, 0, 0, 0);
		TweenColor.Begin (lockShadow.gameObject, 0.5f, new Color (0, 0, 0, 0.3f));
		
		EventAggregator.CallEvent (ESlotEvent.SlotEventStartWheelOfFortune, null);
	}

	/// <summary>
	/// Reverses the spin in a fixed sequence. The shadow fades first, then after 0.5s the panel
	/// returns to startPosition at 0.55 scale. After a further 2s the shadow collapses and the spin
	/// button reappears, so it stays hidden until the return is done.
	/// </summary>
	private IEnumerator ResetWheel () {
		TweenColor.Begin (lockShadow.gameObject, 0.55f, new Color (0, 0, 0, 0));

		wheel.RotateBack ();

		yield return new WaitForSeconds (0.5f);

		TweenPosition.Begin (gameObject, 0.5f, startPosition);
		TweenScale.Begin (gameObject, 0.5f, Vector2.one * 0.55f);
		
		yield return new WaitForSeconds (2f);
		
		lockShadow.transform.localScale = Vector2.zero;
		buttonSpin.SetActive (true);
	}
	/// <summary>
	/// Countdown state. It hides the spin animation, clears and shows the label, and starts the
	/// refresh loop.
	/// </summary>
	private void OnDailyBonusTimerStarded (EventMessage mes) {
		spin_anim.gameObject.SetActive (false);
		SetActive (false);
		timerStarted = true;
		bonusText.text = string.Empty;
		bonusText.enabled = true;
		StartCoroutine ("TikTimer");
	}
	/// <summary>
	/// Ready state. It plays the spin animation at 10 fps, stops the countdown loop, sets the label
	/// to "SPIN", idles the wheel and refetches the prize.
	/// </summary>
	private void OnDailyBonusTimerFinished (EventMessage mes) {
		spin_anim.gameObject.SetActive (true);
		spin_anim.frame_rate = 10;

		spin_anim.Sort();
		spin_anim.PlayAnimation();

		timerStarted = false;
		StopCoroutine ("TikTimer");
		bonusText.text = "SPIN";

		SetActive (true);

		// A failed request leaves the previous prize in place.
		GameServer.current.Request ("bonus/info", "POST", delegate(RequestData result) {
			if (result.isSuccess) {
				MessageBonusInfo message = new MessageBonusInfo (result.Result);

				prize = new WheelPrize ();
				prize.id = message.dailyBonus_id;
				prize.prizeType = message.dailyBonus_type;
				prize.count = message.dailyBonus_count;
			}
		});
	}

	/// <summary>
	/// Only true has an effect, starting the idle rotation. False leaves the wheel as it is.
	/// </summary>
	private void SetActive (bool active) {
		if (active) {
			wheel.RotateIdle ();
		}
	}
}
