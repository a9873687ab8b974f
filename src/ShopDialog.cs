/// <summary>
/// Lists the packets it was shown with; a packet's button buys it.
/// </summary>
public class ShopDialog : DialogBase
{
    public void OnPacketClick(string packet)
    {
        PriceManager.Buy(packet);
    }
}
