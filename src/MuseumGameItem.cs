/*
 * Represents one selectable museum entry. Init copies unlock state and name and swaps in the
 * unlocked sprite; SetSelection shows the icon only on enabled entries matching the id; OnClick
 * raises a button event and the static callback.
 */
using UnityEngine;
using System;

public class MuseumGameItem : MonoBehaviour
{
    public static Action<int> onMuseumItemClick;
    
    public int id;
    
    public UI2DSprite statusIcon;

    public bool isEnable;
    
    private bool isSelected;
    
    internal string gameName = string.Empty;

    public void Init(GameInfo info)
    {
		if(info!=null)
		{
			isEnable = info.unlocked;
			gameName = info.name;
			
			if(isEnable)
			{
				statusIcon.sprite2D = ScreenMuseum.current.unlockedSprite;
			}
		}
    }

    public void SetSelection(int id)
    {
        if(isEnable)        
        {
            statusIcon.enabled = (id == this.id);
        }
    }
    
    public void OnClick()
    {
		// A null payload is passed because the button event needs no data.
		EventAggregator.CallEvent(ESlotEvent.SlotEventButtonClick, null);

        if(onMuseumItemClick!=null)
        {
            onMuseumItemClick(id);
        }
    }

}
