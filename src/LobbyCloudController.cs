/*
 * Moves target across the attached widget at a random height with a position tween and, each time
 * the tween finishes, restarts it from the opposite edge, so the motion loops.
 */
using UnityEngine;

public class LobbyCloudController : MonoBehaviour 
{
	public Transform target;
	public bool toRight;
	
	private Vector2 targetPosition;
	public float speed = 25;
	
	void Start () 
	{
		Init(true);	
	}

	void Init(bool firstTime)
	{
		UIWidget w = GetComponent<UIWidget>();
		Vector2 startPos = Vector2.zero;
		startPos.y = Random.Range(-w.height/2, w.height/2);
		
		float t = speed;
		
		if(firstTime)
		{
			startPos.x = Random.Range(-w.width/2, w.width/2);
			// The first pass starts part way across, so the duration scales with the remaining
			// distance: width 200, start -50, moving right gives speed*150/200.
			t = speed * (toRight ? w.width/2 - startPos.x : startPos.x + w.width/2) / w.width; 
		}
		else
		{
			startPos.x = w.width/2 * (!toRight ? 1 : -1);
		}
		
		
		targetPosition = Vector2.zero;
		targetPosition.y = startPos.y;
		targetPosition.x = w.width/2 * (!toRight ? -1 : 1);
		
		target.localPosition = startPos;
		TweenPosition.Begin(target.gameObject, t, targetPosition).onFinishAction = OnFinish;
	}
	
	void OnFinish()
	{
		Init(false);
	}
}
