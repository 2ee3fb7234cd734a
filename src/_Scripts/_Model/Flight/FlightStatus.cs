/// <summary>
/// Pairs a flight status message with its severity; the constructor fills both public fields.
/// </summary>
public class FlightStatus
{
    public string statusMessage;
    public Enums.MessageSeverity statusSeverity;

    public FlightStatus(string statusMessage, Enums.MessageSeverity statusSeverity)
    {
        this.statusMessage = statusMessage;
        this.statusSeverity = statusSeverity;
    }
}
