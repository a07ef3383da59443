// Stand-in for the Android phone itself: starts the app and reads the user's commands from standard input.
using System;
using System.Reflection;
using Plugin.Settings;
using Xamarin.Forms.Platform.Android;

static class Program
{
    /// <summary>dotnet run --project stubs/Device -- [--boot] [--pref KEY=VALUE]...</summary>
    static void Main(string[] args)
    {
        bool boot = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--boot")
            {
                boot = true;
            }
            else if (args[i] == "--pref" && i + 1 < args.Length)
            {
                var pair = args[++i].Split('=', 2);
                CrossSettings.Current.AddOrUpdateValue(pair[0], pair[1]);
            }
        }
        Console.Write(Phone.Start(Assembly.Load("WelviVanDroid"), boot));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Console.Write(Phone.Do(line));
            }
        }
    }
}
