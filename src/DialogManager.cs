/*
 * Builds dialogs by type. ShowDialog makes a new inactive object, adds the component class that
 * GetDialogClass picks, and gives it the type and the data. It then activates the object and
 * raises DialogShow with the dialog. The three bonus-game types share one class, and any type not
 * listed gets a plain DialogBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DialogManager
{
    /// <summary>
    /// Makes the dialog for the type with the data on it before its Awake, then raises DialogShow.
    /// </summary>
    public static DialogBase ShowDialog(EDialogType type, Dictionary<string, object> data)
    {
        GameObject go = new GameObject(type.ToString());
        // The object stays inactive so the added component's Awake waits until the type and data
        // below are set.
        go.SetActive(false);
        DialogBase dialog = (DialogBase)go.AddComponent(GetDialogClass(type));
        dialog.type = type;
        // With null data the dialog keeps the empty dictionary it starts with.
        if (data != null)
            dialog.data = data;
        // Activating the object here runs Awake with the type and data already in place.
        go.SetActive(true);
        EventAggregator.CallEvent(ESlotEvent.DialogShow, new MessageDialog() { dialog = dialog });
        return dialog;
    }

    /// <summary>
    /// This maps a dialog type to the component class that is added for it.
    /// </summary>
    static Type GetDialogClass(EDialogType type)
    {
        switch (type)
        {
            case EDialogType.Internet_Error_Dialog:
                return typeof(InternetErrorDialog);
            case EDialogType.LoadGameDialog:
                return typeof(LoadGameDialog);
            case EDialogType.WheelResultDialog:
                return typeof(WheelResultDialog);
            case EDialogType.BonusGameBoxes:
            case EDialogType.BonusGameCoin:
            case EDialogType.BonusGameMatch3:
                return typeof(BonusGameDialog);
            case EDialogType.ShopDialog:
                return typeof(ShopDialog);
            case EDialogType.PromotionWindow:
                return typeof(PromotionWindow);
            // Types not listed, such as LockGameDialog or GameMenuDialog, fall back to DialogBase.
            default:
                return typeof(DialogBase);
        }
    }
}
