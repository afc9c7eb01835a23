/*
 * Declares three scene identifiers in the Gamestrap namespace, with MainMenu as zero.
 */
namespace Gamestrap
{
    public enum ESceneNames
    {
        MainMenu,
        Levels,
        Gameplay
    }
}
