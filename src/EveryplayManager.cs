/*
 * Singleton with no working features: Awake sets isSupported to false, recording and paused always
 * report false, and the show, sharing, playback and save-me video calls have empty bodies.
 */
using System;

public class EveryplayManager : MySingletonMonoBehaviour<EveryplayManager> {
	public static Action onUploadStarted;
	public static Action onUploadCompleted;
	
    public bool isSupported { get; private set; }
    public bool isRecording { get { return false; } }
    public bool isPaused { get { return false; } }
	
	protected override void Awake()
	{
		base.Awake();
		
		this.isSupported = false;
	}
	
	public void Show(bool feed = false )
	{
	}
	
	public void ShowSharingModal()
	{
	}
	
	public void PlayLastRecording()
	{
	}

    public void SaveMeVideoBegan()
    {
    }

    public void SaveMeVideoEnded()
    {
    }
}
