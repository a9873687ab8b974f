/*
 * Forwards back-button clicks to the current screen's OnBackPress.
 */
using UnityEngine;

public class BackButtonControl : GameBaseControl {
	
	public void OnBackClick(){
		OnClick();
	}
	
	public void OnClick(){
		ScreenBase.currentScreen.OnBackPress();
	}
	
	public override void RegisterListeners(){}
}
