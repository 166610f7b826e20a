using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a fresh scene built by the example's scene builder, with its own save folder.
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();
    protected GameHost Host;

    protected GameTest()
    {
        Launch();
    }

    // Port 9 has no feed: the ads fall back to the AdMob stand-in.
    protected void Launch(bool offline = false, string feedUrl = "http://127.0.0.1:9/?p=u&d=")
    {
        if (Host != null)
        {
            Host.Dispose();
        }
        Log.Clear();
        UnityEngine.Random.InitState(7);
        Host = new GameHost(new SceneSettings { SaveFolder = SaveFolder, Offline = offline, FeedUrl = feedUrl });
        Log.AddRange(Host.TakeLog());
    }

    // Runs commands as typed into the example; each must be understood and possible.
    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            string answer = Host.Execute(command);
            Log.AddRange(Host.TakeLog());
            Assert.True(answer == null, command + ": " + answer);
        }
    }

    protected void StartRun()
    {
        Do("click Play", "click TutorialOk", "wait 3.2");
        Assert.Equal(UIController.UIType.Game, UI.ActiveUI);
        Assert.Equal(1f, Time.timeScale);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected T Named<T>(string name) where T : Component
    {
        return Host.Find<T>(name);
    }

    protected static SaveGameData Save
    {
        get { return SaveGameController.Instance.SaveGameData; }
    }

    protected static UIController UI
    {
        get { return Find<UIController>(); }
    }

    protected string SavePath
    {
        get { return Path.Combine(SaveFolder, "SaveGame.json"); }
    }

    // The save game as written to its file.
    protected SaveGameData SavedFile
    {
        get { return JsonUtility.FromJson<SaveGameData>(File.ReadAllText(SavePath)); }
    }

    protected bool Logged(string text)
    {
        return Log.Any(line => line.Contains(text));
    }

    public void Dispose()
    {
        Host.Dispose();
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
    }
}
