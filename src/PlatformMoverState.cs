/// <summary>
/// Two waiting states and two moving states; WaitingAtStart is the default value.
/// </summary>
public enum PlatformMoverState
{
    WaitingAtStart,
    WaitingAtDestination,
    MovingTo,
    MovingFrom
}
