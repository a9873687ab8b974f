/*
 * A Unity component with empty Start and Update hooks.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
