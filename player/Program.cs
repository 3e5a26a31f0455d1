// The player: registers the levels, loads "LearningHouse", and feeds typed commands to the engine stand-in.
//   dotnet run --project player [seed]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] inArgs)
    {
        int seed;
        // A first argument that is not an integer is ignored, so "x" or no argument leaves the
        // random generator as it starts.
        if (inArgs.Length > 0 && int.TryParse(inArgs[0], out seed))
            UnityEngine.Random.InitState(seed);
        string prefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        PlayerPrefs.LoadFile(prefsFile);
        Levels.RegisterAll();
        if (Host.HasLevel(Levels.First))
            Application.LoadLevel(Levels.First);
        else
            Console.WriteLine("No level is registered: there is nothing to show yet.");

        Commands commands = new Commands(Console.Out);
        commands.Settle();
        string line;
        // The loop stops when a command has called Application.Quit, which sets isQuitting, or
        // when standard input ends and ReadLine gives null.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            commands.Run(line);
            // The prefs are written after each command, so a command's changes are on disk before
            // the next line is read.
            PlayerPrefs.SaveFile(prefsFile);
        }
        // Saves once more on leaving, which covers a run in which no command was read.
        PlayerPrefs.SaveFile(prefsFile);
        return 0;
    }
}
