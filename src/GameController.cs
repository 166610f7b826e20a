/*
 * Persistent singleton holding services used across scenes: play and game-over counters, frame
 * rate and multi-touch setup, pausing through Time.timeScale and vibration gated by saved
 * settings. It also runs a one-at-a-time camera shake, a network check and screenshot capture with
 * Android sharing. The first instance survives scene loads and later copies destroy themselves in
 * Awake, so callers reach it through Instance.
 */
using DG.Tweening;
using System;
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;

[DisallowMultipleComponent]
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    /// <summary>
    /// The counters are serialized so they show in the inspector; nothing here writes them to disk.
    /// </summary>
    [SerializeField] private int _gamePlayCounter;
    [SerializeField] private int _gameOverCounter;
    
    [TitleGroup("Store Page Info", null, TitleAlignments.Left)]
    [SerializeField] private string _androidURL;
    [SerializeField] private string _iOSURL;

    private bool _shakingCamera;

    [TitleGroup("General Game Info", null, TitleAlignments.Left)]
    [SerializeField] private TargetFrameRateType _targetFrameRate = TargetFrameRateType.SixtyFramesPerSecond;
    [SerializeField] private bool _multiTouchEnabled = true;
    
    public int GamePlayCounter { get { return _gamePlayCounter; } private set { _gamePlayCounter = value; } }
    public int GameOverCounter { get { return _gameOverCounter; } private set { _gameOverCounter = value; } }
    public string AndroidURL { get { return _androidURL; } private set { _androidURL = value; } }
    public string IOSURL { get { return _iOSURL; } private set { _iOSURL = value; } }
    
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Keeps the root GameObject holding this component alive across scene loads.
            DontDestroyOnLoad(this);
        }
        else if(this != Instance)
        {
            // A later duplicate removes its own GameObject and returns, so nothing else in Awake
            // runs for it.
            Destroy(gameObject);
            return;
        }
    }
    
    private void Start()
    {
        // Thirty fps pairs the target with vSyncCount 2, one frame every second vertical blank.
        // Sixty turns vSync off so targetFrameRate governs. Uncapped leaves both settings as they
        // are.
        if (_targetFrameRate == TargetFrameRateType.ThirtyFramesPerSecond)
        {
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 2;
        }
        else if (_targetFrameRate == TargetFrameRateType.SixtyFramesPerSecond)
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 0;
        }

        Input.multiTouchEnabled = _multiTouchEnabled;
    }
    
    public void IncrementGamePlayCounter()
    {
        _gamePlayCounter++;
        // Starting a new play resets the saved score, which Platform reads to scale the chance of
        // spawning an obstacle.
        SaveGameController.Instance.SaveGameData.Score = 0;
    }

    public void IncrementGameOverCounter()
    {
        _gameOverCounter++;
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;        
    }

    public void Vibrate()
    {
        if (SaveGameController.Instance.SaveGameData.VibrateOn)
        {
            Handheld.Vibrate();
        }
    }

    public void ShakeCamera(float duration, float strength, int vibrato, float randomness)
    {
        // _shakingCamera stays true until DOTween's OnComplete calls DoneShaking, so overlapping
        // requests are dropped rather than stacked.
        if (_shakingCamera)
            return;
        _shakingCamera = true;
        Camera mainCamera = Camera.main;
        mainCamera.DOShakePosition(duration, strength, vibrato, randomness).OnComplete(DoneShaking);
    }

    private void DoneShaking()
    {
        _shakingCamera = false;
    }

    public bool CheckInternetAvailability()
    {
        // Reachability only reports that a network route exists, not that a request will succeed.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void TakeScreenshot()
    {
        int width = Screen.width;
        int height = Screen.height;
        Camera camera = Camera.main;
        // Renders the main camera once into an offscreen texture with a 24-bit depth buffer. The
        // pixels are read from there, because ReadPixels copies from the active RenderTexture.
        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        camera.targetTexture = renderTexture;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        camera.Render();
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Clearing targetTexture and the active texture sends the camera back to the screen before
        // the temporary objects are destroyed.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);
        string filePath = Path.Combine(Application.persistentDataPath, "Screenshot.png");
        // Each call overwrites the same Screenshot.png in persistentDataPath, which
        // TakeScreenshotAndShare then attaches.
        File.WriteAllBytes(filePath, bytes);
    }

    public void TakeScreenshotAndShare()
    {
        string sharingMessage = "Check this out!\n";
        string filePath = Path.Combine(Application.persistentDataPath, "Screenshot.png");

        TakeScreenshot();

        // Builds an ACTION_SEND intent that carries the PNG as a file URI, the message with the
        // Android store URL and the product name as subject. It starts the intent from Unity's
        // current activity.
        if (Application.platform == RuntimePlatform.Android)
        {
            string additionalMessage = "Try the game on play store at:\n" + _androidURL;
            string subject = Application.productName;
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), sharingMessage + additionalMessage);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS only an error is logged; on other platforms the screenshot is saved and
            // nothing is shared.
            Debug.LogError("Sharing not implemented for iOS yet...");
        }
    }

    public void CheckStorePageURLsBeforePublish()
    {
        // Null or empty store URLs are only logged as errors; nothing here stops a build.
        if (StringExtension.IsNullOrEmpty(_androidURL))
        {
            Debug.LogError("Build Error - Android store page URL not setup properly.\nWill fail android publish build.");
        }

        if (StringExtension.IsNullOrEmpty(_iOSURL))
        {
            Debug.LogError("Build Error - iOS store page URL not setup properly.\nWill fail iOS publish build.");
        }
    }

    public enum TargetFrameRateType
    {
        Uncapped = 0,
        ThirtyFramesPerSecond = 1,
        SixtyFramesPerSecond = 2
    }
}
