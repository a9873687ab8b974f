using UnityEngine;

/// <summary>
/// A collider over the whole screen that blocks input while it is shown.
/// </summary>
public class Transition : MonoBehaviour
{
	static Transition current;

	public GameObject lockCollider;

	public static bool locked
	{
		get { return current != null && current.lockCollider.activeSelf; }
	}

	void Awake()
	{
		current = this;
	}

	public static void SetLockCollider(bool value)
	{
		if (current != null)
			current.lockCollider.SetActive(value);
	}
}
