/*
 * Plays the main menu's ambience. Awake collects four audio sources. Start fades in the soundtrack
 * and terminal ambience and launches two endless loops, each of which plays a random aircraft or
 * announcement clip, waits for it to end and then pauses 30 to 90 seconds. Each volume change goes
 * through FadeAudioSourceVolume, a frame-counted lerp, and FadeOutAllAudioSources fades the
 * collected sources together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MainMenuWorldAudioController : MonoBehaviour {

	public static MainMenuWorldAudioController Instance;

	/// <summary>
	/// Holds the sources faded by FadeOutAllAudioSources. splitFlapAudioSource is never added, so
	/// that method does not fade it.
	/// </summary>
	private List<AudioSource> allAudioSources;
	private AudioSource soundtrackAudioSource;
	private AudioSource terminalAmbianceAudioSource;
	public AudioSource splitFlapAudioSource;
	private Transform ambianceAudioSourcesTransform;
	private AudioSource aircraftFlightAudioSource;
	private AudioSource terminalAnnouncementEffectAudioSource;
	public List<AudioClip> allAircraftFlighEffectAudioClips;
	public List<AudioClip> allTerminalAnnouncementAudioClips;

	void Awake ()
	{
		Instance = this;

		allAudioSources = new List<AudioSource>();

        soundtrackAudioSource = transform.Find("SoundtrackAudioSource").GetComponent<AudioSource>();
		terminalAmbianceAudioSource = transform.Find("TerminalAmbianceAudioSource").GetComponent<AudioSource>();
		splitFlapAudioSource = transform.Find("SplitFlapAudioSource").GetComponent<AudioSource>();
		ambianceAudioSourcesTransform = transform.Find("AmbianceAudioSources").transform;
		aircraftFlightAudioSource = ambianceAudioSourcesTransform.Find("AircraftFlightAudioSource").GetComponent<AudioSource>();
		terminalAnnouncementEffectAudioSource = ambianceAudioSourcesTransform.Find("TerminalAnnouncementEffectAudioSource").GetComponent<AudioSource>();

        allAudioSources.Add(soundtrackAudioSource);
        allAudioSources.Add(terminalAmbianceAudioSource);
		allAudioSources.Add(aircraftFlightAudioSource);
		allAudioSources.Add(terminalAnnouncementEffectAudioSource);
    }
    void Start ()
	{
		StartCoroutine(RandomizeAircraftFlightEffects());
		StartCoroutine(RandomizeTerminalAnnouncements());
		
		StartCoroutine(FadeAudioSourceVolume(soundtrackAudioSource, 0.35f));
		StartCoroutine(FadeAudioSourceVolume(terminalAmbianceAudioSource, 1));
	}
	private IEnumerator RandomizeAircraftFlightEffects()
	{
		while(true)
		{
			// PlayEffect calls Play before its first yield, so isPlaying is already true when the
			// wait below checks it.
			StartCoroutine(PlayEffect(aircraftFlightAudioSource, allAircraftFlighEffectAudioClips[Utils.RandomRangeI(0, (allAircraftFlighEffectAudioClips.Count - 1))]));

			while (aircraftFlightAudioSource.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(Utils.RandomRangeI(30, 90));
		}
	}
	private IEnumerator RandomizeTerminalAnnouncements()
	{
		while (true)
		{
			StartCoroutine(PlayEffect(terminalAnnouncementEffectAudioSource, allTerminalAnnouncementAudioClips[Utils.RandomRangeI(0, (allTerminalAnnouncementAudioClips.Count - 1))]));

			while (terminalAnnouncementEffectAudioSource.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(Utils.RandomRangeI(30, 90));
		}
	}
	public IEnumerator FadeOutAllAudioSources()
	{
		for (int i = 0; i < allAudioSources.Count; i++)
		{
			StartCoroutine(FadeAudioSourceVolume(allAudioSources[i], 0));
		}
		// The fades are started, not awaited; this coroutine's own length is whatever
		// Utils.fiveSecondWait waits for.
		yield return Utils.fiveSecondWait;
	}
	private IEnumerator PlayEffect(AudioSource audioSource, AudioClip audioClip)
	{
		audioSource.clip = audioClip;

		audioSource.Play();

		// Fades from the source's current volume up to full. After an earlier clip, that volume is
		// 0 from the fade-out below.
		yield return StartCoroutine(FadeAudioSourceVolume(audioSource, 1));

		while(audioSource.isPlaying )
		{
			yield return null;
		}

		yield return StartCoroutine(FadeAudioSourceVolume(audioSource, 0));
	}
	public IEnumerator FadeAudioSourceVolume(AudioSource audioSource, float endVolume)
	{
		float startVolume = audioSource.volume;
		float compareVolume = startVolume;
		float counter = 0f;

		float lerpValue = 0f;
		// The fade is counted in frames, with the volume moving 1/250 of the way per frame. For
		// example, fading from 1 toward 0 reaches 0.5 after 125 frames and ends after about 250
		// frames, roughly four seconds at 60 fps.
		float lerpTime = 250f;

		while (compareVolume != endVolume)
		{
			counter++;
			lerpValue = counter / lerpTime;
			audioSource.volume = Mathf.Lerp(startVolume, endVolume, lerpValue);
			compareVolume = Mathf.Lerp(startVolume, endVolume, lerpValue);
			yield return null;
		}
	}
}
