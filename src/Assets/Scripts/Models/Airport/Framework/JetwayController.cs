/*
 * Drives a stand's jetway arm: it extends and turns the arm toward an aircraft's front passenger
 * door, retracts it back toward a start marker, and reports its state. Awake finds the hinge,
 * slide and connector child transforms by name and tints the sprites, so the child hierarchy must
 * match those names. ConnectJetway and DisconnectJetway each stop any running coroutine before
 * starting their own, so only one movement runs at a time and neither fights the other over the
 * arm. The isInMotion and isConnected flags are set by the coroutines and copied into a JetwayData
 * for saving.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script controlling a jetway on a stand.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class JetwayController : MonoBehaviour
{
    //Serialized data
    public bool isInMotion;
    public bool isConnected;
    Transform armHinge;
    Transform armSlide;
    Transform armConnector;
    public SpriteRenderer[] jetwaySpriteRenderers;
    public Color jetwayColor;

    //General
    private AudioSource jetWayAudio;
    private Transform startPoint;

    private void Awake()
    {
        // Every lookup is by child name; a missing child gives a null here and the next Find on it
        // throws.
        startPoint = transform.Find("StartPos");
        armHinge = transform.Find("ArmHinge");
        armSlide = armHinge.Find("StairJetway").Find("ArmSlide");
        armConnector = armSlide.Find("1").Find("ArmConnector");
        jetWayAudio = armConnector.GetComponent<AudioSource>();

        // The tint uses jetwayColor as set in the inspector, so both fields must be filled before
        // Awake runs.
        for (int i = 0; i < jetwaySpriteRenderers.Length; i++)
        {
            jetwaySpriteRenderers[i].color = jetwayColor;
        }
    }

    /// <summary>
    /// Begins loop to rotate jetway towards landing/boarding aircraft until connection has been made.
    /// </summary>
    public void ConnectJetway(AircraftController ac, float standRotation)
    {
        StopAllCoroutines();
        StartCoroutine(ConnectJetwayCoroutines(ac, standRotation));
    }
    /// <summary>
    /// Coroutine to rotate stair jetway towards a boarding or landing aircraft.
    /// </summary>
    public IEnumerator ConnectJetwayCoroutines(AircraftController ac, float standRotation)
    {
        isInMotion = true;
        jetWayAudio.Play();
        // Counts fixed steps so the loop cannot run forever; past 1800 steps it gives up (about 36
        // seconds if the fixed timestep is the default 0.02 s).
        int counter = 0;

        while (true)
        {
            counter++;
            MovementController.RotateTowards(armHinge, ac.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorFront).position, 0.5f);

            MovementController.Rotate(armConnector, Utils.GetAngleFromPositions(ac.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorFront).transform.position, armConnector.transform.position), 1.75f);

            // The slide extends by a quarter unit per second of deltaTime until it passes 2.45;
            // from the retracted -0.78 that is 3.23 units, roughly 13 seconds.
            if (armSlide.localPosition.x < 2.45f)
            {
                armSlide.localPosition = new Vector2(armSlide.localPosition.x + (1) * (Time.deltaTime / 4), armSlide.localPosition.y);
            }

            // The arm counts as connected within 2 units of the door, or when the step limit is
            // hit, so isConnected can be true even if it never reached the door.
            if (Utils.IsPositionWithinArea(armConnector.position, 2f, ac.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorFront).position) || counter > 1800)
            {
                isConnected = true;
                isInMotion = false;
                break;
            }
            else if (ac.am.aircraftAction == Enums.AircraftAction.StartUp || ac.am.aircraftAction == Enums.AircraftAction.PushBack)
            {
                DisconnectJetway();
                break;
            }
            yield return new WaitForFixedUpdate();
        }
        jetWayAudio.Stop();
    }
    /// <summary>
    /// Starts disconnectJetway coroutine that retreats stairJetway to its starting point
    /// </summary>
    public void DisconnectJetway()
    {
        StopAllCoroutines();
        StartCoroutine(DisconnectJetwayCouroutine());
    }
    /// <summary>
    /// Coroutine that retreats stairJetway to its starting point
    /// </summary>
    private IEnumerator DisconnectJetwayCouroutine()
    {
        isInMotion = true;
        jetWayAudio.Play();

        while (true)
        {
            // Turns slowly toward StartPos while the slide retracts at half a unit per second,
            // about 6.5 seconds for the full 3.23 units.
            MovementController.RotateTowards(armHinge, startPoint.position, 0.05f);

            if (armSlide.localPosition.x > -0.78f)
            {
                armSlide.localPosition = new Vector2(armSlide.localPosition.x - 1f * (Time.deltaTime / 2), armSlide.localPosition.y);
            }
            else
            {
                isConnected = false;
                isInMotion = false;
                break;
            }
            // Unlike the connect loop, this one steps once per rendered frame.
            yield return null;
        }
        jetWayAudio.Stop();
    }

    /// <summary>
    /// Restores jetway state from serialized data.
    /// </summary>
    public void SetJetwayFromSerialization(JetwayData jetwayData)
    {
        // Only the two flags are restored here; the positions and rotations stored in JetwayData
        // are not applied by this method.
        isInMotion = jetwayData.isInMotion;
        isConnected = jetwayData.isConnected;
    }

    /// <summary>
    /// Serialize jetway to JetwayData.
    /// </summary>
    public JetwayData GetJetwayData()
    {
        // Positions and rotations are taken in world space, not local space.
        return new JetwayData() { isInMotion = isInMotion, isConnected = isConnected, armHingePosition = this.armHinge.position, armHigneRotation = armHinge.rotation, armSlidePosition = this.armSlide.position,armSlideRotation = this.armSlide.rotation,armConnectorPosition = this.armConnector.position,armConnectorRotation = this.armConnector.rotation };
    }
}
/// <summary>
/// Serialized jetway controller.
/// </summary>
[System.Serializable]
public class JetwayData
{
    /// <summary>
    /// Mirror of the controller's flags plus world-space transforms of the three arm parts, as
    /// filled by GetJetwayData.
    /// </summary>
    public bool isInMotion;
    public bool isConnected;

    public Vector3 armHingePosition;
    public Quaternion armHigneRotation;

    public Vector3 armSlidePosition;
    public Quaternion armSlideRotation;

    public Vector3 armConnectorPosition;
    public Quaternion armConnectorRotation;
}
