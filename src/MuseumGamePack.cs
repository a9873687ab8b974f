/*
 * Holds four artifact sprites with matching descriptions, which MuseumExposition shows or hides by
 * progress. Each numbered click handler opens the artifact description dialog with its own text.
 */
using UnityEngine;
using System.Collections.Generic;

public class MuseumGamePack : MonoBehaviour
{
    public UI2DSprite artifact1;
    public UI2DSprite artifact2;
    public UI2DSprite artifact3;
    public UI2DSprite artifact4;

    /// <summary>
    /// The descriptions are edited in the inspector as six-line text boxes, with spacing above the
    /// first.
    /// </summary>
    [TextArea(6, 6)][Space(10)]
    public string descr1;
    [TextArea(6, 6)]
    public string descr2;
    [TextArea(6, 6)]
    public string descr3;
    [TextArea(6, 6)]
    public string descr4;

    void Start()
    {
    }
    
    public void OnW1_Click()
    {
        ShowDialog(descr1);
    }

    public void OnW2_Click()
    {
        ShowDialog(descr2);
    }
    
    public void OnW3_Click()
    {
        ShowDialog(descr3);
    }
    
    public void OnW4_Click()
    {
        ShowDialog(descr4);
    }

    private void ShowDialog(string descr)
    {
        // The dialog reads the text under the "descr" key.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("descr", descr);
            
        DialogManager.ShowDialog(EDialogType.ArtifactDescriptionDialog, data);
    }
    
}
