/*
 * Shows up to three progress points, all hidden on Awake until Init sets the count.
 */
using UnityEngine;

public class UIArtifactsProgress : MonoBehaviour
{
    public UI2DSprite spritePoint1;
    public UI2DSprite spritePoint2;
    public UI2DSprite spritePoint3;


    private void Awake()
    {
        spritePoint1.gameObject.SetActive(false);
        spritePoint2.gameObject.SetActive(false);
        spritePoint3.gameObject.SetActive(false);   
    }
    
    /// <summary>
    /// Reparents with unit scale at the origin; count 2 shows points one and two, and zero or
    /// negative hides all.
    /// </summary>
    public void Init(Transform parentTransform, int count)
    {
        transform.SetParent(parentTransform);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        
       
        spritePoint1.gameObject.SetActive(count > 0);
        spritePoint2.gameObject.SetActive(count > 1);
        spritePoint3.gameObject.SetActive(count > 2);
    }

}
