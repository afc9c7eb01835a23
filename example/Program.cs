using System;

/// <summary>
/// Starts the game in MainScene and reads one command a line from standard input until it ends or the
/// game quits. The first argument is the path of the saved progress file (default playerprefs.json).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host(args.Length > 0 ? args[0] : "playerprefs.json", Console.Out);
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
            host.Execute(line);
    }
}
