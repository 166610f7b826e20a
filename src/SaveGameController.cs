/*
 * Loads the save in Awake and writes it in SaveGame as indented JSON in Unity's persistent data
 * folder, next to a base64 SHA-256 of that exact text in a second file. Loading recomputes the
 * hash, and a missing or different hash file sets Hacked. Once Hacked is set it is never cleared,
 * so every later save is skipped, yet the loaded data is still used. Only the first instance
 * loads; a duplicate destroys itself before reaching LoadGame.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[DisallowMultipleComponent]
public class SaveGameController : MonoBehaviour
{
    public static SaveGameController Instance;

    [SerializeField] private string _saveFileName = "SaveGame.json";
    [SerializeField] private string _hashFileName = "SaveGame.hash";

    private SaveGameData _saveGameData;
    private bool _hacked;

    public SaveGameData SaveGameData { get { return _saveGameData; } private set { _saveGameData = value; } }
    public bool Hacked { get { return _hacked; } private set { _hacked = value; } }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }

        LoadGame();
    }

    // A save whose text no longer matches the hash written with it was edited by hand.
    private void LoadGame()
    {
        string savePath = Path.Combine(Application.persistentDataPath, _saveFileName);
        string hashPath = Path.Combine(Application.persistentDataPath, _hashFileName);
        if (!File.Exists(savePath))
        {
            // With no save file, the constructor's defaults are used, Hacked stays false, and
            // nothing is written until SaveGame.
            _saveGameData = new SaveGameData();
            return;
        }

        string json = File.ReadAllText(savePath);
        _hacked = !File.Exists(hashPath) || File.ReadAllText(hashPath) != Hash(json);
        _saveGameData = JsonUtility.FromJson<SaveGameData>(json);
    }

    public void SaveGame()
    {
        if (_hacked)
        {
            return; // Keep the edited file as it is until the original is put back.
        }

        string json = JsonUtility.ToJson(_saveGameData, true);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, _saveFileName), json);
        // The hash is taken of the same json string written above, so the next load compares like
        // with like.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, _hashFileName), Hash(json));
    }

    private static string Hash(string text)
    {
        using (SHA256 sha256 = SHA256.Create())
        {
            return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }
    }
}
