// The host's loop: loads the built scene, then runs one typed command at a time and reports what the
// game logged and where it stands. The example program and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the built game one typed command at a time. The constructor clears any earlier scene,
/// hooks Unity's log, builds and loads the scene and runs one frame. Each action in Execute
/// advances the engine a fixed time through Run. While frames run, Run adds changed watched texts
/// and OnLog adds log messages to one shared list, which TakeLog drains. Dispose unhooks the log
/// and unloads the engine.
/// </summary>
public sealed class GameHost : IDisposable
{
    // A tap, a key press or a call takes this long: enough for a screen to finish sliding in.
    private const float ActionSeconds = 0.3f;

    // Texts a player reads off the screen, reported when they change.
    private static readonly string[] WatchedTexts = { "Countdown(Clone)", "InformationDisplayText", "ConfirmTitle", "ConfirmContent",
        "InfoTitle", "InfoContent", "GameOverScore", "GameOverHighScore", "GameName", "BannerAd", "InterstitialAd" };

    /// <summary>
    /// OnLog and Run append here and TakeLog empties it, so lines stay in the order they happened.
    /// </summary>
    private readonly List<string> _log = new List<string>();
    /// <summary>
    /// Last text seen per label, so Run logs a label only when its text changes.
    /// </summary>
    private readonly Dictionary<TMP_Text, string> _shownTexts = new Dictionary<TMP_Text, string>();

    /// <summary>
    /// Unloading first removes a scene left by an earlier host, and subscribing before Build
    /// captures messages logged while building and loading.
    /// </summary>
    public GameHost(SceneSettings settings)
    {
        EngineHost.Unload();
        Application.logMessageReceived += OnLog;
        SceneBuilder.Build(settings);
        EngineHost.Load();
        EngineHost.Frame();
    }

    public bool Quit
    {
        get { return EngineHost.QuitRequested; }
    }

    // Everything logged since the last call.
    public List<string> TakeLog()
    {
        List<string> lines = _log.ToList();
        _log.Clear();
        return lines;
    }

    /// <summary>
    /// Returns null on success or a message to print. The switch key joins the verb and the word
    /// count, so "set MusicVolume 0.5" becomes "set/3". A wrong word count falls through to the
    /// unknown-command message, and a value that isn't a number makes float.Parse throw out of this
    /// method.
    /// </summary>
    public string Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        switch (words[0] + "/" + words.Length)
        {
            case "click/2":
                return Click(words[1]);
            case "set/3":
                Slider slider = Find<Slider>(words[1]);
                if (slider == null)
                {
                    return "No slider named " + words[1];
                }
                slider.value = Number(words[2]);
                Run(ActionSeconds);
                return null;
            case "touch/4":
                // X and Y are fractions of the screen, so "touch 0.5 0.25 0.2" on a 1920x1080
                // screen touches (960, 270) for 0.2 seconds, and the frames run for that long.
                Input.SimulateTouch(new Vector2(Number(words[1]) * UnityEngine.Screen.width, Number(words[2]) * UnityEngine.Screen.height), Number(words[3]));
                Run(Number(words[3]));
                return null;
            case "key/2":
                if (words[1] != "escape")
                {
                    return "Unknown key " + words[1] + " (keys: escape)";
                }
                Input.SimulateKeyDown(KeyCode.Escape);
                Run(ActionSeconds);
                return null;
            case "wait/2":
                Run(Number(words[1]));
                return null;
        }
        // call takes any number of trailing arguments, so it is matched after the fixed-length
        // cases.
        if (words[0] == "call" && words.Length >= 3)
        {
            return Call(words[1], words[2], words.Skip(3).ToArray());
        }
        return "Unknown command: " + line + " (commands: click NAME, set NAME VALUE, touch X Y SECONDS, key escape, wait SECONDS, call OBJECT METHOD [ARGS], quit)";
    }

    // Active UI, UI stack, score, high score, coins and time scale.
    public string Status()
    {
        UIController uiController = UnityEngine.Object.FindObjectOfType<UIController>();
        SaveGameData save = SaveGameController.Instance.SaveGameData;
        // InvariantCulture keeps the time scale's decimal point a dot; the UI stack is joined with
        // " > " in reverse of its own enumeration order.
        return string.Format(CultureInfo.InvariantCulture, "[{0}] stack: {1} | score {2} | high score {3} | coins {4} | time scale {5}",
            uiController.ActiveUI, string.Join(" > ", uiController.UIStack.Reverse()), save.Score, save.HighScore, save.Coin, Time.timeScale);
    }

    public T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    private string Click(string name)
    {
        Button button = Find<Button>(name);
        Toggle toggle = Find<Toggle>(name);
        if (button == null && toggle == null)
        {
            return "No button or toggle named " + name;
        }
        Transform transform = button != null ? button.transform : toggle.transform;
        // An object is treated as off screen when its position lies beyond the screen size on
        // either axis or its x scale is zero.
        if (Math.Abs(transform.position.x) > UnityEngine.Screen.width || Math.Abs(transform.position.y) > UnityEngine.Screen.height || transform.lossyScale.x == 0)
        {
            return name + " is not on screen";
        }
        bool clicked = button != null ? button.Click() : toggle.Click();
        Run(ActionSeconds);
        return clicked ? null : name + " can't be clicked now";
    }

    // Calls a public method on a script of the named object (an inspector button or a public call).
    private string Call(string objectName, string methodName, string[] arguments)
    {
        GameObject gameObject = GameObject.Find(objectName);
        if (gameObject == null)
        {
            return "No object named " + objectName;
        }
        // Components are searched in order, and the first public method with that name and
        // parameter count is used, including inherited or static ones; overloads that differ only
        // in parameter types can't be told apart.
        foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Length);
            if (method != null)
            {
                object[] values = method.GetParameters()
                    .Select((p, i) => Convert.ChangeType(arguments[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                try
                {
                    method.Invoke(behaviour, values);
                }
                catch (TargetInvocationException exception)
                {
                    // An exception inside the game's method is logged like any other, and the call
                    // still counts as done.
                    Debug.LogException(exception.InnerException);
                }
                Run(ActionSeconds);
                return null;
            }
        }
        return "No public method " + methodName + " with " + arguments.Length + " argument(s) on " + objectName;
    }

    public void Run(float seconds)
    {
        // The loop re-checks Quit before each frame, so a quit stops it early. Math.Round uses
        // banker's rounding. With 0.02-second frames, 0.3 seconds runs 15 frames, and a wait
        // shorter than half a frame runs none.
        for (int frame = 0; frame < Math.Round(seconds / EngineHost.FrameTime) && !Quit; frame++)
        {
            EngineHost.Frame();
            // A text destroyed this frame (the countdown's GO!) is still read once.
            foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => WatchedTexts.Contains(t.name)).Union(_shownTexts.Keys.ToList()))
            {
                string shown;
                // Logs a text when it is new or changed, but never an empty one; "(Clone)" is
                // dropped, so the countdown logs as "Countdown: " and its text.
                if ((!_shownTexts.TryGetValue(text, out shown) || shown != text.text) && text.text != "")
                {
                    _log.Add(text.name.Replace("(Clone)", "") + ": " + text.text);
                }
                _shownTexts[text] = text.text;
                if (text == null)
                {
                    // Unity's null check is true for a destroyed component, so its entry is
                    // dropped after this last read.
                    _shownTexts.Remove(text);
                }
            }
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        // Plain messages stay as they are; warnings, errors and exceptions get their type as a
        // prefix, as in "Warning: ...".
        _log.Add(type == LogType.Log ? condition : type + ": " + condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineHost.Unload();
    }
}
