/*
 * Decides which music plays and when, handing the playback itself to the MusicPlayer on the same
 * object. Events subscribed in Start and removed in OnDestroy drive it: the end of Main's start
 * plays the current id, leaving Idle for Playing swaps menu music for game music, reaching the
 * home screen restarts with menu music, and the music setting plays or stops. Every start goes
 * through Play, which respects Settings.musicOn.
 */
using UnityEngine;

[RequireComponent(typeof(MusicPlayer))]
public class MusicController : MonoBehaviour
{
	static MusicController _instance;
	public static MusicController instance { get { return _instance; } }

	MusicPlayer _player;

	/// <summary>
	/// Holds the enum's default value until a state transition or screen change sets it;
	/// onMainStartDone plays whatever it holds at that moment.
	/// </summary>
	AudioClipId _id; // Music

	void Awake ()
	{
		_instance = this;

        _player = GetComponent<MusicPlayer>();
	}

	void Start ()
	{
		// Subscribing in Start means events raised before this Start runs are not received.
		Main.onStartDone += onMainStartDone;
        GameStateManager.onGameStateTransition += OnGameStateTransition;
        UI.onChangeScreenBegan += OnChangeScreenBegan;
        Settings.onSet += OnSettingSet;
	}

	void OnDestroy()
	{
		Main.onStartDone -= onMainStartDone;
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		UI.onChangeScreenBegan -= OnChangeScreenBegan;
		Settings.onSet -= OnSettingSet;
	}

    void onMainStartDone()
    {
        Play();
    }

    void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition) {
            case GameStateTransition.Idle_To_Playing:
                // Replay the music clip
                if (_id == AudioClipId.MenuMusic) {
                    Stop();
                    _id = AudioClipId.GameMusic;
                    Play();
                }
                break;
            case GameStateTransition.Playing_To_Paused:
                break;
            case GameStateTransition.Resuming_To_Playing:
                break;
            case GameStateTransition.Playing_To_Ended:
            case GameStateTransition.SaveMe_To_Ended:
                break;
            case GameStateTransition.Ended_To_Idle:
                break;
        }
    }

    void OnChangeScreenBegan(UIScreen fromScreen, UIScreen toScreen)
    {
        if (toScreen == UI.instance.homeScreen) {
            // Stop must come first because Play does nothing while a track is playing; without it
            // the old track would keep going.
            Stop();
            _id = AudioClipId.MenuMusic;
            Play();
        }
    }

    void OnSettingSet(SettingType type)
    {
        switch (type) {
            case SettingType.Music:
                if (Settings.instance.musicOn) {
                    Play();
                } else {
                    Stop();
                }
                break;
        }
    }

	void Play()
	{
        // Does nothing when music is off or already playing, so a running track is never
        // restarted; changing tracks needs Stop first.
        if (Settings.instance.musicOn && !_player.isPlaying) {
            _player.Play(_id);
        }
	}

    void Pause()
    {
        if (Settings.instance.musicOn && _player.isPlaying) {
            _player.Pause();
        }
    }

    void Resume()
    {
        if (Settings.instance.musicOn && !_player.isPlaying) {
            _player.Resume();
        }
    }

    void Stop()
    {
        // Ignores the music setting, so turning music off always silences it.
        if (_player.isPlaying) {
            _player.Stop();
        }
    }

    // Used by "adBehaviour"
    public void Mute()
    { 
        // Playback keeps running silently, so isPlaying stays true and Play will not restart the
        // track while muted.
        _player.Mute();
    }

    // Used by "adBehaviour"
    public void Unmute()
    {
        _player.Unmute();
    }
}
