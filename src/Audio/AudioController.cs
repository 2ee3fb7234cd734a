/*
 * Central audio hub for the simulation, reached through the static Instance that Awake sets. Awake
 * binds named child AudioSources as fixed channels. When genericAudioSourcePrefab is assigned, it
 * also fills a pool of 50 positional sources and subscribes to minute ticks from TimeController.
 * Callers pick a channel by AudioOrigin, a button sound by ButtonCharacter, or a world position
 * through the pool, and the minute ticks fade the night ambience along the light curve.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = System.Random;
using static Enums;
using UnityEngine.Audio;

/// <summary>
/// This class stores important variables for the audio system of the simulation.
/// </summary>
public class AudioController : MonoBehaviour, IObserverMinutesTime
{
    public static AudioController Instance;

    AudioSource coreSimulationAudioSource;
    AudioSource buildingSimulationAudioSource;
    AudioSource agentSimulationAudioSource;
    AudioSource UIAudioSource;
    AudioSource UIButtonAudioSource;
    AudioSource nightAmbiance;
    AudioSource tempAudioSource;

    private Transform audioPoolFolder;
    private LinkedList<AudioSource> audioSourcePool;
    public GameObject genericAudioSourcePrefab;

    [Range(0f, 0.25f)]
    public float nightTimeVolume;
    public float minHoverPitch;
    public float maxHoverPitch;

    private int counter = 0;

    private void Awake()
    {
        Instance = this;
        // Each lookup needs a child with exactly this name carrying an AudioSource; a missing
        // child makes Find return null, and the GetComponent call on it throws.
        coreSimulationAudioSource = transform.Find("CoreSimulationAudioSource").GetComponent<AudioSource>();
        buildingSimulationAudioSource = transform.Find("BuildingSimulationAudioSource").GetComponent<AudioSource>();
        agentSimulationAudioSource = transform.Find("AgentSimulationAudioSource").GetComponent<AudioSource>();
        UIAudioSource = transform.Find("UIAudioSource").GetComponent<AudioSource>();
        UIButtonAudioSource = transform.Find("UIButtonAudioSource").GetComponent<AudioSource>();
        audioPoolFolder = transform.Find("GameAudioPool");
        nightAmbiance = transform.Find("NightAmbience").GetComponent<AudioSource>();

        audioSourcePool = new LinkedList<AudioSource>();

        if (genericAudioSourcePrefab != null)
        {
            for (int i = 0; i < 50; i++)
            {
                GameObject obj = Instantiate(genericAudioSourcePrefab, audioPoolFolder);
                audioSourcePool.AddFirst(obj.GetComponent<AudioSource>());
            }
            // Subscribing happens only when the prefab is set, so without it the night ambience
            // volume is never updated.
            Singleton<TimeController>.Instance.Subscribe(this);
        }
    }

    public void PlayAudioClipAtPosition(Vector2 position, AudioClip audioClip)
    {
        // Sources are reused in rotation: the front one is taken and moved to the back. With 50
        // sources, the 51st call lands on the first call's source and Play restarts it with the
        // new clip. The pool is filled only when genericAudioSourcePrefab was assigned at Awake.
        AudioSource tempAudio = audioSourcePool.First.Value;
        audioSourcePool.RemoveFirst();
        

        tempAudio.clip = audioClip;
        tempAudio.transform.position = position;
        tempAudio.Play();
        audioSourcePool.AddLast(tempAudio);
    }

    /// <summary>
    /// Call the corresponding audio source within the controller and plays the clip.
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="audioOrigin"></param>
    public void PlayAudioClip(AudioClip audioClip, AudioOrigin audioOrigin, float volume)
    {
        switch (audioOrigin)
        {
            case AudioOrigin.CoreSimulation:
                tempAudioSource = coreSimulationAudioSource;
                break;
            case AudioOrigin.BuildingSimulation:
                tempAudioSource = buildingSimulationAudioSource;
                break;
            case AudioOrigin.AgentSimulation:
                tempAudioSource = agentSimulationAudioSource;
                break;
            case AudioOrigin.UI:
                tempAudioSource = UIAudioSource;
                break;
        }

        // An origin not listed above leaves tempAudioSource as whatever the previous call chose.
        tempAudioSource.volume = volume;
        tempAudioSource.clip = audioClip;
        tempAudioSource.Play();
    }

    /// <summary>
    /// Plays a button sound given the chosen character.
    /// </summary>
    /// <param name="sound"></param>
    public void PlayButtonSound(ButtonCharacter sound, float volume)
    {
        // The reset makes each press start from volume 0.1, pitch 1 and the generic clip. Only
        // Hover and Click then apply the caller's volume, so any other character plays at 0.1.
        ResetButtonSounds();
        switch (sound)
        {
            case ButtonCharacter.Hover:
                SetButtonHoverSound();
                UIButtonAudioSource.volume = volume;
                break;
            case ButtonCharacter.Click:
                SetButtonClickSound();
                UIButtonAudioSource.volume = volume;
                break;
        }
        UIButtonAudioSource.Play();
    }

    private void SetButtonHoverSound()
    {
        UIButtonAudioSource.pitch = Utils.RandomRangeF(minHoverPitch, maxHoverPitch);
        UIButtonAudioSource.clip = DataPlaceholderAudio.Instance.genericClickAudioClip;
    }

    private void SetButtonClickSound()
    {
        // Click and hover share one clip and differ only by pitch: a fixed 0.5 here, against a
        // random value between minHoverPitch and maxHoverPitch for hover.
        UIButtonAudioSource.pitch = 0.5f;
        UIButtonAudioSource.clip = DataPlaceholderAudio.Instance.genericClickAudioClip;
    }

    private void ResetButtonSounds()
    {
        UIButtonAudioSource.volume = 0.1f;
        UIButtonAudioSource.pitch = 1f;
        UIButtonAudioSource.clip = DataPlaceholderAudio.Instance.genericClickAudioClip;
    }

    public void NotifyMinuteHasPassed()
    {
        counter++;
        // The counter first exceeds 10 on the eleventh tick, so the fade is recalculated every 11
        // minutes.
        if(counter > 10)
        {
            // Mathf.Lerp clamps its factor. A light-curve value of 0 gives full nightTimeVolume
            // and 1 gives silence, so nightTimeVolume 0.2 with a value of 0.5 gives 0.1.
            nightAmbiance.volume = Mathf.Lerp(nightTimeVolume, 0f, LightController.Instance.GetLerpFromLightCurve());
            counter = 0;
        }
    }
}
