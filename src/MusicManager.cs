using UnityEngine;
using System.Collections;

/// <summary>
/// The background music player (tag Music). Only one is made, and it is kept across scene loads.
/// bgmClips[0] is the menu track and 1 to 3 the worlds' tracks.
/// </summary>
public class MusicManager : MonoBehaviour {

	public AudioClip[] bgmClips;
	public AudioClip nextClip;
	private const float fadeTime = 1f;

	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}

	// Plays clip with the volume rising from 0 to 1 over the given seconds.
	public void Fade(AudioClip clip, float seconds, bool loop){
		StopAllCoroutines();
		nextClip = clip;
		audio.clip = clip;
		audio.loop = loop;
		audio.volume = 0;
		audio.Play();
		StartCoroutine(FadeVolume(1, seconds));
	}

	// Fades the current clip out, then plays nextClip.
	public void FadeToNextClip(){
		StopAllCoroutines();
		StartCoroutine(FadeAndPlay(nextClip));
	}

	// Fades out and stops; then plays nextClip unless it is the clip that stopped. nextClip is read
	// once the fade is over, so a caller may set it after this call.
	public void FadeOut(){
		StopAllCoroutines();
		StartCoroutine(FadeAndPlay(null));
	}

	public void Stop(){
		StopAllCoroutines();
		audio.Stop();
		nextClip = null;
	}

	IEnumerator FadeAndPlay(AudioClip clip){
		yield return StartCoroutine(FadeVolume(0, fadeTime));
		AudioClip stopped = audio.clip;
		audio.Stop();
		if(clip == null && nextClip != stopped){
			clip = nextClip;
		}
		if(clip != null){
			Fade(clip, fadeTime, true);
		}
	}

	IEnumerator FadeVolume(float target, float seconds){
		float start = audio.volume;
		for(float t = 0; t < seconds; t += Time.deltaTime){
			audio.volume = Mathf.Lerp(start, target, t / seconds);
			yield return null;
		}
		audio.volume = target;
	}
}
