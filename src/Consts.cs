/// <summary>
/// Groups fixed scene names and one PlayerPrefs key as constants, so every caller shares one
/// spelling.
/// </summary>
public static class Consts
{
    public static class Scenes
    {
        public const string MainScene = "MainScene";
        public const string LevelScene = "Level";
        public const string CustomBattleLevel = "CustomBattle";
    }

    public static class PlayerPrefs
    {
        public const string LevelsKey = "LevelsKey";
    }
}
