/*
 * Thin wrapper over the required AudioSource. Start sets it to loop at half volume without playing
 * on awake, and Play fetches the clip for an id from AudioClips before starting.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    AudioSource _audioSource;

    public bool isPlaying
    {
        get { return _audioSource.isPlaying; }
    }

    void Awake ()
    {
        _audioSource = GetComponent<AudioSource>();
    }

	void Start ()
	{
	    _audioSource.playOnAwake = false;
		_audioSource.loop = true;
		_audioSource.volume = 0.5f;
	}

    public void Play(AudioClipId id)
    {
		AudioClip clip = null;
		clip = AudioClips.instance.GetClip(id);
		AudioClip curClip = _audioSource.clip;
		if (clip != curClip) _audioSource.clip = clip;
        // Called on every Play, so the source starts the clip from its beginning even when the
        // clip is unchanged.
        _audioSource.Play();
    }

    public void Stop()
    {
        _audioSource.Stop();
    }

    public void Pause()
    {
        _audioSource.Pause();
    }

    public void Resume()
    {
        // After Pause this continues from the paused position; after Stop it starts the clip over.
        _audioSource.Play();
    }

    public void Mute()
    { 
        _audioSource.mute = true;
    }

    public void Unmute()
    { 
        _audioSource.mute = false;
    }
}
