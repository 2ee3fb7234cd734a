/*
 * Runs a placeable security desk made of an X-ray system and a metal detector, plus a
 * SmallSecurityStation variant for which the X-ray light and belt are never looked up. Activating
 * the desk creates continuous job tasks for security employees. As employees take or leave those
 * tasks, ActivateDeactivateJobTaskObject sets one flag per task. The CheckActivationStatus
 * coroutine, started on placement, polls these flags and switches the whole station between
 * operated and idle. Operation runs the belt animation and a go/stop light loop, and metal
 * detector checks and asset scans trigger short light flashes. SecurityStationSerializable carries
 * the flags and accept settings through save and load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SecurityStationController : DeskController, IObserverOnPlaced, IJobTaskObject, IObjectConnectable
{
    [Space()]
    [Header("--- Security Station Controller ---")]
    [Header("X-Ray System")]
    public bool XRaySystemOccupied;
    /// <summary>
    /// There is one flag per employee job task (search, monitor, help, plus
    /// metalDetectorEmployeeActivated). ActivateDeactivateJobTaskObject writes them and
    /// CheckActivationStatus reads them.
    /// </summary>
    public bool XRaySystemEmployeeSearchActivated;
    public bool XRaySystemEmployeeMonitorActivated;
    public bool XRaySystemEmployeeHelpActivated;
    
    public bool XRaySystemDetectionLightisFlashing;
    /// <summary>
    /// These say whether passengers and employees are accepted. Both start true on a fresh
    /// placement and otherwise come from saved data.
    /// </summary>
    public bool acceptPAX;
    public bool acceptEMP;
    public Transform XRaySystemPersonAssetDropPoint;
    public Transform XRaySystemPersonAssetPickupPoint;
    public Transform XRaySystemAssetStartPoint;
    public Transform XRaySystemScanningPoint;
    public Transform XRaySystemAssetEndPoint;
    public Transform XRaySystemOpenExitPoint;
    public Transform XRaySystemSecureExitPoint;
    private SpriteRenderer XRaySystemDetectionLight;
    private Animator XRaySystemConveyorBeltAnimator;

    [Header("Metal Detector")]
    public bool metalDetectorOccupied;
    public bool metalDetectorEmployeeActivated;
    public bool metalDetectorLightisFlashing;
    public Transform metalDetectorEmployeeSearchPoint;
    public Transform metalDetectorPassengerSearchPoint;
    public Transform metalDetectorExitPoint;
    public Transform metalDetectorDetectionPoint;
    public Transform metalDetectorEntryPoint;
    /// <summary>
    /// The first two elements bound the span that IsLegalPosition checks for a secure zone, so at
    /// least two are required.
    /// </summary>
    public Transform[] connectorTransform;
    public SpriteRenderer metalDetectorDetectionLight;
    public SpriteRenderer metalDetectorGoStopLight;
    /// <summary>
    /// A single 0.1 second wait object, reused by every flash step.
    /// </summary>
    private WaitForSeconds lightFlashWait = new WaitForSeconds(0.1f);
    private AudioSource audioSource;

    [Header("UI")]
    public SpriteRenderer circleIndicator;
    public SpriteRenderer[] directionArrows;
    /// <summary>
    /// The last placement colour: green when legal and red when not, copied to the circle and to
    /// every direction arrow.
    /// </summary>
    public Color indicationColor;

    /// <summary>
    /// Points and sprites are found by fixed child names under interactionPointFolder and
    /// spriteTransform. A missing child makes the chained Find calls throw.
    /// </summary>
    void Awake()
    {
        base.Awake();

        audioSource = transform.Find("Audio").GetComponent<AudioSource>();

        XRaySystemPersonAssetDropPoint = interactionPointFolder.Find("XRaySystemPersonAssetDropPoint").transform;
        XRaySystemPersonAssetPickupPoint = interactionPointFolder.Find("XRaySystemPersonAssetPickupPoint").transform;
        XRaySystemAssetStartPoint = interactionPointFolder.Find("XRaySystemAssetStartPoint").transform;
        XRaySystemScanningPoint = interactionPointFolder.Find("XRaySystemScanningPoint").transform;
        XRaySystemAssetEndPoint = interactionPointFolder.Find("XRaySystemAssetEndPoint").transform;
        XRaySystemOpenExitPoint = interactionPointFolder.Find("XRaySystemOpenExitPoint").transform;
        XRaySystemSecureExitPoint = interactionPointFolder.Find("XRaySystemSecureExitPoint").transform;

        // Only the full-size station has an X-ray light and a belt to look up; for
        // SmallSecurityStation these two fields remain null.
        if (itemType != Enums.ItemType.SmallSecurityStation)
        {
            XRaySystemDetectionLight = spriteTransform.Find("XRaySprites").Find("Lights").Find("DetectionLight").GetComponent<SpriteRenderer>();
            XRaySystemConveyorBeltAnimator = spriteTransform.Find("XRaySprites").Find("ConveyorBelt").Find("Belt").GetComponent<Animator>();
        }

        metalDetectorEmployeeSearchPoint = interactionPointFolder.Find("MetalDetectorEmployeeSearchPoint").transform;
        metalDetectorPassengerSearchPoint = interactionPointFolder.Find("MetalDetectorPassengerSearchPoint").transform;
        metalDetectorExitPoint = interactionPointFolder.Find("MetalDetectorExitPoint").transform;
        metalDetectorDetectionPoint = interactionPointFolder.Find("MetalDetectorDetectionPoint").transform;
        metalDetectorEntryPoint = interactionPointFolder.Find("MetalDetectorEntryPoint").transform;
        metalDetectorDetectionLight = spriteTransform.Find("MetalDetectorSprites").Find("Lights").Find("DetectionLight").GetComponent<SpriteRenderer>();
        metalDetectorGoStopLight = spriteTransform.Find("MetalDetectorSprites").Find("Lights").Find("GoStopLight").GetComponent<SpriteRenderer>();

        if (itemType != Enums.ItemType.SmallSecurityStation)
        {
            // The belt starts stopped and every light starts off until the station becomes
            // operated.
            XRaySystemConveyorBeltAnimator.speed = 0;
            XRaySystemDetectionLight.enabled = false;
        }

        metalDetectorDetectionLight.enabled = false;
        metalDetectorGoStopLight.enabled = false;
    }
      
    public void NotifyOnPlaced()
    {
        base.NotifyOnPlaced();

        // A fresh placement accepts both passengers and employees. A station spawned from saved
        // data keeps the values that SetObjectFromSerializer restored.
        if(!spawnFromSerializable)
        {
            acceptEMP = true;
            acceptPAX = true;
        }
        
        // Starts the polling loop that switches the station between operated and idle; the loop
        // never ends on its own.
        StartCoroutine(CheckActivationStatus());
    }

    /// <summary>
    /// The span between the two connector positions, as adjusted by
    /// Utils.GetAlteredPositionForDrag, must not contain a secure zone. Any GenericZone there of
    /// type SecureZone rejects the position with a helper message.
    /// </summary>
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool tempStatus = true;

        Vector2 firstSPosition = Utils.GetAlteredPositionForDrag(connectorTransform[0].position, connectorTransform[1].position, true);
        Vector2 secondPosition = Utils.GetAlteredPositionForDrag(connectorTransform[0].position, connectorTransform[1].position, false);

        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray <PlaceableObject>
            (Utils.GetAllPositionsBetween(firstSPosition, secondPosition));

        for (int i = 0; i < collidingObjects.Count; i++)
        {
            if (collidingObjects[i] is GenericZone && (collidingObjects[i] as GenericZone).genericZoneType == Enums.GenericZoneType.SecureZone)
            {
                helperText = "Must border an open and secure zone!";
                tempStatus = false;
            }
        }

        // The indicator is coloured before the base check, so a secure-zone rejection still shows
        // red.
        if (tempStatus)
        {
            indicationColor = Singleton<DataPlaceholder>.Instance.lightGreenColor;
        }
        else
        {
            indicationColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
        }
        circleIndicator.color = indicationColor;

        for (int i = 0; i < directionArrows.Length; i++)
        {
            directionArrows[i].color = indicationColor;
        }
        
        // Returning early skips the base checks and leaves the secure-zone message in helperText.
        if(tempStatus == false)
        {
            return false;
        }

        // Once the zone test passes, the base desk rules decide the result and the indicator is
        // recoloured to match.
        tempStatus = base.IsLegalPosition(positionArray, ref helperText);

        if (tempStatus)
        {
            indicationColor = Singleton<DataPlaceholder>.Instance.lightGreenColor;
        }
        else
        {
            indicationColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
        }
        circleIndicator.color = indicationColor;

        for (int i = 0; i < directionArrows.Length; i++)
        {
            directionArrows[i].color = indicationColor;
        }

        return tempStatus;
    }

    public override void ToggleActivation(bool status)
    {
        base.ToggleActivation(status);
        // Activating creates job tasks only if none exist yet, because forceCreation is false
        // here.
        if(status)
        {
            CreateJobTasks(false);
        }
        else
        {
            // Deactivating completes every job task tied to this object's reference ID and clears
            // all four employee flags. It also resets hasCreatedJobTasks, so the next activation
            // creates the tasks again.
            Singleton<JobTaskController>.Instance.CompleteJobTaskByObject(GetReferenceID());
            ActivateDeactivateMetalDetector(false);
            ActivateDeactivateXRaySystemEmployeeSearch(false);
            ActivateDeactivateXRaySystemEmployeeOperations(false);
            ActivateDeactivateXRaySystemEmployeeHelp(false);
            isOperated = false;
            hasCreatedJobTasks = false;
        }

        // Occupancy is cleared in both directions.
        metalDetectorOccupied = false;
        XRaySystemOccupied = false;
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        base.ChangeToPlaced(setFolder);

        // After the base placement, the grid is asked to try forming an area from this item.
        Singleton<GridController>.Instance.TryCreateAreaFromItem(this);
    }

    #region "IObjectConnectable Methods"

        public bool IsConnected(Enums.ConnectableObjectType connectableObjectType)
        {
            return false;
        }

        public bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
        {
            return false;
        }
        
        public bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType)
        {
            return true;
        }
        public void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType) { }

        public List<ConnectedObjectDataPackage> GetConnectedObjects()
        {
            return null;
        }

        public void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove) { }
    #endregion

    #region "Security Station Methods"

    public override void CreateJobTasks(bool forceCreation)
    {
        // Tasks are created when the desk is activated and has none yet; forceCreation bypasses
        // both conditions.
        if ((isActivated && hasCreatedJobTasks == false) || forceCreation == true)
        {
            CreateSecurityStationJobTasks();
            hasCreatedJobTasks = true;
        }
    }

    /// <summary>
    /// Every station gets an operation task at employee interaction point 0. The full-size station
    /// also gets help, search and metal detector tasks at points 1 to 3. All are continuous, for
    /// security employees in the open zone, and each carries this station's reference ID.
    /// </summary>
    private void CreateSecurityStationJobTasks()
    {
        //Create Job Tasks for "Activation"
        Singleton<JobTaskController>.Instance.CreateGenericJobTask(
            Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(),
            Enums.JobTaskOccuranceType.Continuous,
            string.Empty,
            Enums.EmployeeType.Security,
            Enums.EmployeeJobTaskType.SecurityStationOperation,
            new string[] { referenceID },
            GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Employee).position,
            GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Employee).eulerAngles,
            Enums.GenericZoneType.OpenZone);

        if (itemType != Enums.ItemType.SmallSecurityStation)
        {
            Singleton<JobTaskController>.Instance.CreateGenericJobTask(
                Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(),
                Enums.JobTaskOccuranceType.Continuous,
                string.Empty,
                Enums.EmployeeType.Security,
                Enums.EmployeeJobTaskType.SecurityStationHelp,
                new string[] { referenceID },
                GetInteractionPointByIndexAndPersonType(1, Enums.PersonType.Employee).position,
                GetInteractionPointByIndexAndPersonType(1, Enums.PersonType.Employee).eulerAngles,
                Enums.GenericZoneType.OpenZone);
            Singleton<JobTaskController>.Instance.CreateGenericJobTask(
                Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(),
                Enums.JobTaskOccuranceType.Continuous,
                string.Empty,
                Enums.EmployeeType.Security,
                Enums.EmployeeJobTaskType.SecurityStationSearch,
                new string[] { referenceID },
                GetInteractionPointByIndexAndPersonType(2, Enums.PersonType.Employee).position,
                GetInteractionPointByIndexAndPersonType(2, Enums.PersonType.Employee).eulerAngles,
                Enums.GenericZoneType.OpenZone);
            Singleton<JobTaskController>.Instance.CreateGenericJobTask(
                Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(),
                Enums.JobTaskOccuranceType.Continuous,
                string.Empty,
                Enums.EmployeeType.Security,
                Enums.EmployeeJobTaskType.SecurityStationMetalDetector,
                new string[] { referenceID },
                GetInteractionPointByIndexAndPersonType(3, Enums.PersonType.Employee).position,
                GetInteractionPointByIndexAndPersonType(3, Enums.PersonType.Employee).eulerAngles,
                Enums.GenericZoneType.OpenZone);
        }

        // The next regeneration time is the current continuous time plus the shift length of the
        // SecurityStationHelp task type.
        TimeToRegenerateJobTasks = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(
       Singleton<JobTaskController>.Instance.GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType.SecurityStationHelp));
}

    public override void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
    {
        // Looks up the employee's current job task and sets the flag for its type to status. An
        // unknown task ID changes nothing, and a task of another type only clears occupancy.
        tempJobTask = Singleton<JobTaskController>.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.currentJobTaskReferenceID);

        if (tempJobTask != null)
        {
            switch (tempJobTask.employeeJobTaskType)
            {
                case Enums.EmployeeJobTaskType.SecurityStationMetalDetector:
                    ActivateDeactivateMetalDetector(status);
                    break;
                case Enums.EmployeeJobTaskType.SecurityStationSearch:
                    ActivateDeactivateXRaySystemEmployeeSearch(status);
                    break;
                case Enums.EmployeeJobTaskType.SecurityStationOperation:
                    ActivateDeactivateXRaySystemEmployeeOperations(status);
                    break;
                case Enums.EmployeeJobTaskType.SecurityStationHelp:
                    ActivateDeactivateXRaySystemEmployeeHelp(status);
                    break;
            }
            // Any change in staffing clears both occupancy flags.
            metalDetectorOccupied = false;
            XRaySystemOccupied = false;
        }
    }

    private void ActivateDeactivateMetalDetector(bool status)
    {
        metalDetectorEmployeeActivated = status;
    }
    
    private void ActivateDeactivateXRaySystemEmployeeSearch(bool status)
    {
        XRaySystemEmployeeSearchActivated = status;
    }

    private void ActivateDeactivateXRaySystemEmployeeOperations(bool status)
    {
        XRaySystemEmployeeMonitorActivated = status;
    }
    
    private void ActivateDeactivateXRaySystemEmployeeHelp(bool status)
    {
        XRaySystemEmployeeHelpActivated = status;
    }

    private IEnumerator CheckActivationStatus()
    {
        while (true)
        {
            if (isBuilt)
            {
                if (!isOperated)
                {
                    // Because && binds tighter than ||, this reads: a full station with all four
                    // flags set, or a small station with the monitor flag set. Other item types
                    // never switch.
                    if (itemType == Enums.ItemType.SecurityStation &&
                        metalDetectorEmployeeActivated && XRaySystemEmployeeSearchActivated
                     && XRaySystemEmployeeMonitorActivated && XRaySystemEmployeeHelpActivated ||
                        itemType == Enums.ItemType.SmallSecurityStation &&
                        XRaySystemEmployeeMonitorActivated)
                    {
                        ActivateDeactivateSecurityStation(true);
                    }
                }
                else
                {
                    // Deactivation mirrors activation. A full station stays operated until all
                    // four flags are clear, so losing a single employee does not stop it.
                    if (itemType == Enums.ItemType.SecurityStation &&
                        !metalDetectorEmployeeActivated && !XRaySystemEmployeeSearchActivated
                     && !XRaySystemEmployeeMonitorActivated && !XRaySystemEmployeeHelpActivated ||
                        itemType == Enums.ItemType.SmallSecurityStation &&
                        !XRaySystemEmployeeMonitorActivated)
                    {
                        ActivateDeactivateSecurityStation(false);
                    }
                }
            }
            // Polls once per Utils.oneSecondWait rather than every frame.
            yield return Utils.oneSecondWait;
        }
    }

    private void ActivateDeactivateSecurityStation(bool status)
    {
        // Only the full station has a belt animator; speed 1 plays the belt and speed 0 freezes
        // it.
        if(itemType == Enums.ItemType.SecurityStation)
        {
            if (status)
            {
                XRaySystemConveyorBeltAnimator.speed = 1;
            }
            else
            {
                XRaySystemConveyorBeltAnimator.speed = 0;
            }
        }

        metalDetectorGoStopLight.enabled = status;

        if (status)
        {
            // The coroutine is started by name because StopCoroutine with a string only stops
            // coroutines that were started the same way.
            StartCoroutine("MetalDetectorGoStopLightController");
        }
        else
        {
            StopCoroutine("MetalDetectorGoStopLightController");
        }

        if (!status)
        {
            // Shutdown also starts the base desk's AnalyzeDeskOperatedStatus(false) before
            // isOperated is cleared.
            StartCoroutine(AnalyzeDeskOperatedStatus(false));
        }

        isOperated = status;

        if (status)
        {
            // Queuers are released once the station is operated; shutting down leaves
            // queuersShouldWait unchanged here.
            queuersShouldWait = false;
        }
    }

    #endregion

    #region "Metal Detector Methods"

    /// <summary>
    /// A roll from Utils.RandomRangeI below 2 counts as a detection: the light flashes, the audio
    /// source plays and false is returned. Any other roll passes with true.
    /// </summary>
    public bool RequestMetalDetectionAnalysis()
    {
        int RNGEffect = Utils.RandomRangeI(0f, 10f);

        if (RNGEffect < 2)
        {
            StartCoroutine(FlashMetalDetectorDetectionLight());
            audioSource.Play();
            return false;
        }
        else
        {
            return true;
        }
    }
    #endregion

    #region "X-Ray System Methods"

    /// <summary>
    /// Threat levels above 2 flash the X-ray light, so 3 flashes and 2 does not. The asset is
    /// marked scanned either way, which lets AssetUI reveal its contents.
    /// </summary>
    public void ScanAsset(TransportableAssetModel objectToScan)
    {
        //Check if the asset contains something that might warrant a threat of some sort.
        if (objectToScan.threatLevel > 2)
        {
            StartCoroutine(FlashXRaySystemDetectionLight());
        }
        
        objectToScan.hasBeenScanned = true;
    }
    #endregion

    #region "Light Coroutines"

    /// <summary>
    /// Runs every frame while the station is operated. The light is red while a detection flash is
    /// on or the detector is occupied, and green otherwise.
    /// </summary>
    private IEnumerator MetalDetectorGoStopLightController()
    {
        while (true)
        {
            if (metalDetectorLightisFlashing)
            {
                metalDetectorGoStopLight.color = Color.red;
            }
            else if (metalDetectorOccupied)
            {
                metalDetectorGoStopLight.color = Color.red;
            }
            else
            {
                metalDetectorGoStopLight.color = Color.green;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows the detection light for one 0.1 second wait; meanwhile the flashing flag keeps the
    /// go/stop light red.
    /// </summary>
    private IEnumerator FlashMetalDetectorDetectionLight()
    {
        metalDetectorLightisFlashing = true;

        metalDetectorDetectionLight.enabled = true;
        yield return lightFlashWait;
        metalDetectorDetectionLight.enabled = false;

        metalDetectorLightisFlashing = false;
    }

    /// <summary>
    /// true shows the detection light in yellow. false restores red and hides the light, so later
    /// detection flashes appear red.
    /// </summary>
    private void FlashMetalDetectorMaintenanceBeacon(bool status)
    {
        if (status)
        {
            metalDetectorDetectionLight.color = Color.yellow;
            metalDetectorDetectionLight.enabled = true;
        }
        else
        {
            metalDetectorDetectionLight.color = Color.red;
            metalDetectorDetectionLight.enabled = false;
        }
    }
    
    /// <summary>
    /// Gives three 0.1 second pulses separated by 0.1 second gaps, about half a second in all, with
    /// the flashing flag set throughout.
    /// </summary>
    private IEnumerator FlashXRaySystemDetectionLight()
    {
        XRaySystemDetectionLightisFlashing = true;
        XRaySystemDetectionLight.enabled = true;
        yield return lightFlashWait;
        XRaySystemDetectionLight.enabled = false;
        yield return lightFlashWait;
        XRaySystemDetectionLight.enabled = true;
        yield return lightFlashWait;
        XRaySystemDetectionLight.enabled = false;
        yield return lightFlashWait;
        XRaySystemDetectionLight.enabled = true;
        yield return lightFlashWait;
        XRaySystemDetectionLight.enabled = false;
        XRaySystemDetectionLightisFlashing = false;
    }
        
#endregion

    public void SetObjectFromSerializer(SecurityStationSerializable sss)
    {
        // Occupancy is cleared rather than read from the saved data, so nobody counts as inside
        // the detector or X-ray after loading.
        metalDetectorOccupied = false;
        XRaySystemOccupied = false;

        metalDetectorEmployeeActivated = sss.metalDetectorEmployeeActivated;
        XRaySystemEmployeeSearchActivated = sss.XRaySystemEmployeeSearchActivated;
        XRaySystemEmployeeMonitorActivated = sss.XRaySystemEmployeeMonitorActivated;
        XRaySystemEmployeeHelpActivated = sss.XRaySystemEmployeeHelpActivated;

        acceptPAX = sss.acceptPAX;
        acceptEMP = sss.acceptEMP;

        // The base restore runs after the flags are set. ActivateDeactivateSecurityStation then
        // applies the belt, light and coroutine state for whatever isOperated holds afterwards.
        base.SetObjectFromSerializer(sss);

        ActivateDeactivateSecurityStation(isOperated);
    }
}

[Serializable]
public class SecurityStationSerializable : DeskItemSerializeable
{
    //Deterimens if it is occupied
    public bool XRaySystemOccupied;
    public bool metalDetectorOccupied;

    //Describes the activation of metal detector
    public bool metalDetectorEmployeeActivated;
    public bool XRaySystemEmployeeSearchActivated;
    public bool XRaySystemEmployeeMonitorActivated;
    public bool XRaySystemEmployeeHelpActivated;

    public bool acceptPAX;
    public bool acceptEMP;

    /// <summary>
    /// Copies occupancy, the four employee flags and the accept settings from the controller, then
    /// lets the base class copy the desk data.
    /// </summary>
    public void SetObjectForSerializer(SecurityStationController scs)
    {
        XRaySystemOccupied = scs.XRaySystemOccupied;
        metalDetectorOccupied = scs.metalDetectorOccupied;

        metalDetectorEmployeeActivated = scs.metalDetectorEmployeeActivated;
        XRaySystemEmployeeSearchActivated = scs.XRaySystemEmployeeSearchActivated;
        XRaySystemEmployeeMonitorActivated = scs.XRaySystemEmployeeMonitorActivated;
        XRaySystemEmployeeHelpActivated = scs.XRaySystemEmployeeHelpActivated;

        acceptPAX = scs.acceptPAX;
        acceptEMP = scs.acceptEMP;

        base.SetObjectForSerializer(scs);
    }
}
