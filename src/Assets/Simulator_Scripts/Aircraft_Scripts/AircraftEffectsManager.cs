/*
 * Drives the aircraft's particle effects: Awake looks up four child ParticleSystems by name. Other
 * code then starts or stops both engine exhausts together, or fires both touchdown effects with a
 * chosen particle start speed.
 */
using UnityEngine;

/// <summary>
/// Aircraft effects manager.
/// </summary>
public class AircraftEffectsManager : MonoBehaviour
{
    public ParticleSystem leftEngineExhaust;
    public ParticleSystem rightEngineExhaust;

    public ParticleSystem leftTouchDownFX;
    public ParticleSystem rightTouchDownFX;

    private void Awake()
    {
        // Awake overwrites any Inspector assignment; a missing child makes Find return null and
        // the GetComponent call throw.
        leftEngineExhaust = transform.Find("LeftEngineExhaust").GetComponent<ParticleSystem>();
        rightEngineExhaust = transform.Find("RightEngineExhaust").GetComponent<ParticleSystem>();
        leftTouchDownFX = transform.Find("LeftTouchDownFX").GetComponent<ParticleSystem>();
        rightTouchDownFX = transform.Find("RightTouchDownFX").GetComponent<ParticleSystem>();
    }

    public void StartStopEngineExhaust(bool value)
    {
        if (value)
        {
            leftEngineExhaust.Play();
            rightEngineExhaust.Play();
        }
        else
        {
            leftEngineExhaust.Stop();
            rightEngineExhaust.Stop();
        }
    }

    public void PlayTouchDownFX(float speed)
    {
        // MainModule is a struct that writes through to its ParticleSystem, so setting startSpeed
        // on these local copies changes both effects before they play.
        var lefttMain = leftTouchDownFX.main;
        var rightMain = rightTouchDownFX.main;
        lefttMain.startSpeed = speed;
        rightMain.startSpeed = speed;
        leftTouchDownFX.Play();
        rightTouchDownFX.Play();
    }
}
