using UnityEngine;

/// <summary>
/// Placeholder component with no behaviour.
/// </summary>
public class WheelControl : MonoBehaviour
{
	public WheelControl()
	{
	}
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
