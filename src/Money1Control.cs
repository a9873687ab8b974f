/*
 * Shows the coin balance. Each change counts the label from the old to the new value over one
 * second in whole numbers and plays a sound. At the end the exact value is shown with up to two
 * decimals. Every ten seconds the buy button animates if it is idle and no locked spin button is
 * present. Unlocking buttons also plays that animation, and the HUD buy event opens the coin shop.
 */
using UnityEngine;
using System.Collections;

public class Money1Control : GameBaseControl {
	public SpriteAnimationAtlas iconAnimation;
	public SpriteAnimationAtlas buttonAnimation;
	public UILabel moneyText;

	private float targetValue;

	public AudioClip addMoneySound;

	#region BasicBehaviourMethods

	public override void RegisterListeners () {
		Player.OnPlayerMoney1Changed += StartTween;
		EventAggregator.AddListener (ESlotEvent.SlotEventHUDBuyButtonClick, OnBuyButtonClick);
	}

	public override void UnregisterListeners () {
		Player.OnPlayerMoney1Changed -= StartTween;
		EventAggregator.RemoveListener (ESlotEvent.SlotEventHUDBuyButtonClick, OnBuyButtonClick);
	}

	private void Start () {
		SetText (Player.current.money1);

		StartCoroutine (WaitAndAnimate ());
	}

	#endregion

	#region Tween

	private void StartTween (float oldValue, float newValue) {
		iconAnimation.PlayAnimation ();

		// Kept so OnFinish can show the exact target. Example: 1234.56 shows "1235" while
		// tweening, then "1234.56".
		targetValue = newValue;

		TweenValue tween = TweenValue.Begin (gameObject, 1f, oldValue, newValue);
		tween.OnValueChange = SetText;
		tween.onFinishAction = OnFinish;
		
		GameSound.PlayFX(addMoneySound, false, true);
	}

	private IEnumerator WaitAndAnimate () {
		while (gameObject) {
			yield return new WaitForSeconds (10f);
			
			if (!buttonAnimation.isPlaying) 
			{
				// Runs when no spin button exists or when it exists and is unlocked.
				if ((!UISpinButton.current) || (UISpinButton.current && !UISpinButton.current.locked)) 
				{
					buttonAnimation.PlayAnimation();
				}
			}
		}
	}
	
	private void SetText (float value) {
		moneyText.text = string.Format ("{0:0}", value);
	}

	private void OnFinish () {
		moneyText.text = string.Format ("{0:0.##}", targetValue);
	}
	#endregion

	#region User Interface Methods

	public void OnAddCoinsClick () {
		PriceManager.OpenShopDialog (EBuyDialogType.coins);
	}

	private void OnBuyButtonClick (EventMessage mes) {
		OnAddCoinsClick ();
	}

	#endregion

	public override void OnUnlockButtons (EventMessage mes) {
		base.OnUnlockButtons (mes);

		buttonAnimation.PlayAnimation ();
	}
}
