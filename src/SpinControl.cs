using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class SpinControl : MonoBehaviour
{
}
