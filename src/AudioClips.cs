/*
 * Maps each AudioClipId to a set of clips through a lookup table indexed by the id's integer value
 * and built in Awake. GetClip returns the single clip, or a random one when several are set.
 */
using System;
using UnityEngine;
using Toolbox;

public class AudioClips : MonoBehaviour
{
	public static AudioClips instance { get; private set; }

	public ClipMapping[] mappings;

	ClipMapping[] _lut;

	void Awake()
	{
		instance = this;

		// 1st step -> init Music/SFX list of AudioClipId
		// 2nd step -> for one or more game object -> AddSound/AddMusic
		_lut = new ClipMapping[mappings.Length];
		foreach (var mapping in mappings) {
			int i = (int)mapping.id;
			_lut[i] = mapping;
		}
	}

    // Updates the mappings' names to give us a list of sensible names up top rather than just the clip id.
    void OnValidate()
    {
		if (mappings != null)
		{
        	foreach (var mapping in mappings) {
            	mapping.name = mapping.id.ToString();
        	}
		}
    }

	public AudioClip GetClip (AudioClipId id)
	{
		AudioClip clip = null;

		int i = (int)id;
		ClipMapping mapping = _lut[i];
		// An empty clip array returns null.
		if (mapping.audioClips.Length == 1) {
			clip = mapping.audioClips[0];
		} else if (mapping.audioClips.Length > 1) {
			clip = mapping.audioClips.RandomElement();
		}
		return clip;
	}

	public AudioClip GetClip(string clipName)
	{
		return null;
	}

	[System.Serializable]
	public class ClipMapping
	{
		[HideInInspector]
		public string name;

		public AudioClipId id;
		public AudioClip[] audioClips;
	}
}
