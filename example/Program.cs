// The example host: builds and loads the game's scene, then plays it from commands typed one a line.
// Usage: mono Example.exe [SAVE_FOLDER]   (./save by default)
// Environment: OFFLINE=1 plays with the device offline; AD_FEED_URL points the custom ad feed elsewhere.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        var settings = new SceneSettings { SaveFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "save") };
        string offline = Environment.GetEnvironmentVariable("OFFLINE");
        settings.Offline = !string.IsNullOrEmpty(offline) && offline != "0";
        string feedUrl = Environment.GetEnvironmentVariable("AD_FEED_URL");
        if (!string.IsNullOrEmpty(feedUrl))
        {
            settings.FeedUrl = feedUrl;
        }

        using (var host = new GameHost(settings))
        {
            Report(host, null);
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Report(host, host.Execute(line));
            }
        }
        return 0;
    }

    private static void Report(GameHost host, string answer)
    {
        foreach (string line in host.TakeLog())
        {
            Console.WriteLine("  " + line);
        }
        if (answer != null)
        {
            Console.WriteLine(answer);
        }
        Console.WriteLine(host.Status());
    }
}
