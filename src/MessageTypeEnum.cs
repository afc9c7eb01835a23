/// <summary>
/// Three message kinds ordered Nofication, Warning, Error, with Nofication as zero.
/// </summary>
public enum MessageTypeEnum
{
    Nofication,
    Warning,
    Error
}
