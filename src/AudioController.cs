/*
 * Plays sounds by adding a new AudioSource to its own object for each call. One-shot sources are
 * destroyed once their clip length has passed, and looping ones are kept, such as the music source
 * started in Start. Mute states are stored in preferences under separate keys for sound and music,
 * so they carry over between sessions. Muting sound walks every source on the object and skips
 * only the music source.
 */
using UnityEngine;

/// <summary>
/// Plays every sound on sources of its own, and the music on one looping source.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioClip[] clips;
    public AudioClip music;

    private AudioSource musicSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // PlayClip applies the sound-mute setting, so the music-mute setting is applied afterwards
        // and overrides it for this source.
        musicSource = PlayClip(music, 1f, 1f, true);
        musicSource.mute = Prefs.GetBool(Prefs.MUSIC_MUTED);
    }

    public AudioSource PlayClip(AudioClip clip, float volume, float pitch, bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.mute = Prefs.GetBool(Prefs.SOUND_MUTED);
        source.Play();
        // This method never destroys a looping source; the caller keeps the returned source to
        // stop it or mute it.
        if (!loop)
            Destroy(source, clip.length);
        return source;
    }

    public AudioSource PlayClip(AudioClip clip)
    {
        return PlayClip(clip, 1f, 1f, false);
    }

    public AudioSource PlayClip(string clipName, float volume, float pitch)
    {
        return PlayClip(System.Array.Find(clips, c => c.name == clipName), volume, pitch, false);
    }

    public void MuteSound()
    {
        SetSoundMuted(true);
    }

    public void UnmuteSound()
    {
        SetSoundMuted(false);
    }

    public void MuteMusic()
    {
        SetMusicMuted(true);
    }

    public void UnmuteMusic()
    {
        SetMusicMuted(false);
    }

    void SetSoundMuted(bool muted)
    {
        Prefs.SetBool(Prefs.SOUND_MUTED, muted);
        // Sources still playing take the new setting at once, and sources created later read it
        // from preferences in PlayClip.
        foreach (AudioSource source in GetComponents<AudioSource>())
        {
            if (source != musicSource)
                source.mute = muted;
        }
    }

    void SetMusicMuted(bool muted)
    {
        Prefs.SetBool(Prefs.MUSIC_MUTED, muted);
        musicSource.mute = muted;
    }
}
