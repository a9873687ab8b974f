using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side panels that open one at a time: while one is shown the others of the group step aside.
/// </summary>
public class GamePanelGroup : MonoBehaviour
{
	public List<GameObject> panels = new List<GameObject>();

	public void Show(GameObject owner)
	{
		foreach (GameObject p in panels)
			if (p.transform.parent != owner.transform)
				p.SetActive(false);
	}

	public void Hide(GameObject panel)
	{
		foreach (GameObject p in panels)
			p.SetActive(true);
	}
}
