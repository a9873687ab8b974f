/*
 * Slides a panel of auto-spin choices up and down and publishes itself as the static current
 * instance. The panel hides when a skip-win-animation event fires or when a choice is made.
 */
using UnityEngine;

public class AutoSpinSelector : MonoBehaviour {

	public static AutoSpinSelector current;

	public GameObject panel;
	public GameObject closeCollider;

	Vector3 visiblePosition = new Vector3(0,586,0);
	Vector3 hidePosition = new Vector3(0,0,0);

	bool isVisible;

	void Start () {
		current = this;
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
		panel.SetActive(false);
		closeCollider.SetActive(false);
	}

	void OnDestroy(){
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
	}

	void OnSkipAnimation(EventMessage mes){
		Hide();
	}

	public void Show(){
		closeCollider.SetActive(true);
		panel.SetActive(true);
		TweenPosition tp = TweenPosition.Begin(panel, 0.3f, visiblePosition);
		// This clears any OnHide callback that an earlier Hide left on the tween, so the panel is
		// not deactivated when this slide-in ends.
		tp.onFinishAction = null;
	}
	public void Hide(){
		closeCollider.SetActive(false);
		TweenPosition tp = TweenPosition.Begin(panel, 0.3f, hidePosition);
		tp.method = UITweener.Method.EaseOut;
		tp.onFinishAction = OnHide;
	}
	void OnHide(){
		panel.SetActive(false);
	}

	public void OnSelect(GameObject sender){

		// The button's GameObject name must be an integer string, because it becomes the number
		// passed to StartAutoSpin. A non-numeric name makes int.Parse throw.
		int i = int.Parse(sender.name);

		UISpinButton.current.StartAutoSpin(i);
		Hide();
	}
}
