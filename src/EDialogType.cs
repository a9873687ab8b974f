/// <summary>
/// Dialog kinds that DialogManager builds; values count up from 0, except
/// ArtifactDescriptionDialog, which is fixed at 28.
/// </summary>
public enum EDialogType
{
    Internet_Error_Dialog,
    LoadGameDialog,
    LockGameDialog,
    GameMenuDialog,
    GetBonusDialog,
    BonusTimerDialog,
    WheelTimerDialog,
    WheelResultDialog,
    ExtraShopDialog,
    BonusGameBoxes,
    BonusGameCoin,
    BonusGameMatch3,
    ShopDialog,
    PromotionWindow,
    ArtifactDescriptionDialog = 28,
}
