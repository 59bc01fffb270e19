// The console host: `--prefs FILE` keeps PlayerPrefs in that file, `--free` runs the Free build.
// Reads commands on stdin, one a line (tap, hold, fingers, key, wait, show), prints on stdout.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = null;
        bool free = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--free") free = true;
            else
            {
                Console.Error.WriteLine("usage: Example [--prefs FILE] [--free] < commands");
                return 2;
            }
        }
        ExampleRunner runner = new ExampleRunner(prefs, free);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(runner.Execute(line));
        PlayerPrefs.Save(); // as Unity does when the application quits
        return 0;
    }
}
