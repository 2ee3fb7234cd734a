/*
 * Runs an aircraft's exterior lights. Start launches two endless coroutines that blink the strobes
 * and the beacon while their flags are set, and ConfigureLightsForActivity maps the current flight
 * stage to on or off requests for strobe, beacon, landing and taxi lights. The strobe and beacon
 * helpers only set the flags the coroutines poll, hiding the sprites at once when stopping. The
 * landing and taxi lights are switched directly and are only lit when LightController reports
 * night. InitializeLights reads light ranges that AircraftModel.Initialize fills from the weight
 * class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aircraft light manager.
/// </summary>
public class AircraftLightManager : MonoBehaviour
{
    public SpriteRenderer beaconLight;
    public List<SpriteRenderer> strobes;
    public Light landingLight;
    public Light taxiLight;

    /// <summary>
    /// Read by the flash coroutines at the start of each cycle and set by the StartStop helpers.
    /// </summary>
    public bool strobeIsStarted;
    public bool beaconIsStarted;

    private void Start()
    {
        StartCoroutine(FlashStrobeLights());
        StartCoroutine(FlashBeaconLights());
    }

    public void InitializeLights(AircraftModel am)
    {
        // The ranges come from the model's weight class; for example, a Medium aircraft gives 30
        // for the landing light and 20 for the taxi light.
        landingLight.range = am.landingLightRange;
        landingLight.spotAngle = 100;
        landingLight.intensity = 8;
        
        taxiLight.range = am.taxiLightRange;
        taxiLight.intensity = 6;
    }

    private IEnumerator FlashStrobeLights()
    {
        // One strobe cycle is 0.1 s on, 1.2 s off and one extra frame, so the strobes flash about
        // every 1.3 s; the flag is only checked at the start of a cycle.
        while (true)
        {
            if (strobeIsStarted && strobes.Count > 0)
            {
                for (int i = 0; i < strobes.Count; i++)
                    strobes[i].gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                for (int i = 0; i < strobes.Count; i++)
                    strobes[i].gameObject.SetActive(false);

                yield return new WaitForSeconds(1.2f);
            }
            else
            {
                // While stopped, this runs every frame and hides any strobe still showing, so
                // strobes switched on elsewhere are turned back off.
                for (int i = 0; i < strobes.Count; i++)
                    if (strobes[i].gameObject.activeInHierarchy)
                        strobes[i].gameObject.SetActive(false);
            }

            // Waiting one frame keeps the stopped branch, which has no wait of its own, from
            // looping forever inside a single frame.
            yield return null;
        }
    }

    private IEnumerator FlashBeaconLights()
    {
        while (true)
        {
            if (beaconIsStarted && beaconLight != null)
            {
                // A beacon cycle is 0.6 s dark, a 0.1 s flash and 0.6 s dark, about 1.3 s per
                // flash; clearing beaconIsStarted partway through does not stop the cycle already
                // under way.
                yield return new WaitForSeconds(0.6f);
                beaconLight.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.1f);
                beaconLight.gameObject.SetActive(false);

                yield return new WaitForSeconds(0.6f);
            }
            yield return null;
        }
    }

    public void ConfigureLightsForActivity(Enums.AircraftAction aircraftAction)
    {
        // Actions without a case leave every light as it was.
        switch (aircraftAction)
        {
            case Enums.AircraftAction.Landing:
            case Enums.AircraftAction.VacateRunway:
            case Enums.AircraftAction.EnterRunway:
            case Enums.AircraftAction.Takeoff:
            case Enums.AircraftAction.Liftoff:

                StartStopStrobe(true);
                StartStopLandingLight(true);
                StartStopTaxi(false);
                StartStopBeacon(true);
                break;

            case Enums.AircraftAction.TaxiingToStand:
            case Enums.AircraftAction.Parking:
            case Enums.AircraftAction.TaxiingToRunway:

                StartStopStrobe(false);
                StartStopLandingLight(false);
                StartStopTaxi(true);
                StartStopBeacon(true);
                break;

            case Enums.AircraftAction.ShutDown:

                StartStopStrobe(false);
                StartStopLandingLight(false);
                StartStopTaxi(false);
                StartStopBeacon(false);
                break;

            case Enums.AircraftAction.StartUp:
            case Enums.AircraftAction.PushBack:

                StartStopStrobe(false);
                StartStopLandingLight(false);
                StartStopTaxi(false);
                StartStopBeacon(true);
                break;
        }
    }

    private void StartStopStrobe(bool onOff)
    {
        if (onOff)
            strobeIsStarted = true;
        else
        {
            // Hiding the strobes here makes them go dark at once, instead of when the coroutine's
            // current wait ends.
            strobeIsStarted = false;
            for (int i = 0; i < strobes.Count; i++)
                strobes[i].gameObject.SetActive(false);
        }
    }

    private void StartStopLandingLight(bool onOff)
    {
        if (onOff)
        {
            // Landing and taxi lights are only shown at night, and in daytime a request to turn
            // one on hides it instead. Day or night is read only when this is called.
            if (!LightController.Instance.IsDayTime())
            {
                if (!landingLight.gameObject.activeInHierarchy)
                    landingLight.gameObject.SetActive(true);
            }
            else
            {
                if (landingLight.gameObject.activeInHierarchy)
                    landingLight.gameObject.SetActive(false);
            }
        }
        else
        {
            if (landingLight.gameObject.activeInHierarchy)
                landingLight.gameObject.SetActive(false);
        }
    }

    private void StartStopBeacon(bool onOff)
    {
        if (onOff)
            beaconIsStarted = true;
        else
        {
            beaconIsStarted = false;
            beaconLight.gameObject.SetActive(false);
        }
    }

    private void StartStopTaxi(bool onOff)
    {
        if (onOff)
        {
            if (!LightController.Instance.IsDayTime())
            {
                if (!taxiLight.gameObject.activeInHierarchy)
                    taxiLight.gameObject.SetActive(true);
            }
            else
            {
                if (taxiLight.gameObject.activeInHierarchy)
                    taxiLight.gameObject.SetActive(false);
            }
        }
        else
        {
            if (taxiLight.gameObject.activeInHierarchy)
                taxiLight.gameObject.SetActive(false);
        }
    }
}
