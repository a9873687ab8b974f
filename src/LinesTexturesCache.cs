/*
 * Holds a list of line sprites and publishes the most recently awakened instance, also in edit
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LinesTexturesCache : MonoBehaviour
{
    public List<Sprite> cache = new List<Sprite>();

    public static LinesTexturesCache current;

    void Awake()
    {
        current = this;
    }
}
