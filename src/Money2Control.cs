/*
 * Shows the gem balance and counts it from old to new value over one second in whole numbers.
 * There is no finish handler, so the label keeps the last tweened value. The add button opens the
 * gem shop.
 */
using UnityEngine;

public class Money2Control : GameBaseControl {
	[SerializeField]
	public SpriteAnimationAtlas animation;

	public UILabel moneyText;

	public override void RegisterListeners () {
		Player.OnPlayerMoney2Changed += StartTween;
	}

	public override void UnregisterListeners () {
		Player.OnPlayerMoney2Changed -= StartTween;
	}
	
	void Start () {
		SetText (Player.current.money2);
	}

	#region Tween

	private void StartTween (float oldValue, float newValue) {
		animation.PlayAnimation ();

		TweenValue tween = TweenValue.Begin (gameObject, 1f, oldValue, newValue);
		tween.OnValueChange = SetText;
	}
	
	private void SetText (float value) {
		moneyText.text = string.Format ("{0:0}", value);
	}

	#endregion

	#region User Interface Methods

	public void OnAddGemsClick () {
		PriceManager.OpenShopDialog (EBuyDialogType.gems);
	}

	#endregion
}
