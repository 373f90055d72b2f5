/*
 * Plays clips as one-shots on this object's AudioSource, adding one in Start if none exists.
 * PlayAudioClip relies on Start having run first.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	AudioSource audio_source;

	void Start ()
	{
	    if (GetComponent<AudioSource>() == null)
		{
			gameObject.AddComponent<AudioSource>();
			audio_source = gameObject.GetComponent<AudioSource>();
		}
		if (audio_source == null)
		{
			audio_source = GetComponent<AudioSource>();
		}
	}

	public void PlayAudioClip(AudioClip _sound)
	{
		audio_source.PlayOneShot(_sound);
	}
}
