using UnityEngine;

public abstract class ScreenBase : MonoBehaviour
{
    public Canvas canvas;

    public UIRoot currentRoot;

    public static ScreenBase currentScreen;

    /// <summary>
    /// Registers this screen as current before the subclass hook runs, then frees unused assets.
    /// </summary>
    void Awake()
    {
        currentScreen = this;
        OnAwake();
        Resources.UnloadUnusedAssets();
    }
    
    public virtual void OnAwake(){}
    
    public virtual void OnBackPress()
    {
    }
}
