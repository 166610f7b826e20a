/*
 * Keeps one audio component alive across scene loads: the first instance becomes the static
 * Instance and survives loads, and any later copy destroys its own GameObject. At Start it loops
 * the background music clip on one source. The Play methods fire one-shot effects on a second
 * source, so effects can overlap without cutting off the music. Each source's volume is set
 * separately.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AudioController : MonoBehaviour
{
    public static AudioController Instance;

    [SerializeField] private AudioSource _backgroundMusicAudioSource;
    [SerializeField] private AudioSource _soundEffectsAudioSource;
    [SerializeField] private AudioClip _backgroundMusicAudioClip;
    [SerializeField] private AudioClip _buttonClickAudioClip;
    [SerializeField] private AudioClip _jumpAudioClip;
    [SerializeField] private AudioClip _slideAudioClip;
    [SerializeField] private AudioClip _coinAudioClip;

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
    }

    private void Start()
    {
        _backgroundMusicAudioSource.clip = _backgroundMusicAudioClip;
        _backgroundMusicAudioSource.loop = true;
        _backgroundMusicAudioSource.Play();
    }

    public void PlayButtonClickSoundEffect()
    {
        _soundEffectsAudioSource.PlayOneShot(_buttonClickAudioClip);
    }

    public void PlayJumpSoundEffect()
    {
        _soundEffectsAudioSource.PlayOneShot(_jumpAudioClip);
    }

    public void PlaySlideSoundEffect()
    {
        _soundEffectsAudioSource.PlayOneShot(_slideAudioClip);
    }

    public void PlayCoinSoundEffect()
    {
        _soundEffectsAudioSource.PlayOneShot(_coinAudioClip);
    }

    public void SetBackgroundMusicVolume(float volume)
    {
        // AudioSource volume runs from 0 (silent) to 1 (full).
        _backgroundMusicAudioSource.volume = volume;
    }

    public void SetSoundEffectsVolume(float volume)
    {
        _soundEffectsAudioSource.volume = volume;
    }
}
