using UnityEngine;

/// <summary>
/// Empty component with only a constructor.
/// </summary>
public class SpinControl : MonoBehaviour
{
	public SpinControl()
	{
	}
}
