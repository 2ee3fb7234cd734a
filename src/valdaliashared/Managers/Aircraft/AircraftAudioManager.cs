/*
 * Drives an aircraft's sound sources: engine loops, start-up and shut-down, touchdown, take-off
 * and an optional parked ambiance. Awake unmutes the sources and sets their base levels, and
 * creates a take-off source if none was assigned. SetupSFX then fills the clips by engine type, so
 * PlayStartUp, PlayShutDown and the take-off sound only have clips after it has run. Callers then
 * toggle the sounds and tune engine pitch and volume at runtime.
 */
using UnityEngine;
using System;

public class AircraftAudioManager : MonoBehaviour
{
	public AudioSource audioShut;
	public AudioSource audioStart;
	public AudioSource[] engines;
	public AudioSource touchDown;
	public AudioSource reverserEngines;
	public AudioSource takeOffSound;
	/// <summary>
	/// Found in Awake as a child named "Ambiance"; stays null when that child is absent.
	/// </summary>
	private AudioSource ambiance;
	
	public bool StartIsPlaying
	{
		get
		{
			return audioStart.isPlaying; 
		}
	}
	
	private void Awake()
	{
		audioShut.mute = false;
		audioStart.mute = false;
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].mute = false;
			engines[i].reverbZoneMix = 0f;
			engines[i].volume = 0.8f;
		}
		touchDown.mute = false;
		reverserEngines.mute = false;
		touchDown.clip = Singleton<DataPlaceholderAudio>.Instance.touchDown;
		
		// The take-off source is optional in the inspector. The prefab is parented here at local
		// origin so the sound follows the aircraft.
		if(takeOffSound == null)
		{
			GameObject tempTakeoff = UnityEngine.Object.Instantiate(Singleton<DataPlaceholderAudio>.Instance.takeoffSFXObject, transform);
			tempTakeoff.transform.localPosition = Vector3.zero;
			takeOffSound = tempTakeoff.GetComponent<AudioSource>();
			takeOffSound.mute = false;
		}
		
		audioStart.reverbZoneMix = 0f;
		audioShut.reverbZoneMix = 0f;
		audioStart.volume = 0.8f;
		audioShut.volume = 0.8f;
		// Without this child, PlayStopParkedAmbiance does nothing.
		if(transform.Find("Ambiance") != null)
		{
			ambiance = transform.Find("Ambiance").GetComponent<AudioSource>();
			ambiance.volume = 0.9f;
		}
	}
	
	public void SetupSFX(Enums.AircraftEngineType type)
	{
		AudioClip engineLoop;
		// Every engine type other than Prop gets the jet clip set.
		if(type == Enums.AircraftEngineType.Prop)
		{
			takeOffSound.clip = Singleton<DataPlaceholderAudio>.Instance.propTakeoffSounds[Utils.RandomRangeI(0,Singleton<DataPlaceholderAudio>.Instance.propTakeoffSounds.Length - 1)];
			engineLoop = Singleton<DataPlaceholderAudio>.Instance.propLoops[Utils.RandomRangeI(0,Singleton<DataPlaceholderAudio>.Instance.propLoops.Length - 1)];
			audioStart.clip = Singleton<DataPlaceholderAudio>.Instance.propStartUp1;
			audioShut.clip = Singleton<DataPlaceholderAudio>.Instance.propShutDown1;
		}
		else
		{
			takeOffSound.clip = Singleton<DataPlaceholderAudio>.Instance.jetTakeoffSounds[Utils.RandomRangeI(0,Singleton<DataPlaceholderAudio>.Instance.jetTakeoffSounds.Length - 1)];
			engineLoop = Singleton<DataPlaceholderAudio>.Instance.jetLoops[Utils.RandomRangeI(0,Singleton<DataPlaceholderAudio>.Instance.jetLoops.Length - 1)];
			audioStart.clip = Singleton<DataPlaceholderAudio>.Instance.jetStartUp1;
			audioShut.clip = Singleton<DataPlaceholderAudio>.Instance.jetShutDown1;
		}
		
		// All engines share one loop clip. Sources already playing are not restarted; they keep
		// playing under the new clip.
		for(int x = 0 ; x < engines.Length ; x++)
		{ 
			engines[x].clip = engineLoop;
			if(!engines[x].isPlaying)
			{
				engines[x].Play();
			}
		}
	}
	
	public void PlayStopParkedAmbiance(Enums.ThreeStepScale size, bool value)
	{
		if(ambiance == null)
			return;
		// The volume is set before the play/stop check, so it also changes when stopping.
		switch (size)
		{
		case Enums.ThreeStepScale.Small:
			ambiance.volume = .5f;
			break;
		case Enums.ThreeStepScale.Medium:
			ambiance.volume = .75f;
			break;
		case Enums.ThreeStepScale.Large:
			ambiance.volume = .1f;
			break;
		}
		
		
		if (value)
		{
			// The check keeps repeated calls from restarting the ambiance loop.
			if (!ambiance.isPlaying)
			{
				ambiance.Play();
			}
		}
		else
		{
			ambiance.Stop();
		}
	}
	
	public void PlayStartUp()
	{
		audioStart.Play();
	}
	
	public void PlayShutDown()
	{
		audioShut.Play();
	}
	
	public void SetEngineSound(bool value)
	{
		if(value)
		{
			// Play restarts any engine source that is already playing.
			for (int i = 0; i < engines.Length; i++)
			{
				engines[i].Play();
			}
		}
		else
		{
			for (int i = 0; i < engines.Length; i++)
			{
				engines[i].Stop();
			}
		}
	}

	public void SetEnginePitch(float pitch)
	{
		for (int i = 0; i < engines.Length; i++)
		{
			engines[i].pitch = pitch;
		}
	}

	public void SetEngineVolume(float volume)
	{
		for (int i = 0; i < engines.Length; i++)
		{
			// Replaces the 0.8 base level set in Awake.
			engines[i].volume = volume;
		}
	}
}
