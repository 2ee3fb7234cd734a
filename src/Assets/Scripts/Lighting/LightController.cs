/*
 * Drives the sun's intensity and colour from a time-of-day curve and switches registered light
 * objects on and off by the airport's tarmac light hours. Awake builds the curve from the sunrise
 * and sunset fields. LightMonitor then reads the continuous time every frame, evaluates the curve
 * and watches for crossings of the light hours. Lights join through AddLightToList and are
 * switched at once on startup, but over several frames when the hour boundary is crossed.
 * lightsActivated holds the shared on/off state that IsDayTime and new lights read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightController : MonoBehaviour
{
    public static LightController Instance;

    Light sun;
    public Light lightning;

    public AnimationCurve lightCurve = new AnimationCurve();
    public float dayLightIntensity = 0.8f;

    [Header("Light Times")]
    public float sunriseStart = 06;
    public float sunriseEnd = 07;

    public float sunsetStart = 19;
    public float sunsetEnd = 20;

    public Color daySunColor;
    public Color duskDawnSunColor;

    LightingObject tempLightingObject;
    List<LightingObject> lightList;
    List<LightingObject> lightsToRemove;
    /// <summary>
    /// True while the tarmac lights should be on. It is set when the monitor starts and flipped on
    /// each crossing.
    /// </summary>
    bool lightsActivated;

    private void Awake()
    {
        Instance = this;
        GenerateAnimationCurve();

        sun = GameObject.Find("Sun").GetComponent<Light>();
        lightning = GameObject.Find("Lightning").GetComponent<Light>();

        lightList = new List<LightingObject>();
        lightsToRemove = new List<LightingObject>();
    }

    public void ActivateLightMonitor()
    {
        StartCoroutine(LightMonitor());
    }
    IEnumerator LightMonitor()
    {
        float lerpValue = 0;
        float hour = TimeController.Instance.GetCurrentContinuousTime().Hour;
        float minute = TimeController.Instance.GetCurrentContinuousTime().Minute;

        // The on window wraps past midnight. With an on hour of 20 and an off hour of 6, hours 22
        // and 3 switch lights on, while hour 12 does not. At start the switch is immediate.
        if ((hour >= AirportController.Instance.AirportData.tarmacLightsOnTimeHour && hour <= 24) || (hour >= 0 && hour < AirportController.Instance.AirportData.tarmacLightsOffTimeHour))
        {            
            lightsActivated = true;
            SetLightActivation(true);
        }
        else
        {
            lightsActivated = false;
            SetLightActivation(false);
        }

        while (true)
        {

            hour = TimeController.Instance.GetCurrentContinuousTime().Hour;
            // Minutes become a fraction of an hour so the curve gets a continuous time; 06:30
            // gives 6.5.
            minute = TimeController.Instance.GetCurrentContinuousTime().Minute/60f;

            lerpValue = hour + minute;
           
            // The curve value moves intensity between 0.1 and dayLightIntensity, and colour
            // between the dusk and day colours. With the default times, 6.5 lies midway between
            // the 6 key (0) and the 7 key (1). With the zero tangents of those keys it evaluates
            // to 0.5, giving an intensity of 0.45.
            sun.intensity = Mathf.Lerp(0.1f, dayLightIntensity, lightCurve.Evaluate(lerpValue));
            sun.color = Color.Lerp(duskDawnSunColor, daySunColor, lightCurve.Evaluate(lerpValue));


            if ((hour >= AirportController.Instance.AirportData.tarmacLightsOnTimeHour && hour <= 24) || (hour >= 0 && hour < AirportController.Instance.AirportData.tarmacLightsOffTimeHour))
            {
                if (lightsActivated == false)
                {
                    lightsActivated = true;
                    StartCoroutine(SimulateLightActivation(true));
                }
            }
            else
            {
                if (lightsActivated == true)
                {
                    lightsActivated = false;
                    StartCoroutine(SimulateLightActivation(false));
                }                
            }

            yield return null;
        }
    }

    public float GetLerpFromLightCurve()
    {
        float hour = TimeController.Instance.GetCurrentContinuousTime().Hour;
        float minute = TimeController.Instance.GetCurrentContinuousTime().Minute / 60f;

        float lerpValue = hour + minute;


        return lightCurve.Evaluate(lerpValue);
    }

    /// <summary>
    /// Switches the registered lights over several frames. Every entry, null or not, counts toward
    /// counter. Once more than 10 have been counted, a Timed light makes the coroutine yield before
    /// that light is switched; other modes switch without waiting.
    /// </summary>
    IEnumerator SimulateLightActivation(bool status)
    {
        float delay = 0.2f;
        int counter = 0;

        for (int i = 0; i < lightList.Count; i++)
        {
            counter++;

            // Null entries are collected and removed after the loop, since removing them while
            // indexing forward would shift the entries that follow.
            if(lightList[i] == null)
            {
                lightsToRemove.Add(lightList[i]);
            }
            else
            {
                if (lightList[i].lightingMode == Enums.LightingMode.Timed)
                {
                    if (counter > 10)
                    {
                        counter = 0;
                        yield return delay;
                    }
                }
                lightList[i].ActivateLight(status);
            }            
        }

        for (int i = 0; i < lightsToRemove.Count; i++)
        {
            lightList.Remove(lightsToRemove[i]);
        }
        lightsToRemove.Clear();
    }

    /// <summary>
    /// The same pass as SimulateLightActivation but done in one frame, so lights match the time as
    /// soon as the monitor starts.
    /// </summary>
    void SetLightActivation(bool status)
    {
        for (int i = 0; i < lightList.Count; i++)
        {
            if (lightList[i] == null)
            {
                lightsToRemove.Add(lightList[i]);
            }
            else
            {
                lightList[i].ActivateLight(status);
            }            
        }

        for (int i = 0; i < lightsToRemove.Count; i++)
        {
            lightList.Remove(lightsToRemove[i]);
        }
        lightsToRemove.Clear();
    }

    public bool IsDayTime()
    {
        return !lightsActivated;
    }

    public bool OutsideLightsShouldBeTurnedOn()
    {
        // With the default range of 0.1 to 0.8, intensity drops below 0.4 when the curve value is
        // under about 0.43.
        if(sun.intensity < 0.4f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public float GetSunLightIntensity()
    {
        return sun.intensity;
    }

    //Management
    public void AddLightToList(GameObject light, Enums.LightingMode lightingMode)
    {
        // A new light is switched at once to the current state, so lights created at night come on
        // without waiting for the next crossing.
        tempLightingObject = new LightingObject(light, lightingMode);
        lightList.Add(tempLightingObject);
        tempLightingObject.ActivateLight(lightsActivated);
    }

    public void RemoveLightFromList(GameObject light)
    {
        for (int i = 0; i < lightList.Count; i++)
        {
            if(lightList[i].light == light)
            {
                // Turned off before it is dropped, so the object is not left lit once untracked.
                // Matching is by GameObject reference.
                lightList[i].ActivateLight(false);
                lightList.Remove(lightList[i]);
            }            
        }
    }

    /// <summary>
    /// Clearing first removes any keys the serialized curve already holds. The keys then give 0 at
    /// midnight and at sunriseStart, 1 from sunriseEnd to sunsetStart, and 0 from sunsetEnd to 24,
    /// reading the Inspector times as hours.
    /// </summary>
    void GenerateAnimationCurve()
    {
        //Clear old curve data
        for (int i = lightCurve.length - 1; i >= 0; i--)
        {
            lightCurve.RemoveKey(i);
        }

        Keyframe tempKey;

        tempKey = new Keyframe();
        tempKey.time = 00f;
        tempKey.value = 0f;
        lightCurve.AddKey(tempKey);

        tempKey = new Keyframe();
        tempKey.time = sunriseStart;
        tempKey.value = 0f;
        lightCurve.AddKey(tempKey);

        tempKey = new Keyframe();
        tempKey.time = sunriseEnd;
        tempKey.value = 1f;
        lightCurve.AddKey(tempKey);

        tempKey = new Keyframe();
        tempKey.time = sunsetStart;
        tempKey.value = 1f;
        lightCurve.AddKey(tempKey);

        tempKey = new Keyframe();
        tempKey.time = sunsetEnd;
        tempKey.value = 0f;
        lightCurve.AddKey(tempKey);

        tempKey = new Keyframe();
        tempKey.time = 24f;
        tempKey.value = 0f;
        lightCurve.AddKey(tempKey);
    }

}

/// <summary>
/// Pairs a light GameObject with its lighting mode. ActivateLight skips objects that compare equal
/// to null, such as destroyed ones.
/// </summary>
public class LightingObject
{
    public GameObject light;
    public Enums.LightingMode lightingMode;

    public LightingObject(GameObject light, Enums.LightingMode lightingMode)
    {
        this.light = light;
        this.lightingMode = lightingMode;
    }

    public void ActivateLight(bool status)
    {
        if(light != null)
        {
            light.SetActive(status);
        }        
    }
}
