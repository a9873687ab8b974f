/*
 * Shows a "present" or "none" sprite for each of the player's extra wild, scatter and bonus
 * counts. Start sets all three from the current player. The overridden hooks, which the base class
 * calls from Awake and OnDestroy, keep them in step with later change events.
 */
using UnityEngine;

public class ExtraSymbolsControl : GameBaseControl {
	public UI2DSprite imageWild;
	public UI2DSprite imageScatter;
	public UI2DSprite imageBonus;

	[Space(10)]
	public Sprite imageWildPresent;
	public Sprite imageScatterPresent;
	public Sprite imageBonusPresent;

	[Space(10)]
	public Sprite imageWildNone;
	public Sprite imageScatterNone;
	public Sprite imageBonusNone;

	private void Start () {
		OnWildChage (Player.current.extraWild);
		OnScatterChage (Player.current.extraScatter);
		OnBonusChage (Player.current.extraBonus);
	}

	private void OnWildChage (int count) {
		// Any count of zero or below, negatives included, shows the "none" sprite.
		imageWild.sprite2D = count <= 0 ? imageWildNone : imageWildPresent;
	}

	private void OnScatterChage (int count) {
		imageScatter.sprite2D = count <= 0 ? imageScatterNone : imageScatterPresent;
	}

	private void OnBonusChage (int count) {
		imageBonus.sprite2D = count <= 0 ? imageBonusNone : imageBonusPresent;
	}

	/// <summary>
	/// Subscribed during the base Awake, which runs before Start, so no change is missed between
	/// the two.
	/// </summary>
	public override void RegisterListeners () {
		Player.OnExtraWildChange 	+= OnWildChage;
		Player.OnExtraScatterChange += OnScatterChage;
		Player.OnExtraBonusChange += OnBonusChage;
	}

	public override void UnregisterListeners () {
		Player.OnExtraWildChange 	-= OnWildChage;
		Player.OnExtraScatterChange -= OnScatterChage;
		Player.OnExtraBonusChange -= OnBonusChage;
	}

	public void OnAddButtonClick () {
		DialogManager.ShowDialog (EDialogType.ExtraShopDialog, null);
	}
}
