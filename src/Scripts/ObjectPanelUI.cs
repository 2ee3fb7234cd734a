/*
 * Runs the single object info panel for placed objects and vehicles. Initialize caches one display
 * per object kind under DataDisplay, and LoadPanel picks the display by the object's runtime type,
 * sets the name field, position offsets and refresh rate, then shows the panel. The display
 * scripts call back into SpawnButton, SpawnMessageDisplay and the selector spawner to fill the
 * shared ObjectUIList, and HidePanel destroys those children and unhooks the name field.
 * ConnectToConnectableObject runs a coroutine that follows the mouse until the player clicks a
 * valid target or cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObjectPanelUI : GenericObjectPanelUI
{
    /// <summary>
    /// Set in Initialize, so it is only usable after that has run.
    /// </summary>
    public static ObjectPanelUI Instance;

    private CheckInDeskUI checkInDeskDisplay;
    private SecurityStationUI securityStationDisplay;
    private CargoBayUI cargoBayDisplay;
    private BoardingDeskUI boardingDeskDisplay;
    private VehicleDepotUI vehicleDepotDisplay;
    private FuelDepotUI fuelDepotDisplay;
    private StandUI standDisplay;
    private RunwayUI runwayDisplay;
    private BathroomUI bathroomDisplay;
    private StaffRoomUI staffRoomDisplay;
    private BusinessRoomUI businessRoomDisplay;
    private BaggageClaimAreaUI baggageClaimAreaDisplay;
    private BusUI busDisplay;
    private FuelTruckUI fuelTruckDisplay;
    private TransitStructureUI transitStructureDisplay;

    /// <summary>
    /// Every child GameObject of DataDisplay, used by HideDisplays so that only the chosen display
    /// ends up visible.
    /// </summary>
    private List<GameObject> displays;

    private Transform dataDisplayTransform;
    private Transform objectUITransform;

    private InputField objectNameInputField;

    public GameObject objectPanelButtonPrefab;
    public GameObject objectPanelMessageDisplayPrefab;
    public GameObject objectPanelNbrOfStationedEmployeesSelectorPrefab;

    /// <summary>
    /// The display that LoadPanel picked, or null when nothing is shown. UpdatePanel and HidePanel
    /// forward to it.
    /// </summary>
    private IObjectPanel currentDisplay;

    private GameObject tempUIObject;
    private Button tempButton;

    /// <summary>
    /// Per-load flags reset at the start of the placeable-object LoadPanel. shouldCenter picks zero
    /// offsets, and isNameable can veto renaming on top of the object's own IsNameable.
    /// </summary>
    private bool shouldCenter;
    private bool isNameable;
    private List<PlaceableObject> collidingObjects;
    /// <summary>
    /// Kept across frames and across connection attempts, as it is only ever assigned, never
    /// cleared.
    /// </summary>
    private PlaceableObject tempConnectionObject;

    public override void Initialize()
    {
        base.Awake();
        Instance = this;

        dataDisplayTransform = transform.Find("DataDisplay").transform;
        // Passing true finds displays on inactive children as well, which they are while hidden.
        checkInDeskDisplay = dataDisplayTransform.GetComponentInChildren<CheckInDeskUI>(true);
        securityStationDisplay = dataDisplayTransform.GetComponentInChildren<SecurityStationUI>(true);
        boardingDeskDisplay = dataDisplayTransform.GetComponentInChildren<BoardingDeskUI>(true);
        cargoBayDisplay = dataDisplayTransform.GetComponentInChildren<CargoBayUI>(true);
        vehicleDepotDisplay = dataDisplayTransform.GetComponentInChildren<VehicleDepotUI>(true);
        fuelDepotDisplay = dataDisplayTransform.GetComponentInChildren<FuelDepotUI>(true);
        standDisplay = dataDisplayTransform.GetComponentInChildren<StandUI>(true);
        runwayDisplay = dataDisplayTransform.GetComponentInChildren<RunwayUI>(true);
        bathroomDisplay = dataDisplayTransform.GetComponentInChildren<BathroomUI>(true);
        staffRoomDisplay = dataDisplayTransform.GetComponentInChildren<StaffRoomUI>(true);
        businessRoomDisplay = dataDisplayTransform.GetComponentInChildren<BusinessRoomUI>(true);
        baggageClaimAreaDisplay = dataDisplayTransform.GetComponentInChildren<BaggageClaimAreaUI>(true);
        busDisplay = dataDisplayTransform.GetComponentInChildren<BusUI>(true);
        fuelTruckDisplay = dataDisplayTransform.GetComponentInChildren<FuelTruckUI>(true);
        transitStructureDisplay = dataDisplayTransform.GetComponentInChildren<TransitStructureUI>(true);

        displays = new List<GameObject>();

        for (int i = 0; i < dataDisplayTransform.childCount; i++)
        {
            displays.Add(dataDisplayTransform.GetChild(i).gameObject);
        }

        // Each display is initialized here, before any LoadPanel call uses it.
        checkInDeskDisplay.Initialize();
        securityStationDisplay.Initialize();
        boardingDeskDisplay.Initialize();
        cargoBayDisplay.Initialize();
        vehicleDepotDisplay.Initialize();
        fuelDepotDisplay.Initialize();
        standDisplay.Initialize();
        runwayDisplay.Initialize();
        bathroomDisplay.Initialize();
        staffRoomDisplay.Initialize();
        businessRoomDisplay.Initialize();
        baggageClaimAreaDisplay.Initialize();
        busDisplay.Initialize();
        fuelTruckDisplay.Initialize();
        transitStructureDisplay.Initialize();

        objectUITransform = transform.Find("ObjectUIArea").Find("ObjectUIList").transform;
        objectNameInputField = transform.Find("ObjectNameInputField").GetComponent<InputField>();

        collidingObjects = new List<PlaceableObject>();
    }

    /// <summary>
    /// Returns true and shows the panel when the object's type has a display, and otherwise hides
    /// the panel and returns false. The checks run in order and the first type match wins.
    /// </summary>
    public bool LoadPanel(PlaceableObject placeableObject)
    {
        gameObject.SetActive(true);

        // Clears the previous object's display and flags before choosing a new one.
        HideDisplays();
        currentDisplay = null;
        shouldCenter = false;
        isNameable = true;

        //Check-in Desk
        if (placeableObject is CheckInDeskController)
        {
            checkInDeskDisplay.LoadDisplay(placeableObject as CheckInDeskController);
            currentDisplay = checkInDeskDisplay;
            // updateTextFrequency, offsetX, offsetY and referenceTransform are members of the base
            // panel and are set here before ShowPanel.
            updateTextFrequency = 1f;
        }
        //Security Station
        else if (placeableObject is SecurityStationController)
        {
            securityStationDisplay.LoadDisplay(placeableObject as SecurityStationController);
            currentDisplay = securityStationDisplay;
            updateTextFrequency = 3f;
        }
        //Boarding Desk
        else if (placeableObject is BoardingDeskController)
        {
            boardingDeskDisplay.LoadDisplay(placeableObject as BoardingDeskController);
            currentDisplay = boardingDeskDisplay;
            updateTextFrequency = 1f;
        }
        //Cargo Bay
        else if (placeableObject is CargoBayController)
        {
            cargoBayDisplay.LoadDisplay(placeableObject as CargoBayController);
            currentDisplay = cargoBayDisplay;
            updateTextFrequency = 2f;
        }
        //Vehicle Depot
        else if (placeableObject is VehicleDepotController)
        {
            vehicleDepotDisplay.LoadDisplay(placeableObject as VehicleDepotController);
            currentDisplay = vehicleDepotDisplay;
            updateTextFrequency = 1f;
        }
        //Fuel Depot
        else if (placeableObject is FuelDepotController)
        {
            fuelDepotDisplay.LoadDisplay(placeableObject as FuelDepotController);
            currentDisplay = fuelDepotDisplay;
            shouldCenter = true;
            updateTextFrequency = 0.5f;
        }
        //Transit Structure
        else if (placeableObject is TransitStructureController)
        {
            transitStructureDisplay.LoadDisplay(placeableObject as TransitStructureController);
            currentDisplay = transitStructureDisplay;
            updateTextFrequency = 1f;
        }
        //Stand
        else if (placeableObject is StandModel)
        {
            standDisplay.LoadDisplay(placeableObject as StandModel);
            currentDisplay = standDisplay;
            updateTextFrequency = 0.5f;

            // A stand is centered only while a turnaround is in progress.
            if ((placeableObject as StandModel).turnaroundInProgress)
            {
                shouldCenter = true;
            }
        }
        //Runway
        else if (placeableObject is RunwayModel)
        {
            runwayDisplay.LoadDisplay(placeableObject as RunwayModel);
            currentDisplay = runwayDisplay;
            updateTextFrequency = 1f;
        }
        //Various Rooms
        else if (placeableObject is PlaceableRoom)
        {
            //Bathroom
            if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.Bathroom)
            {
                bathroomDisplay.LoadDisplay(placeableObject as PlaceableRoom);
                currentDisplay = bathroomDisplay;
                updateTextFrequency = 0.5f;
            }
            //Staff Room
            else if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.StaffRoom)
            {
                staffRoomDisplay.LoadDisplay(placeableObject as PlaceableRoom);
                currentDisplay = staffRoomDisplay;
                updateTextFrequency = 3f;
            }
            //Business Rooms
            else if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.FoodRoom ||
                     (placeableObject as PlaceableRoom).roomType == Enums.RoomType.ShopRoom)
            {
                businessRoomDisplay.LoadDisplay(placeableObject as PlaceableRoom);
                currentDisplay = businessRoomDisplay;
                updateTextFrequency = 1f;

                // A food or shop room that already has a business reference ID cannot be renamed.
                if (!(placeableObject as PlaceableRoom).businessReferenceID.Equals(string.Empty))
                {
                    isNameable = false;
                }
            }
            //Baggage Claim Area
            else if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.DomesticBaggageClaimArea ||
                     (placeableObject as PlaceableRoom).roomType == Enums.RoomType.InternationalBaggageClaimArea)
            {
                baggageClaimAreaDisplay.LoadDisplay(placeableObject as PlaceableRoom);
                currentDisplay = baggageClaimAreaDisplay;
                updateTextFrequency = 1f;
            }
        }

        if (currentDisplay != null)
        {
            //Object name input field
            objectNameInputField.text = placeableObject.ObjectName;

            if (placeableObject.IsNameable && isNameable)
            {
                objectNameInputField.interactable = true;

                // Each edit writes straight to the object's name. HidePanel removes this listener
                // so that it does not carry over to the next object.
                objectNameInputField.onValueChanged.AddListener(delegate (string input)
                {
                    placeableObject.ObjectName = input;
                });
            }
            else
            {
                objectNameInputField.interactable = false;

                //Boarding Desk
                if (placeableObject is BoardingDeskController)
                {
                    // A boarding desk that cannot be renamed gets its name set by its display
                    // instead.
                    boardingDeskDisplay.SetBoardingDeskName();
                }
            }

            //Panel offsets
            if (shouldCenter)
            {
                offsetX = 0f;
                offsetY = 0f;
            }
            else
            {
                // Non-centered panels sit 300 units to the side of the object on x.
                offsetX = 300f;
                offsetY = 0f;
            }

            //Reference transform
            referenceTransform = placeableObject.transform;

            ShowPanel(true);

            return true;
        }

        HidePanel();

        return false;
    }

    /// <summary>
    /// Vehicle version of LoadPanel: only buses and fuel trucks have displays, any other vehicle
    /// hides the panel and returns false, and the offset is always 300 on x.
    /// </summary>
    public bool LoadPanel(VehicleController vehicle)
    {
        gameObject.SetActive(true);

        HideDisplays();
        currentDisplay = null;

        //Bus
        if (vehicle is BusController)
        {
            busDisplay.LoadDisplay(vehicle as BusController);
            currentDisplay = busDisplay;
        }
        //Fuel Truck
        else if (vehicle is FuelTruckController)
        {
            fuelTruckDisplay.LoadDisplay(vehicle as FuelTruckController);
            currentDisplay = fuelTruckDisplay;
        }

        if (currentDisplay != null)
        {
            //Object name input field
            objectNameInputField.text = vehicle.ObjectName;

            if (vehicle.IsNameable)
            {
                objectNameInputField.interactable = true;

                objectNameInputField.onValueChanged.AddListener(delegate (string input)
                {
                    vehicle.ObjectName = input;
                });
            }
            else
            {
                objectNameInputField.interactable = false;
            }

            //Reference transform
            referenceTransform = vehicle.transform;
            offsetX = 300f;
            offsetY = 0f;

            ShowPanel(true);

            return true;
        }

        HidePanel();

        return false;
    }

    /// <summary>
    /// Adds a new button to the shared object UI list. It is destroyed again by HidePanel.
    /// </summary>
    public Button SpawnButton(string buttonText, Color buttonColor, System.Action buttonCallback, bool isInteractable = true)
    {
        tempUIObject = Instantiate(objectPanelButtonPrefab, objectUITransform);
        tempButton = tempUIObject.GetComponent<Button>();

        SetButton(tempButton, buttonText, buttonColor, buttonCallback, isInteractable);

        return tempButton;
    }

    public void SetButton(Button button, string buttonText, Color buttonColor, System.Action buttonCallback, bool isInteractable = true)
    {
        // Clears earlier callbacks first, so reusing a button through SetButton does not stack
        // handlers.
        button.onClick.RemoveAllListeners();

        button.GetComponentInChildren<Text>().text = buttonText;
        button.GetComponentInChildren<Image>().color = buttonColor;
        button.interactable = isInteractable;

        button.onClick.AddListener(() =>
        {
            buttonCallback();
        });
    }

    public void SpawnMessageDisplay(string headerText, string messageText, Color displayBackgroundColor)
    {
        tempUIObject = Instantiate(objectPanelMessageDisplayPrefab, objectUITransform);

        Text tempHeaderText = tempUIObject.transform.Find("HeaderText").transform.GetComponent<Text>();
        Text tempMessageText = tempUIObject.transform.Find("MessageText").transform.GetComponent<Text>();

        tempHeaderText.text = headerText;
        tempMessageText.text = messageText;

        // Header and message text colors are picked from the background color so the text stays
        // readable on it.
        tempHeaderText.color = Utils.GetReadableTextColorByComponentBackgroundColor(displayBackgroundColor);
        tempMessageText.color = Utils.GetReadableTextColorByComponentBackgroundColor(displayBackgroundColor);

        tempUIObject.GetComponent<Image>().color = displayBackgroundColor;
    }

    public void SpawnNbrOfStationedEmployeesSelector(IJobTaskObject jobTaskObject, string employeeTitle)
    {
        tempUIObject = Instantiate(objectPanelNbrOfStationedEmployeesSelectorPrefab, objectUITransform);
        // The selector needs LoadHandler right after it is instantiated, before any click can
        // reach it.
        tempUIObject.GetComponent<ObjectPanelNbrOfStationedEmployeesSelectorHandler>().LoadHandler(jobTaskObject, employeeTitle);
    }

    public void SetObjectNameInputField(string text)
    {
        objectNameInputField.text = text;
    }

    public override void UpdatePanel()
    {
        if (currentDisplay != null)
        {
            currentDisplay.UpdatePanel();
        }
    }

    /// <summary>
    /// Draws a connection line from the origin point and starts the mouse-driven connection
    /// coroutine. connectionSuccessCallback runs after each successful connection.
    /// </summary>
    public void ConnectToConnectableObject(Enums.ConnectableObjectType connectableObjectType, Vector3 connectableObjectOriginPosition, IObjectConnectable connectableObject, System.Action connectionSuccessCallback)
    {
        ConnectionLineHandler.Instance.EnableConnectionLine(connectableObjectOriginPosition);
        StartCoroutine(AttemptConnectToConnectableObject(connectableObjectType, connectableObject, connectionSuccessCallback));
    }

    private IEnumerator AttemptConnectToConnectableObject(Enums.ConnectableObjectType connectableObjectType, IObjectConnectable connectableObject, System.Action connectionSuccessCallback)
    {
        bool isLegal = false;
        string referenceIDToReturn = string.Empty;

        while (true)
        {
            // Each frame starts as illegal and only becomes legal if an object under the mouse
            // matches the requested connection type.
            isLegal = false;

            collidingObjects = GridController.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(CameraController.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0f));
            // When several objects under the mouse match, the last one in the list wins and sets
            // both the target and the returned ID.
            for (int i = 0; i < collidingObjects.Count; i++)
            {
                //Items
                if (collidingObjects[i] is PlaceableItem)
                {
                    switch (connectableObjectType)
                    {
                        //Cargo Bay
                        case Enums.ConnectableObjectType.CargoBay:
                            if ((collidingObjects[i] as PlaceableItem).itemType == Enums.ItemType.CargoBay)
                            {
                                tempConnectionObject = collidingObjects[i];
                                referenceIDToReturn = tempConnectionObject.GetReferenceID();
                                isLegal = true;
                            }
                            break;
                        //Security Station
                        case Enums.ConnectableObjectType.SecurityStation:
                            if ((collidingObjects[i] as PlaceableItem).itemType == Enums.ItemType.SecurityStation ||
                                (collidingObjects[i] as PlaceableItem).itemType == Enums.ItemType.SmallSecurityStation)
                            {
                                tempConnectionObject = collidingObjects[i];
                                referenceIDToReturn = tempConnectionObject.GetReferenceID();
                                isLegal = true;
                            }
                            break;
                        //Check-In Desk
                        case Enums.ConnectableObjectType.CheckInDesk:
                            if ((collidingObjects[i] as PlaceableItem).itemType == Enums.ItemType.CheckInDesk)
                            {
                                tempConnectionObject = collidingObjects[i];
                                referenceIDToReturn = tempConnectionObject.GetReferenceID();
                                isLegal = true;
                            }
                            break;
                    }
                }

                //Structures
                if (collidingObjects[i] is PlaceableStructure)
                {
                    switch (connectableObjectType)
                    {
                        //Stand
                        case Enums.ConnectableObjectType.AircraftStand:
                            if ((collidingObjects[i] as PlaceableStructure).structureType == Enums.StructureType.AircraftStand)
                            {
                                tempConnectionObject = collidingObjects[i];
                                referenceIDToReturn = tempConnectionObject.GetReferenceID();
                                isLegal = true;
                            }
                            break;
                        //Taxiway Node
                        case Enums.ConnectableObjectType.TaxiwayNode:
                            if (collidingObjects[i] is TaxiwayNodeModel)
                            {
                                tempConnectionObject = collidingObjects[i];
                                referenceIDToReturn = tempConnectionObject.GetReferenceID();
                                isLegal = true;
                            }
                            break;
                    }
                }
            }

            // Refuses a target that is already connected. tempConnectionObject is not cleared each
            // frame, so this checks the most recently matched object.
            if (tempConnectionObject != null && connectableObject.ConnectionExists(tempConnectionObject.GetReferenceID(), connectableObjectType))
            {
                isLegal = false;
            }

            // The line is green for a valid target and red otherwise, refreshed every frame.
            if (isLegal)
            {
                ConnectionLineHandler.Instance.SetColor(DataPlaceholder.Instance.lightGreenColor);
            }
            else
            {
                ConnectionLineHandler.Instance.SetColor(DataPlaceholder.Instance.lightRedColor);
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Clicking a valid target connects it and runs the callback, while clicking
                // anywhere invalid ends the whole attempt.
                if (isLegal)
                {
                    connectableObject.ConnectObject(referenceIDToReturn, connectableObjectType);
                    connectionSuccessCallback();
                }
                else
                {
                    break;
                }

                // After a success, objects that accept several connections of this type restart
                // the line and keep looping; the others stop here.
                if (!connectableObject.MultipleConnectionsPossible(connectableObjectType))
                {
                    break;
                }
                else
                {
                    ConnectionLineHandler.Instance.RestartConnectionAttempt();
                }
            }

            yield return null;
        }

        // Reached only through a break, which removes the line once the attempt ends.
        ConnectionLineHandler.Instance.DisableConnectionLine();
    }

    public void RemoveConnectableObjectConnection(string connectedObjectReferenceIDToRemove, IObjectConnectable connectedObject, System.Action callback)
    {
        connectedObject.ClearConnectedObjectConnection(connectedObjectReferenceIDToRemove);
        // The callback runs after the connection is cleared, so the caller can refresh its
        // display.
        callback();
    }

    public void DestoryAllObjectPanelUIPrefabChildren()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount stays constant and
        // indexing through it reaches every child.
        for (int i = 0; i < objectUITransform.childCount; i++)
        {
            Destroy(objectUITransform.GetChild(i).gameObject);
        }
    }

    private void HideDisplays()
    {
        for (int i = 0; i < displays.Count; i++)
        {
            displays[i].gameObject.SetActive(false);
        }
    }

    public override void HidePanel()
    {
        // Takes down the selected-contract view together with the panel.
        SelectedContractUI.Instance.ToggleSelectedContract(false);

        if (currentDisplay != null)
        {
            currentDisplay.HidePanel();
        }

        // Listeners are removed before the text is cleared, otherwise clearing it would rename the
        // last object to an empty string.
        objectNameInputField.onValueChanged.RemoveAllListeners();
        objectNameInputField.text = string.Empty;

        // Removes every button, message and selector spawned for the object, so the next LoadPanel
        // starts with an empty list.
        DestoryAllObjectPanelUIPrefabChildren();
        ConnectionLineHandler.Instance.DestroyAllConnectionLines();

        // Nulled after the display is hidden, so UpdatePanel stops forwarding to it.
        currentDisplay = null;

        base.HidePanel();
    }
}
