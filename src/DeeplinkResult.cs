/// <summary>
/// Holds a deep-link method name and a status string parsed into a private enum; Enum.Parse throws
/// on unknown names.
/// </summary>
public class DeeplinkResult
{
    private string method;  // Method / Action

    private enum DeepLinkStatus
    {
        successful = 0,
        failed = 1,
        registered = 2
    }

    private DeepLinkStatus status;

    public DeeplinkResult(string method, string status)
    {
        this.method = method;
        this.status = (DeepLinkStatus)System.Enum.Parse(typeof(DeepLinkStatus), status);
    }
}
