/*
 * Spins a six-prize wheel to a chosen prize, then plays an effect and opens the result dialog.
 * Rotate first opens the dialog at zero scale, and a value tween then drives the wheel's z angle
 * through OnRotate. When the tween ends, OnFinish raises the wheel-finished event and starts a
 * coroutine. The coroutine settles the wheel, emits particles, pulses a highlight over the prize,
 * and fills and shows the dialog. RotateBack fades the highlight and spins back to zero without a
 * finish callback. RotateIdle loops a slow full turn and won't start again until RotateWheel
 * clears isRotated.
 */
using UnityEngine;
using System;
using System.Collections;

public class WheelPrize {
	public int id;
	public ECurrencyType prizeType;
	public int count;
}

public class BonusWheel : MonoBehaviour {

	float stop_angle;
	WheelPrize prize;
	WheelResultDialog resultDialog;

	public MeshParticleEmitter emitter;

	public Sprite hightLightSprite;

	void Start () {

	}
	float addAngle;
	public void Rotate(WheelPrize prize){
		this.prize = prize;
		resultDialog = (WheelResultDialog)DialogManager.ShowDialog(EDialogType.WheelResultDialog, null);
		resultDialog.scaleObject.transform.localScale = Vector3.zero;
		
		// Prizes sit 60 degrees apart, so prize 1 stops at 0 degrees and prize 4 at 180.
		stop_angle = (prize.id - 1) * 60;
		RotateWheel();
	}
	public void RotateBack(){
		stop_angle = 0;
		
		if(hightLightObject != null){
			TweenAlpha.Begin(hightLightObject, 0.3f, 0);
			Destroy(hightLightObject, 0.4f);
		}
		
		RotateWheel(false);
	}

	public void RotateIdle(){
		if(isRotated) return;
		isRotated = true;
		// Tweens from the current angle to one full turn further over 8 seconds, on a loop.
		TweenValue tv = TweenValue.Begin(gameObject, 8, transform.localEulerAngles.z, transform.localEulerAngles.z + 360);
		tv.method = UITweener.Method.Linear;
		tv.style = UITweener.Style.Loop;
		tv.OnValueChange = OnRotate;

	} 
	bool isRotated = false;
	void RotateWheel(bool withFinish = true){
		isRotated = false;
		addAngle = withFinish ? UnityEngine.Random.Range(-15, 15) : 0;
		
		// The target adds six extra turns and a random offset of -15 to 14 degrees. For example,
		// prize 2 with an offset of 10 tweens to 60 + 2160 + 10 = 2230.
		float angle = stop_angle + 360 * 6 + addAngle;
		TweenValue tw = TweenValue.Begin(gameObject, withFinish ? 3f : 2f, transform.localEulerAngles.z, angle);
		tw.method = UITweener.Method.EaseOut;
		tw.style = UITweener.Style.Once;
		tw.OnValueChange = OnRotate;
		if(withFinish)
			tw.onFinishAction = OnFinish;
		else tw.onFinishAction = null;
	}
	void OnRotate(float val){
		transform.localEulerAngles = new Vector3 (0, 0, val);
	}

	void OnFinish(){
		EventAggregator.CallEvent(ESlotEvent.SlotEventFinishWheelOfFortune, null);
		StartCoroutine(WaitAndShowDialog());
	}
	
	IEnumerator WaitAndShowDialog(){

		// Easing back by addAngle leaves the wheel exactly on the prize's sector before the
		// highlight appears.
		TweenValue tv = TweenValue.Begin(gameObject, 0.3f, transform.localEulerAngles.z, transform.localEulerAngles.z - addAngle);
		tv.method = UITweener.Method.EaseIn;
		tv.onFinishAction = null;
		yield return new WaitForSeconds(0.3f); 
		
		emitter.Emit(200);
		
		CreateHightLightSprite();
		// The highlight fades in from 0 and keeps ping-ponging until RotateBack fades it and
		// destroys it.
		TweenAlpha ta = TweenAlpha.Begin(hightLightObject, 0.5f, 1);
		ta.from = 0;
		ta.method = UITweener.Method.EaseOut;
		ta.style = UITweener.Style.PingPong;
		
		
		yield return new WaitForSeconds(2f); 
		
		// The dialog was created at zero scale in Rotate. Its contents are filled only now, 2.3
		// seconds after the spin tween ends.
		resultDialog.InitContent(prize);
		resultDialog.CastomShowDialog();
		
		yield return new WaitForSeconds(0.6f); 
	}
	
	
	void CreateHightLightSprite(){
		
		hightLightObject = NGUITools.AddChild(gameObject);
		
		UI2DSprite sprite = hightLightObject.AddComponent<UI2DSprite>();
		sprite.sprite2D = hightLightSprite;
		sprite.pivot = UIWidget.Pivot.Bottom;
		sprite.transform.localPosition = Vector3.zero;
		sprite.MakePixelPerfect();
		sprite.depth = 2 ;
		
		float a = 0;
		
		// Each prize id has its own highlight angle. Any id outside 1 to 6 leaves the angle at 0.
		switch(prize.id){
		case 1:
			a = 1.11f;
			break;
		case 2:
			a = -58.6f;
			break;
		case 3:
			a = -118.8f;
			break;
		case 4:
			a = -178.7f;
			break;
		case 5:
			a = 121.6f;
			break;
		case 6:
			a = 61.5f;
			break;
		}
		sprite.transform.localEulerAngles = new Vector3(0,0, a);
	}
	
	UnityEngine.GameObject hightLightObject;
	
}
