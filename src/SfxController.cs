using UnityEngine;

/// <summary>
/// Plays sound effects through this object's AudioSource, unless sound effects are switched off
/// in Settings.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SfxController : MonoBehaviour
{
	private static SfxController _instance;
	public static SfxController instance
	{
		get { return _instance; }
	}

	AudioSource _audioSource;

	void Awake()
	{
		_instance = this;
		_audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		_audioSource.playOnAwake = false;
		_audioSource.loop = false;
	}

	public void PlayOneShot(AudioClipId id)
	{
		if (Settings.instance != null && !Settings.instance.sfxOn)
		{
			return;
		}

		// A mapping with no clips gives null: nothing to play.
		AudioClip clip = AudioClips.instance.GetClip(id);
		if (clip != null)
		{
			_audioSource.PlayOneShot(clip);
		}
	}
}
