using System.Collections;
using UnityEngine;

/// <summary>
/// One cell of a reel: shows its symbol's id in its label and pulses while a win or a highlight
/// plays.
/// </summary>
public class UISymbol : MonoBehaviour
{
	public UILabel label;
	public SymbolInfo symbol;

	/// <summary>
	/// Ends any animation; refresh also shows the symbol just set.
	/// </summary>
	public void SetNormal(bool refresh)
	{
		StopAllCoroutines();
		TweenScale ts = GetComponent<TweenScale>();
		if (ts != null)
			ts.enabled = false;
		transform.localScale = Vector3.one;
		label.color = Color.white;
		if (refresh && symbol != null)
			label.text = symbol.id.ToString();
	}

	public void SetActive(float time, int line_id, bool loop = false)
	{
		Pulse(loop ? 0f : time);
		label.color = SlotLineController.GetLineColor(line_id);
	}

	public void SetExtraActive(float time)
	{
		Pulse(time);
	}

	void Pulse(float time)
	{
		StopAllCoroutines();
		TweenScale ts = TweenScale.Begin(gameObject, 0.25f, Vector3.one * 1.2f);
		ts.from = Vector3.one;
		ts.style = UITweener.Style.PingPong;
		if (time > 0f)
			StartCoroutine(WaitAndNormal(time));
	}

	IEnumerator WaitAndNormal(float time)
	{
		yield return new WaitForSeconds(time);
		SetNormal(false);
	}

	public void MoveToPosition(Vector3 localPos, System.Action onFinish, float time)
	{
		TweenPosition tp = TweenPosition.Begin(gameObject, time, localPos);
		tp.onFinishAction = onFinish;
	}
}
