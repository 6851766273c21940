/// <summary>
/// One message for EventSystem: eventName names the receiver (a mole's object name), data and
/// dataAlt carry what the sender adds (weapon name, shot origin).
/// </summary>
public struct EventData
{
    public string eventName;
    public object data;
    public object dataAlt;
}
