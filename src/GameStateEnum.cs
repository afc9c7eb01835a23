/// <summary>
/// Two game phases, Deployment and Battle; Deployment is the default value.
/// </summary>
public enum GameStateEnum
{
    Deployment,
    Battle
}
