/// <summary>
/// Request handler that also reports whether a wait was received, and reports a result.
/// </summary>
public interface PollingRequestHandler : RequestHandler
{
    bool waitReceived { get; }
    bool ReportResult();
}
