/*
 * Opens the game menu dialog and passes the current scene name under "location".
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuControl : GameBaseControl {

	#region User Interface Methods

	public void OnClick () {
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("location", Application.loadedLevelName);
		DialogManager.ShowDialog (EDialogType.GameMenuDialog, data);
	}

	#endregion
}
