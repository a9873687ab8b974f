/*
 * Each frame sets the x position to the scroll view's x times paralaxCoeff, for example -200
 * becomes -100.
 */
using UnityEngine;

public class UIParalaxLayer : MonoBehaviour
{
    public UIScrollView parenLayer;
    public float paralaxCoeff = 0.5f;

    void Update()
    {
        Vector3 localPos = transform.localPosition;
        localPos.x = parenLayer.transform.localPosition.x * paralaxCoeff;
        transform.localPosition = localPos;
    }
}
