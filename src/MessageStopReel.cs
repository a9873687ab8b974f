/// <summary>
/// Event message that carries the UIReel it concerns, set by the constructor.
/// </summary>
public class MessageStopReel : EventMessage
{
    public UIReel reel;

    public MessageStopReel(UIReel reel)
    {
        this.reel = reel;
    }
}
