/*
 * Represents a player-built room or area on the airport grid and keeps its zone, permission,
 * business and conveyor-belt connection state. IsLegalPosition checks a dragged footprint against
 * colliding grid objects, SetDefaultRoomProperties sets up a new room, and ChangeToPlaced tags the
 * items inside its bounds with its room type. Most item queries filter the building's item lists
 * by the rectangle from roomStartPos to roomEndPos. ToggleActivation works out whether the room is
 * operated from RoomRequirementsMet and passes that state on to attached counters. ResetRoom and
 * DeleteRoom undo business and placement state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//this should not be confused with a business (a business is run by employees) so Shop or Food room will not be a business
//it just needs to be populated with shelves, etc
public class PlaceableRoom : PlaceableObject, IObjectConnectable, IJobTaskObject
{
    public Enums.RoomType roomType;
    /// <summary>
    /// An empty string means no business is linked; JobTaskObjectActive and CurrentBusiness both
    /// key off this value.
    /// </summary>
    public string businessReferenceID = string.Empty;
    /// <summary>
    /// Reference IDs of desks that ToggleActivation switches on or off together with this room.
    /// </summary>
    public List<string> attachedCountersReferenceIDs;

    public float roomValuePercent;
    public float roomCleanlinessPercent;

    //zones
    public Enums.GenericZoneType genericZoneType;
    public Enums.SpecificZoneType specificZoneType;

    //configurations
    public List<Enums.PersonType> allowedPersonType;
    public List<Enums.EmployeeType> allowedEmployeeTypes;
    public List<Enums.PersonWealthClass> allowedPassengerTypes;
    public Enums.Gender allowedGender;

    //dimensions
    public Vector2 roomStartPos;
    /// <summary>
    /// After SetDefaultRoomProperties, roomStartPos is the top-left corner and roomEndPos the
    /// bottom-right, so x grows from start to end while y shrinks; every bounds check in this class
    /// depends on that order.
    /// </summary>
    public Vector2 roomEndPos;
    public Vector2 roomSize;
    /// <summary>
    /// Used as the retry count in GetRandomWalkableRoomPosition, which recomputes it before each
    /// use.
    /// </summary>
    public float nodesInRoom;

    //conveyor belt
    public List<string> designatedFlightReferenceIDs;
    /// <summary>
    /// Holds at most one cargo bay; ConnectObject overwrites it and ClearConnectedObjectConnection
    /// sets it back to empty.
    /// </summary>
    public string connectedCargoBayReferenceID;

    public AudioSource audioSource;
    public SpriteRenderer roomSpriteRenderer;
    public SpriteRenderer overlayLightImage;
    public Image signImage;
    public Text roomText;
    public RectTransform rectTransform;
    /// <summary>
    /// Holds the colour last picked by SetColorAccordingToType.
    /// </summary>
    public Color32 currentColor;

    //temp
    private List<PlaceableItem> tempItemList;
    private List<PlaceableItem> returnItemList;
    private PlaceableItem tempItem;

    private void Awake()
    {
        base.Awake();
        // The folder is chosen from roomType, so roomType must already be set on the object before
        // Awake runs.
        objectFolder = FolderController.Instance.GetFolder(roomType);
        audioSource.volume = 0.25f;

        // The lists are created here so that later code can add to them before any serializer data
        // replaces them.
        attachedCountersReferenceIDs = new List<string>();
        designatedFlightReferenceIDs = new List<string>();

        allowedPersonType = new List<Enums.PersonType>();
        allowedEmployeeTypes = new List<Enums.EmployeeType>();
        allowedPassengerTypes = new List<Enums.PersonWealthClass>();

        tempItemList = new List<PlaceableItem>();
        returnItemList = new List<PlaceableItem>();
    }

    public bool JobTaskObjectActive
    {
        get
        {
            // A room counts as an active job task object only while a business reference is
            // stored.
            return !businessReferenceID.Equals(string.Empty);
        }
    }

    public int NbrOfStationedEmployees
    {
        get
        {
            // Rooms report -1 for stationed employees, and the setter ignores any value it is
            // given.
            return -1;
        }
        set
        {
        }
    }

    public int MaxNbrOfStationedEmployeesPossible
    {
        get
        {
            return -1;
        }
    }

    public BusinessModel CurrentBusiness
    {
        get
        {
            // Looked up fresh on every read, so clearing businessReferenceID makes this return
            // whatever the controller gives for an empty ID.
            return Singleton<BusinessController>.Instance.GetBusinessModelByReferenceID(businessReferenceID);
        }
        set
        {
            // Only the reference ID is stored, so the getter resolves the model again from the
            // controller.
            businessReferenceID = value.referenceID;
        }
    }

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        // A wall collision clears islegal but does not stop the loop, so the zone and terminal
        // checks below still run and can report a more specific message first.
        bool islegal = true;
        bool isInSecureZone = false;

        int genericZoneCounter = 0;
        int specificZoneCounter = 0;
        int terminalCounter = 0;

        string tempString = string.Empty;
        // Baggage claim rooms use the word "Area" in helper messages and all other rooms use
        // "Room".
        if (roomType == Enums.RoomType.DomesticBaggageClaimArea || roomType == Enums.RoomType.InternationalBaggageClaimArea)
            tempString = "Area";
        else
            tempString = "Room";

        // Reset before the loop so that SetZoneAndRoomTypes rebuilds the zone from the footprint;
        // validating a position therefore also updates the room's zone fields.
        genericZoneType = Enums.GenericZoneType.GlobalZone;
        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        //first lets determine if this is of right size (7 node large)
        if (positionArray.Length < 7)
        {
            islegal = false;
            helperText = tempString + " is too small";
            return false;
        }

        for (int i = 0; i < collidingObjects.Count; i++)
        {
            if (collidingObjects[i] == null)
                continue;

            // Runs before the room check so the zone fields take in every object seen, up to the
            // first room collision.
            SetZoneAndRoomTypes(collidingObjects[i]);

            //second, if is one thing we cannot: colliding with another room!
            if (collidingObjects[i] is PlaceableRoom)
            {
                islegal = false;
                helperText = tempString + " cannot be built on other rooms";
                return false;
            }

            //can build on top of a placeablewall?
            if (collidingObjects[i] is PlaceableWall)
                islegal = false;

            //third, check if we're adjacent to a terminal
            if (collidingObjects[i] is PlaceableTerminal)
            {
                terminalCounter++;
            }

            if (collidingObjects[i] is GenericZone && (collidingObjects[i] as GenericZone).genericZoneType == Enums.GenericZoneType.SecureZone)
            {
                isInSecureZone = true;
                genericZoneCounter++;
            }

            if (collidingObjects[i] is SpecificZone && (collidingObjects[i] as SpecificZone).specificZoneType == Enums.SpecificZoneType.Nursery)
                specificZoneCounter++;
        }

        if (roomType == Enums.RoomType.DomesticBaggageClaimArea && isInSecureZone)
        {
            helperText = tempString + " cannot exist in secure zone";
            return false;
        }

        if (roomType == Enums.RoomType.InternationalBaggageClaimArea && !isInSecureZone)
        {
            helperText = tempString + " cannot exist outside secure zone";
            return false;
        }

        // The number of terminal entries in the colliding list must reach the number of positions.
        // For example, 9 positions with only 8 terminal entries means part of the footprint is off
        // the terminal.
        if (terminalCounter < positionArray.Length)
        {
            helperText = tempString + " cannot be outside of terminal";
            return false;
        }

        // When any part of the footprint is in a secure zone, the secure zone entries must also
        // reach the position count, so a room that is partly secure and partly open is rejected.
        if (isInSecureZone && genericZoneCounter < positionArray.Length)
        {
            helperText = tempString + " cannot cross different zones";
            return false;
        }

        if (islegal)
        {
            helperText = string.Empty;
            // Helper text is cleared before the base checks so that only a message the base sets
            // is left behind.
            return base.IsLegalPosition(positionArray, ref helperText);
        }
        else
        {
            helperText = tempString + " position is not legal";
            return false;
        }
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        // The grid size comes from roomSize, and the items inside the bounds take this room's type
        // before the base class finishes placement.
        objectGridSize = roomSize;
        UpdateAllItemsWithinRoom(roomStartPos, roomEndPos, true);
        base.ChangeToPlaced(setFolder);
    }

    private void SetZoneAndRoomTypes(PlaceableObject plo)
    {
        // Once genericZoneType is SecureZone it stays that way: terminals and other generic zones
        // cannot downgrade it for the rest of the pass.
        if (plo is PlaceableTerminal)
        {
            if (genericZoneType != Enums.GenericZoneType.SecureZone)
                genericZoneType = Enums.GenericZoneType.OpenZone;
        }

        if (plo is GenericZone)
        {
            if (genericZoneType != Enums.GenericZoneType.SecureZone)
                genericZoneType = (plo as GenericZone).genericZoneType;
        }

        // Shop and food rooms always clear the specific zone; for other rooms, the last
        // SpecificZone seen in the collision list wins.
        if (roomType == Enums.RoomType.ShopRoom || roomType == Enums.RoomType.FoodRoom)
            specificZoneType = Enums.SpecificZoneType.None;
        else if (plo is SpecificZone)
            specificZoneType = (plo as SpecificZone).specificZoneType;
    }

    public void UpdateRoomZoneTypes()
    {
        // Uses the room's border positions rather than a placement footprint, then rebuilds both
        // zone fields from scratch.
        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(boundary.GetAllBorderPositions());
        genericZoneType = Enums.GenericZoneType.GlobalZone;
        specificZoneType = Enums.SpecificZoneType.None;

        for (int i = 0; i < collidingObjects.Count; i++)
        {
            SetZoneAndRoomTypes(collidingObjects[i]);
        }
    }

    public void SetDefaultRoomProperties(Vector2 startPos, Vector2 endPos, Enums.RoomType roomType)
    {
        // The number suffix is the count of existing rooms of this type. For example, with two
        // shop rooms already present, the new name ends in " 2".
        ObjectName = Utils.ConvertEnumStringToReadableString(roomType.ToString()) + " " + Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(roomType).Count;
        isBuilt = true;
        // Marks construction as complete by setting the added energy equal to the required energy.
        constructionEnergyAdded = constructionEnergyRequired;
        roomValuePercent = 1f;
        roomCleanlinessPercent = 1f;

        roomStartPos = startPos;
        roomEndPos = endPos;
        //this is not totally accurate, because of the borders around the passenger area, but will have to do for now
        nodesInRoom = Utils.RoundToNearestGivenNumber(((endPos.x - startPos.x) * (startPos.y - endPos.y)) / GridController.nodeDiameter, 1f);

        // Fresh lists here stop SetDefaultRoomPermissions from adding duplicates when this method
        // runs again on the same room.
        allowedPersonType = new List<Enums.PersonType>();
        allowedEmployeeTypes = new List<Enums.EmployeeType>();
        allowedPassengerTypes = new List<Enums.PersonWealthClass>();

        // Puts the corners in order. For example, startPos (5,2) and endPos (1,8) give
        // roomStartPos (1,8) and roomEndPos (5,2), which is the smaller x with the larger y, then
        // the larger x with the smaller y.
        if (endPos.x < startPos.x)
        {
            roomStartPos.x = endPos.x;
            roomEndPos.x = startPos.x;
        }
        else
        {
            roomStartPos.x = startPos.x;
            roomEndPos.x = endPos.x;
        }

        if (endPos.y > startPos.y)
        {
            roomStartPos.y = endPos.y;
            roomEndPos.y = startPos.y;
        }
        else
        {
            roomStartPos.y = startPos.y;
            roomEndPos.y = endPos.y;
        }

        // Scales the UI from roomSize as it currently stands; this method does not change
        // roomSize.
        rectTransform.localScale = Utils.SetRectTransformToAspectRatio(roomSize) / 2;
        // Permissions, text and activation run after the corners are ordered, because activation
        // checks room items against those bounds.
        SetDefaultRoomPermissions();
        SetRoomText();
        ToggleActivation(true);
    }

    private void SetDefaultRoomPermissions()
    {
        switch (roomType)
        {
            case Enums.RoomType.StaffRoom:
                allowedPersonType.Add(Enums.PersonType.Employee);
                // A staff room admits every value of the EmployeeType enum.
                allowedEmployeeTypes = ((Enums.EmployeeType[])Enum.GetValues(typeof(Enums.EmployeeType))).Cast<Enums.EmployeeType>().ToList();
                break;
            // Priority rooms admit only high-wealth passengers, while bathrooms, shops, food rooms
            // and baggage claims admit both wealth classes.
            case Enums.RoomType.PriorityRoom:
                allowedPersonType.Add(Enums.PersonType.Passenger);
                allowedPersonType.Add(Enums.PersonType.Employee);
                allowedEmployeeTypes.Add(Enums.EmployeeType.AirportStaff);
                allowedEmployeeTypes.Add(Enums.EmployeeType.FranchiseStaff);
                allowedPassengerTypes.Add(Enums.PersonWealthClass.High);
                break;
            case Enums.RoomType.Bathroom:
            case Enums.RoomType.FoodRoom:
            case Enums.RoomType.ShopRoom:
            case Enums.RoomType.DomesticBaggageClaimArea:
            case Enums.RoomType.InternationalBaggageClaimArea:
                allowedPersonType.Add(Enums.PersonType.Passenger);
                allowedPersonType.Add(Enums.PersonType.Employee);
                allowedEmployeeTypes.Add(Enums.EmployeeType.AirportStaff);
                allowedEmployeeTypes.Add(Enums.EmployeeType.FranchiseStaff);
                allowedPassengerTypes.Add(Enums.PersonWealthClass.Low);
                allowedPassengerTypes.Add(Enums.PersonWealthClass.High);
                break;
            // Any other room type, such as None, gets empty allowance lists.
            default:
                break;
        }
    }

    public bool RoomRequirementsMet()
    {
        switch (roomType)
        {
            // Staff rooms need no items. Any type not listed, including PriorityRoom, falls
            // through to false and is never operated.
            case Enums.RoomType.StaffRoom:
                return true;
            case Enums.RoomType.Bathroom:
                // Only items whose positions lie inside the room bounds count toward the toilet
                // and sink requirement.
                bool hasToilet = GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Toilet).Count > 0;
                bool hasSink = GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Sink).Count > 0;
                if (hasToilet && hasSink)
                    return true;
                break;
            case Enums.RoomType.DomesticBaggageClaimArea:
            case Enums.RoomType.InternationalBaggageClaimArea:
                // GetListOfRoomItems leaves out underground belts and escalators, so only surface
                // belts meet this requirement.
                bool hasConveyorBelt = GetListOfRoomItems<PlaceableItem>(Enums.ItemType.ConveyorBelt).Count > 0;
                if (hasConveyorBelt)
                    return true;
                break;
            case Enums.RoomType.FoodRoom:
            case Enums.RoomType.ShopRoom:
                // Shop and food rooms depend on a linked business rather than on their contents.
                return CurrentBusiness != null;
            default:
                break;
        }

        return false;
    }

    public void CreateJobTasks(bool forceCreation)
    {
        // Without forceCreation the call does nothing. When forced, it spawns franchise staff and
        // schedules the next regeneration at the current time plus the franchise staffing shift
        // length.
        if (forceCreation)
        {
            Singleton<BusinessController>.Instance.SpawnFranchiseStaff(this);
            TimeToRegenerateJobTasks = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(Singleton<JobTaskController>.Instance.GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType.FranchiseStaffing));
        }
    }

    public override void ToggleActivation(bool status)
    {
        base.ToggleActivation(status);

        isActivated = status;
        // A room is operated only when it is switched on and RoomRequirementsMet holds, so
        // activating a bathroom with no sink still shows the closed sign.
        isOperated = RoomRequirementsMet() && status;

        if (isOperated)
        {
            overlayLightImage.gameObject.SetActive(false);
            // The same sound plays for both states, at a higher pitch when the room opens.
            audioSource.pitch = 1.5f;
            audioSource.Play();
            signImage.sprite = Singleton<DataPlaceholder>.Instance.openSignSprite;
        }
        else
        {
            overlayLightImage.gameObject.SetActive(true);
            audioSource.pitch = 1f;
            audioSource.Play();
            signImage.sprite = Singleton<DataPlaceholder>.Instance.closedSignSprite;
        }

        // Attached counters follow the room's operated state. IDs that no longer resolve to a desk
        // are skipped.
        for (int i = 0; i < attachedCountersReferenceIDs.Count; i++)
        {
            DeskController tempCounter = Singleton<BuildingController>.Instance.GetObjectByReferenceID<DeskController>(attachedCountersReferenceIDs[i]);
            if (tempCounter != null)
            {
                tempCounter.ToggleActivation(isOperated);
            }
        }
    }

    public void ResetRoom()
    {
        // Clears every product sprite from the shelves inside the room bounds.
        tempItemList = GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Shelves).ToList();

        for (int i = 0; i < tempItemList.Count; i++)
        {
            InteractionItemModel tempShelf = tempItemList[i] as InteractionItemModel;

            for (int k = 0; k < tempShelf.interactionPoints.Count; k++)
            {
                SpriteRenderer spr = tempShelf.interactionPoints[k].transform.GetComponent<SpriteRenderer>();
                spr.sprite = null;
            }
        }

        // This loop reads CurrentBusiness as a FranchiseModel, so the room must still hold its
        // franchise reference here; the reference is cleared only after this point.
        for (int i = 0; i < (CurrentBusiness as FranchiseModel).assignedEmployeeReferenceIDs.Count; i++)
        {
            EmployeeController tempController = Singleton<AirportController>.Instance.GetPersonByReferenceID<EmployeeController>((CurrentBusiness as FranchiseModel).assignedEmployeeReferenceIDs[i]);

            if (tempController != null)
            {
                tempController.EmployeeModel.isWorking = false;
            }
        }

        // Deactivation runs before the business ID is cleared, while the room still resolves its
        // business.
        ToggleActivation(false);
        businessReferenceID = string.Empty;
        ObjectName = "Business Room";
        attachedCountersReferenceIDs.Clear();
        designatedFlightReferenceIDs.Clear();
    }

    public override bool CanDemolish()
    {
        // Only baggage claim areas can be blocked, and only while flights are assigned to them.
        // All other rooms can always be demolished.
        if (roomType == Enums.RoomType.DomesticBaggageClaimArea || roomType == Enums.RoomType.InternationalBaggageClaimArea)
        {
            bool safeToDelete = designatedFlightReferenceIDs.Count == 0;
            if (!safeToDelete)
            {
                DialogPanel.Instance.ShowMessagePanel("Cannot remove a baggage claim area with scheduled flights!");
            }

            return safeToDelete;
        }

        return true;
    }

    public void DeleteRoom()
    {
        // The bounds are copied before demolition so the items that were inside can still be found
        // afterward.
        Vector2 startPos = roomStartPos;
        Vector2 endPos = roomEndPos;

        DemolitionController.Instance.DemolishSinglePlaceableObject(this);
        // Passing false refreshes each item's zone types but leaves its currentRoomType as it was.
        UpdateAllItemsWithinRoom(startPos, endPos, false);
        SelectionCanvas.Instance.HideSelectionCanvas();
    }

    private void UpdateAllItemsWithinRoom(Vector2 start, Vector2 end, bool setToThisRoomType)
    {
        //from insideroommanager
        Dictionary<string, PlaceableItem>.Enumerator e = Singleton<BuildingController>.Instance.cachedItems.GetEnumerator();

        while (e.MoveNext())
        {
            // The test is inclusive on all four edges and uses the ordered corner convention, with
            // y running from end (bottom) up to start (top).
            if (e.Current.Value.transform.position.x >= start.x)
            {
                if (e.Current.Value.transform.position.x <= end.x)
                {
                    if (e.Current.Value.transform.position.y >= end.y)
                    {
                        if (e.Current.Value.transform.position.y <= start.y)
                        {
                            e.Current.Value.UpdateItemZoneTypes();

                            if (setToThisRoomType)
                                e.Current.Value.currentRoomType = roomType;
                        }
                    }
                }
            }
        }
    }

    public void AddRemoveEmployeeToAllowanceList(Enums.EmployeeType employeeType, bool status)
    {
        // Duplicates are removed first so that Remove, which takes out one entry, clears the type
        // completely. Adding a type that is already present leaves two entries until the next
        // call.
        allowedEmployeeTypes = allowedEmployeeTypes.Distinct().ToList();

        if (status)
            allowedEmployeeTypes.Add(employeeType);
        else
            allowedEmployeeTypes.Remove(employeeType);
    }

    //used by creator panel only... make public method so can do initial population
    public void PopulateRoomShelves(string[] products)
    {
        // Uses the products passed in instead of the linked business, so shelves can be filled
        // before any business exists.
        List<InteractionItemModel> shelves = GetListOfRoomItems<InteractionItemModel>(Enums.ItemType.Shelves).ToList();
        List<SpriteColorables> tempColorables = Singleton<BusinessController>.Instance.GetSpritesColorablesFromProducts(products);

        for (int i = 0; i < shelves.Count; i++)
        {
            PopulateShelf(shelves[i], tempColorables.ToArray());
        }
    }

    public void PopulateRoomShelves()
    {
        // With no linked business this overload does nothing; otherwise it takes the products from
        // the franchise.
        if (CurrentBusiness == null)
            return;

        List<InteractionItemModel> shelves = GetListOfRoomItems<InteractionItemModel>(Enums.ItemType.Shelves).ToList();
        List<SpriteColorables> tempColorables = Singleton<BusinessController>.Instance.GetSpritesColorablesFromProducts((CurrentBusiness as FranchiseModel).Products);

        for (int i = 0; i < shelves.Count; i++)
        {
            PopulateShelf(shelves[i], tempColorables.ToArray());
        }
    }

    private void PopulateShelf(InteractionItemModel shelf, SpriteColorables[] spriteColorables)
    {
        // An empty product list leaves the shelf's existing sprites untouched.
        if (spriteColorables.Length == 0)
            return;

        for (int i = 0; i < shelf.interactionPoints.Count; i++)
        {
            SpriteRenderer spr = shelf.interactionPoints[i].transform.GetComponent<SpriteRenderer>();

            // Each interaction point gets its own random product and a random colour from that
            // product's available colours, shown at 0.2 scale.
            SpriteColorables randSpr = spriteColorables[Utils.RandomRangeI(0, spriteColorables.Length - 1)];
            spr.sprite = randSpr.sprite;
            spr.transform.localScale = Vector3.one * 0.2f;
            spr.color = randSpr.avialableColors[Utils.RandomRangeI(0, randSpr.avialableColors.Length - 1)];
        }
    }

    public bool IsConnected(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // Only cargo bays are supported; this checks that the stored cargo bay still
                // exists. Every other connection type returns false.
                return Singleton<BuildingController>.Instance.CheckIfObjectExists(connectedCargoBayReferenceID);
        }

        return false;
    }

    public bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                return connectedCargoBayReferenceID.Equals(connectedObjectReferenceID);
        }

        return false;
    }

    public bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // A room can link to one cargo bay at most, and every other type also reports
                // false.
                return false;
        }

        return false;
    }

    public void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // Connecting a new cargo bay replaces the previous one without any notice.
                connectedCargoBayReferenceID = connectedObjectReferenceID;
                break;
        }
    }

    public List<ConnectedObjectDataPackage> GetConnectedObjects()
    {
        // Always returns exactly one package, even when no cargo bay is connected and the ID is
        // empty.
        return new List<ConnectedObjectDataPackage>() { new ConnectedObjectDataPackage(Enums.ConnectableObjectType.CargoBay, connectedCargoBayReferenceID) };
    }

    public void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove)
    {
        if (connectedCargoBayReferenceID.Equals(connectedObjectReferenceIDToRemove))
            connectedCargoBayReferenceID = string.Empty;
    }

    public Vector2 GetRandomWalkableRoomPosition()
    {
        Vector2 returnPos = transform.position;
        // The area of the bounds divided by node diameter sets how many random samples are tried.
        // For example, a 4 by 4 room with a node diameter of 0.5 gives 32 tries.
        nodesInRoom = Utils.RoundToNearestGivenNumber(((roomEndPos.x - roomStartPos.x) * (roomStartPos.y - roomEndPos.y)) / GridController.nodeDiameter, 1f);

        for (int i = 0; i < nodesInRoom; i++)
        {
            returnPos = new Vector2(Utils.RandomRangeF(roomStartPos.x, roomEndPos.x), Utils.RandomRangeF(roomStartPos.y, roomEndPos.y));

            // Walkability is tested for inside placement in the room's current generic zone.
            if (Singleton<GridController>.Instance.IsPositionWalkable(returnPos, Enums.ItemPlacementArea.Inside, genericZoneType))
                return returnPos;
        }

        // When every try fails, the last sampled point is returned even though it is not walkable,
        // or the room's transform position if no tries were made.
        return returnPos;
    }

    public List<T> GetListOfRoomItems<T>(Enums.ItemType itemType) where T : PlaceableItem
    {
        List<T> itemsOfType = new List<T>();
        List<T> itemsInRoom = new List<T>();

        // Shelves combines small, medium and large shelves into one query.
        if (itemType == Enums.ItemType.Shelves)
        {
            itemsOfType.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(Enums.ItemType.SmallShelf));
            itemsOfType.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(Enums.ItemType.MediumShelf));
            itemsOfType.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(Enums.ItemType.LargeShelf));
        }
        else if (itemType == Enums.ItemType.Counters)
        {
            // Counters depend on the room type: shop counters for shops, cafe counters for food
            // rooms, and an empty list for any other room.
            switch (roomType)
            {
                case Enums.RoomType.ShopRoom:
                    itemsOfType = Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(Enums.ItemType.ShopCounter);
                    break;
                case Enums.RoomType.FoodRoom:
                    itemsOfType = Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(Enums.ItemType.CafeCounter);
                    break;
                default:
                    break;
            }
        }
        else
            itemsOfType = Singleton<BuildingController>.Instance.GetListOfSpecificItemType<T>(itemType);

        for (int i = 0; i < itemsOfType.Count; i++)
        {
            if (itemsOfType[i] == null)
                continue;

            // Underground belts and escalators are never counted as room items.
            if (itemsOfType[i] is ConveyorBeltModel && ((itemsOfType[i] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt || (itemsOfType[i] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator))
                continue;

            // Uses the same inclusive bounds as UpdateAllItemsWithinRoom, with x from roomStartPos
            // to roomEndPos and y from roomEndPos up to roomStartPos.
            if (itemsOfType[i].transform.position.x >= roomStartPos.x)
            {
                if (itemsOfType[i].transform.position.x <= roomEndPos.x)
                {
                    if (itemsOfType[i].transform.position.y >= roomEndPos.y)
                    {
                        if (itemsOfType[i].transform.position.y <= roomStartPos.y)
                        {
                            itemsInRoom.Add(itemsOfType[i]);
                        }
                    }
                }
            }
        }

        return itemsInRoom;
    }

    public List<PlaceableItem> GetRandomRoomItems(Enums.ItemType itemType)
    {
        // Returns the shared buffer itself, so the next query that reuses tempItemList replaces
        // what the caller holds.
        tempItemList = GetListOfRoomItems<PlaceableItem>(itemType);
        Utils.ShuffleList(tempItemList);

        return tempItemList;
    }

    public PlaceableItem GetRandomRoomItem(Enums.ItemType itemType)
    {
        tempItemList = GetListOfRoomItems<PlaceableItem>(itemType);
        Utils.ShuffleList(tempItemList);

        // Returns null when the room has no item of the requested type.
        if (tempItemList.Count > 0)
            return tempItemList[Utils.RandomRangeI(0, tempItemList.Count - 1)];

        return null;
    }

    public List<PlaceableItem> GetNearestRoomItems(Enums.ItemType itemType, Vector3 referencePosition)
    {
        returnItemList.Clear();

        //from insideroommanager
        Dictionary<string, PlaceableItem>.Enumerator e = Singleton<BuildingController>.Instance.cachedItems.GetEnumerator();

        while (e.MoveNext())
        {
            if (e.Current.Value == null)
                continue;

            if (e.Current.Value.itemType != itemType)
                continue;

            if (itemType == Enums.ItemType.ConveyorBelt)
            {
                if ((e.Current.Value as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt || (e.Current.Value as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator)
                    continue;
            }

            if (e.Current.Value.transform.position.x >= roomStartPos.x)
            {
                if (e.Current.Value.transform.position.x <= roomEndPos.x)
                {
                    if (e.Current.Value.transform.position.y >= roomEndPos.y)
                    {
                        if (e.Current.Value.transform.position.y <= roomStartPos.y)
                        {
                            returnItemList.Add(e.Current.Value);
                        }
                    }
                }
            }
        }

        // Sorted by 2D distance, since the Vector3 position loses its z when converted to a
        // Vector2; the result is a new list, separate from the buffer.
        return returnItemList.OrderBy(item => Vector2.Distance(referencePosition, item.transform.position)).ToList();
    }

    public InteractionItemModel GetLeastOccupiedRoomItem(Enums.ItemType itemType)
    {
        tempItemList = GetListOfRoomItems<PlaceableItem>(itemType);
        Utils.ShuffleList(tempItemList);
        tempItem = null;

        // Starts at 1000, so a desk is chosen only if its queue is shorter than that, and each
        // later desk must have strictly fewer queuers.
        int minQueuers = 1000;

        for (int i = 0; i < tempItemList.Count; i++)
        {
            if (tempItemList[i] is DeskController)
            {
                if ((tempItemList[i] as DeskController).attachedQueue.currentQueuers < minQueuers)
                {
                    minQueuers = (tempItemList[i] as DeskController).attachedQueue.currentQueuers;
                    tempItem = tempItemList[i];
                }
            }
            else if (tempItemList[i] is InteractionItemModel)
            {
                // An unoccupied non-desk item replaces any earlier pick, so after the shuffle the
                // last free one wins over a desk chosen earlier.
                if (!(tempItemList[i] as InteractionItemModel).IsOccupied(string.Empty))
                    tempItem = tempItemList[i];
            }
        }

        // The `as` cast yields null when the chosen item is not an InteractionItemModel, or when
        // nothing was chosen.
        return tempItem as InteractionItemModel;
    }

    //this is to be used with in in room manager when removing an item from the list that does not have a reference id (most room demos)
    public List<PlaceableItem> AttemptGetRelevantRoomItemByOwningParentReferenceID(PersonModel requestingPerson)
    {
        returnItemList.Clear();

        tempItemList = GetListOfRoomItems<PlaceableItem>(Enums.ItemType.ConveyorBelt);
        for (int i = 0; i < tempItemList.Count; i++)
        {
            // Occupied belts are skipped, so only free belts can be returned.
            if ((tempItemList[i] as ConveyorBeltModel).IsOccupied(string.Empty))
                continue;

            foreach (TransportableAssetController tempAsset in Singleton<AirportController>.Instance.GetAssetListByOwningParentReferenceID<TransportableAssetController>(requestingPerson.referenceID))
            {
                // A free belt within 1.5 units of any asset the person owns is returned on its own
                // straight away, inside the shared returnItemList buffer.
                if (Vector2.Distance(tempItemList[i].transform.position, tempAsset.transform.position) <= 1.5f)
                {
                    returnItemList.Clear();
                    returnItemList.Add(tempItemList[i]);
                    return returnItemList;
                }
                else
                {
                    // Otherwise the belt is added once for each distant asset, so one belt can
                    // show up several times in the sorted result.
                    returnItemList.Add(tempItemList[i]);
                }
            }
        }

        return returnItemList.OrderBy(item => Vector2.Distance(requestingPerson.transform.position, item.transform.position)).ToList();
    }

    public bool IsConnectedToCargoBay()
    {
        // Looks the cargo bay up by reference ID through the building controller, rather than
        // through CheckIfObjectExists as IsConnected does.
        return Singleton<BuildingController>.Instance.DoesObjectExistByReferenceID(connectedCargoBayReferenceID, true, false);
    }

    public void SetColorAccordingToType(Enums.RoomType roomType)
    {
        // Uses the parameter rather than the roomType field. Every named type hides the sign and
        // enables the overlay light; the default branch sets only colours.
        switch (roomType)
        {
            case Enums.RoomType.ShopRoom:
                roomSpriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.shopRoomColor;
                roomText.color = Singleton<DataPlaceholderColors>.Instance.shopRoomColor;
                currentColor = Singleton<DataPlaceholderColors>.Instance.shopRoomColor;
                signImage.enabled = false;
                overlayLightImage.enabled = true;
                break;
            case Enums.RoomType.FoodRoom:
                roomSpriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.foodRoom;
                roomText.color = Singleton<DataPlaceholderColors>.Instance.foodRoom;
                currentColor = Singleton<DataPlaceholderColors>.Instance.foodRoom;
                signImage.enabled = false;
                overlayLightImage.enabled = true;
                break;
            case Enums.RoomType.StaffRoom:
                roomSpriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.staffRoomColor;
                roomText.color = Singleton<DataPlaceholderColors>.Instance.staffRoomColor;
                currentColor = Singleton<DataPlaceholderColors>.Instance.staffRoomColor;
                signImage.enabled = false;
                overlayLightImage.enabled = true;
                break;
            case Enums.RoomType.Bathroom:
                roomSpriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.bathroomColor;
                roomText.color = Singleton<DataPlaceholderColors>.Instance.bathroomColor;
                currentColor = Singleton<DataPlaceholderColors>.Instance.bathroomColor;
                signImage.enabled = false;
                overlayLightImage.enabled = true;
                break;
            case Enums.RoomType.DomesticBaggageClaimArea:
            case Enums.RoomType.InternationalBaggageClaimArea:
                roomSpriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.baggageClaimAreaColor;
                roomText.color = Singleton<DataPlaceholderColors>.Instance.baggageClaimAreaColor;
                currentColor = Singleton<DataPlaceholderColors>.Instance.baggageClaimAreaColor;
                signImage.enabled = false;
                overlayLightImage.enabled = true;
                break;
            default:
                // Rooms with any other type get a fixed RGBA colour of 163, 219, 32 at alpha 150,
                // with white text.
                roomSpriteRenderer.color = new Color32(163, 219, 32, 150);
                roomText.color = new Color32(255, 255, 255, 255);
                currentColor = new Color32(163, 219, 32, 150);
                break;
        }
    }

    public void SetRoomText()
    {
        FranchiseModel franchise = CurrentBusiness as FranchiseModel;

        // A linked franchise or a None room shows ObjectName. Bathrooms and baggage claims show
        // fixed labels, and any other type without a franchise, including staff and priority
        // rooms, shows "Unoccupied".
        if (franchise != null)
            roomText.text = ObjectName;
        else if (roomType == Enums.RoomType.None)
            roomText.text = ObjectName;
        else if (roomType == Enums.RoomType.Bathroom)
            roomText.text = "Bathroom";
        else if (roomType == Enums.RoomType.DomesticBaggageClaimArea)
            roomText.text = "Domestic Baggage Claim Area";
        else if (roomType == Enums.RoomType.InternationalBaggageClaimArea)
            roomText.text = "International Baggage Claim Area";
        else
            roomText.text = "Unoccupied";
    }

    public void SetPlaceableRoomFromSerializer(PlaceableRoomSerializable plrs)
    {
        // The base object state is restored first, then the room fields are copied over.
        SetObjectFromSerializer(plrs);

        roomType = plrs.roomType;
        businessReferenceID = plrs.businessReferenceID;

        attachedCountersReferenceIDs = plrs.attachedCountersReferenceIDs;
        designatedFlightReferenceIDs = plrs.designatedFlightReferenceIDs;

        connectedCargoBayReferenceID = plrs.connectedCargoBayReferenceID;

        roomValuePercent = plrs.roomValuePercent;
        roomCleanlinessPercent = plrs.roomCleanlinessPercent;

        // These assignments replace the lists created in Awake.
        allowedPersonType = plrs.allowedPersonType;
        allowedEmployeeTypes = plrs.allowedEmployeeTypes;
        allowedPassengerTypes = plrs.allowedPassengerTypes;
        allowedGender = plrs.allowedGender;

        roomStartPos = plrs.roomStartPos;
        roomEndPos = plrs.roomEndPos;
        roomSize = plrs.roomSize;
        nodesInRoom = plrs.nodesInRoom;

        // The Vector2 becomes a Vector3 with z set to 0.
        transform.localScale = plrs.roomSize;

        // Colour and text are set only after roomType and businessReferenceID are restored,
        // because both read those fields.
        SetColorAccordingToType(plrs.roomType);
        SetRoomText();
        rectTransform.localScale = Utils.SetRectTransformToAspectRatio(roomSize) / 2;
    }
}
