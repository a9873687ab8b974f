using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog made by DialogManager; it keeps the data it was shown with.
/// </summary>
public class DialogBase : MonoBehaviour
{
    public EDialogType type;
    public Dictionary<string, object> data = new Dictionary<string, object>();

    public AudioClip customSoundOpenDialog;
    public AudioClip customSoundCloseDialog;

    public void CloseDialog()
    {
        EventAggregator.CallEvent(ESlotEvent.DialogHide, new MessageDialog() { dialog = this });
        Destroy(gameObject);
    }
}
