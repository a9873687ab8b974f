/*
 * Builds the top bar under a given root for both the lobby and the slot screens. Each control
 * whose fields must be filled before it wakes is made with Build.Inactive, gets its component and
 * child widgets, and is activated last. Its buttons reach the control's click methods by name
 * through Wire. With slot false the bar ends after the menu; with slot true it also gets the
 * extra-symbols and boost controls.
 */
using UnityEngine;

/// <summary>
/// The top bar both screens hold: balances with their shop buttons, experience and the menu; the
/// slot adds the extra symbols and the boosts.
/// </summary>
public static class Hud
{
    /// <summary>
    /// The global:: prefix is needed because inside this class the bare name Build means this
    /// method, not the Build class.
    /// </summary>
    public static void Build(Transform root, bool slot = false)
    {
        Transform hud = global::Build.Make("Hud", root).transform;

        GameObject money1 = global::Build.Inactive("Money1", hud);
        Money1Control coins = money1.AddComponent<Money1Control>();
        coins.moneyText = global::Build.Label("Money1Text", money1.transform);
        coins.iconAnimation = global::Build.Animation("CoinIcon", money1.transform);
        coins.buttonAnimation = global::Build.Animation("AddCoins", money1.transform);
        // The add-coins animation does not play on start, and when it is played it runs in once
        // mode.
        coins.buttonAnimation.playOnStart = false;
        coins.buttonAnimation.mode = ESpriteAnimationPlayMode.once;
        // Wire looks up OnAddCoinsClick by name among the Money1 object's scripts only when
        // clicked, so a mismatched name fails with "no method" at click time, not here.
        global::Build.Button("AddCoinsButton", money1.transform, coins, "OnAddCoinsClick");
        coins.addMoneySound = global::Build.Clip("add_money");
        money1.SetActive(true);

        GameObject money2 = global::Build.Inactive("Money2", hud);
        Money2Control gems = money2.AddComponent<Money2Control>();
        gems.moneyText = global::Build.Label("Money2Text", money2.transform);
        gems.animation = global::Build.Animation("GemIcon", money2.transform);
        global::Build.Button("AddGems", money2.transform, gems, "OnAddGemsClick");
        money2.SetActive(true);

        GameObject experience = global::Build.Inactive("Experience", hud);
        ExperienceControl exp = experience.AddComponent<ExperienceControl>();
        exp.animation = global::Build.Animation("StarIcon", experience.transform);
        exp.frame_progress = global::Build.Sprite2D("ExperienceFrame", experience.transform);
        exp.frame_progress.width = 270;
        exp.progress = global::Build.Sprite2D("ExperienceBar", experience.transform);
        exp.levelText = global::Build.Label("LevelText", experience.transform);
        experience.AddComponent<UIPanel>();
        experience.SetActive(true);

        // Made active at once, because no MenuControl field is filled here and nothing has to wait
        // for assignment.
        MenuControl menu = global::Build.Make<MenuControl>("Menu", hud);
        global::Build.Button("MenuButton", menu.transform, menu, "OnClick");
        // The lobby stops here; only the slot scene passes true and gets the two controls below.
        if (!slot)
            return;

        GameObject extra = global::Build.Inactive("ExtraSymbols", hud);
        ExtraSymbolsControl symbols = extra.AddComponent<ExtraSymbolsControl>();
        symbols.imageWild = global::Build.Sprite2D("ExtraWild", extra.transform);
        symbols.imageScatter = global::Build.Sprite2D("ExtraScatter", extra.transform);
        symbols.imageBonus = global::Build.Sprite2D("ExtraBonus", extra.transform);
        // These six are plain sprite assets held by the control, not child objects; only the three
        // images above are in the hierarchy.
        symbols.imageWildPresent = global::Build.Sprite("wild_present");
        symbols.imageScatterPresent = global::Build.Sprite("scatter_present");
        symbols.imageBonusPresent = global::Build.Sprite("bonus_present");
        symbols.imageWildNone = global::Build.Sprite("wild_none");
        symbols.imageScatterNone = global::Build.Sprite("scatter_none");
        symbols.imageBonusNone = global::Build.Sprite("bonus_none");
        global::Build.Button("AddExtra", extra.transform, symbols, "OnAddButtonClick");
        extra.SetActive(true);

        GameObject boost = global::Build.Inactive("Boost", hud);
        BoostControl control = boost.AddComponent<BoostControl>();
        control.panelBoost = global::Build.Make("BoostPanel", boost.transform).transform;
        control.panelBoost.localPosition = new Vector3(0, -700, 0);
        control.costTexts = new System.Collections.Generic.List<UILabel>();
        control.valueTexts = new System.Collections.Generic.List<UILabel>();
        // Index i-1 of costTexts and valueTexts pairs with the button calling OnBuy{i}Click. For
        // example, i = 2 gives BoostCost2 and BoostValue2 at index 1, and BuyBoost2 calls
        // OnBuy2Click.
        for (int i = 1; i <= 3; i++)
        {
            control.costTexts.Add(global::Build.Label("BoostCost" + i, control.panelBoost));
            control.valueTexts.Add(global::Build.Label("BoostValue" + i, control.panelBoost));
            global::Build.Button("BuyBoost" + i, control.panelBoost, control, "OnBuy" + i + "Click");
        }
        control.iconBoost = global::Build.Sprite2D("BoostIcon", boost.transform);
        global::Build.Button("BoostButton", boost.transform, control, "OnBoostClick");
        boost.SetActive(true);
    }
}
