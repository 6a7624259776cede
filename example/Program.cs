using System;
using UnityEngine;

// Starts the game: the engine's part is done by Host (scenes built in code, frames, typed commands).
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);
        Console.WriteLine("ready: load, wait, press, click, hit, pass, net, background, screen");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            try
            {
                Console.WriteLine(Host.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        PlayerPrefs.Save();
    }
}
