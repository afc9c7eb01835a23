/// <summary>
/// Static state that outlives scene loads. SaveLevel sets the loaded level and its number together,
/// with the number defaulting to -1, while OpenLevelSelect is set on its own.
/// </summary>
public static class LevelPersistent
{
    public static string LoadedLevel { get; private set; }
    public static bool OpenLevelSelect { get; set; }

    public static int LevelNumber { get; private set; }

    public static void SaveLevel(string lvl, int levelNumber = -1)
    {
        LoadedLevel = lvl;
        LevelNumber = levelNumber;
    }
}
