/*
 * Finds up to five child AudioSources by fixed child names when the component wakes. Other code
 * can then switch all of their GameObjects on or off together, or trigger four separate sounds.
 * Each action first checks its source for null, so a vehicle missing any of these children stays
 * silent for that sound instead of throwing.
 */
using UnityEngine;

/// <summary>
/// Manages vehicle audio sounds.
/// </summary>
public class VehicleAudioManager : MonoBehaviour
{
    /// <summary>
    /// Vehicle audio sources.
    /// </summary>
    private AudioSource startAudioSource, breakAudioSource, hornAudioSource, stopAudioSource;
    /// <summary>
    /// Kept public so other code can reach the engine source, yet hidden from the Inspector because
    /// Awake assigns it from the child object.
    /// </summary>
    [HideInInspector]
    public AudioSource persistentEngineAudioSource;

    /// <summary>
    /// Unity runs Awake before any Start, so the lookups are done before play calls made from Start
    /// methods. Transform.Find matches direct children by name, and a missing child leaves its
    /// field null.
    /// </summary>
    private void Awake()
    {
        // Find audio sources.
        if (transform.Find("StartAudioSource") != null)
            startAudioSource = transform.Find("StartAudioSource").GetComponent<AudioSource>();
        if (transform.Find("PersistentEngineAudioSource") != null)
            persistentEngineAudioSource = transform.Find("PersistentEngineAudioSource").GetComponent<AudioSource>();
        if (transform.Find("BreakAudioSource") != null)
            breakAudioSource = transform.Find("BreakAudioSource").GetComponent<AudioSource>();
        if (transform.Find("HornAudioSource") != null)
            hornAudioSource = transform.Find("HornAudioSource").GetComponent<AudioSource>();
        if (transform.Find("StopAudioSource") != null)
            stopAudioSource = transform.Find("StopAudioSource").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Enables or disables all audio sources.
    /// </summary>
    /// <param name="status">True to enable audio sources, false to disable audio sources.</param>
    public void EnableDisableAllAudioSources(bool status)
    {
        // Toggling the GameObject rather than the AudioSource also stops any clip that is playing
        // on it.
        if (startAudioSource != null)
            startAudioSource.gameObject.SetActive(status);
        if (persistentEngineAudioSource != null)
            persistentEngineAudioSource.gameObject.SetActive(status);
        if (breakAudioSource != null)
            breakAudioSource.gameObject.SetActive(status);
        if (hornAudioSource != null)
            hornAudioSource.gameObject.SetActive(status);
        if (stopAudioSource != null)
            stopAudioSource.gameObject.SetActive(status);
    }

    /// <summary>
    /// While the source's GameObject is deactivated through EnableDisableAllAudioSources(false),
    /// Play produces no sound.
    /// </summary>
    public void PlayStartSound()
    {
        if (startAudioSource != null)
            startAudioSource.Play();
    }

    public void PlayBreakSound()
    {
        if (breakAudioSource != null)
            breakAudioSource.Play();
    }

    public void PlayHornSound()
    {
        if (hornAudioSource != null)
            hornAudioSource.Play();
    }

    public void PlayStopSound()
    {
        if (stopAudioSource != null)
            stopAudioSource.Play();
    }
}
