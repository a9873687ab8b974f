/// <summary>
/// Shown on the fifth failure of a request in a row; its retry puts the request back in the queue.
/// </summary>
public class InternetErrorDialog : DialogBase
{
    public void OnRetryClick()
    {
        GameServer.current.OnRetry((RequestData)data["request"]);
        CloseDialog();
    }
}
