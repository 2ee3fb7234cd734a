/*
 * Drives the info panel for a selected cargo bay. Initialize must run first, because it caches the
 * schedule list transform and creates the list of connectable objects. LoadDisplay then stores the
 * controller, which every other method reads. It builds the action buttons, the status message and
 * the coloured connection lines to linked check-in desks, stands and baggage claim areas.
 * UpdatePanel rebuilds the list of loading and unloading jobs from the current flight list, and
 * HidePanel clears that list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// The UI controller for the cargo bays
/// </summary>
public class CargoBayUI : MonoBehaviour, IObjectPanel
{
	#region Properties

	#region References to connected objects
	/// <summary>
	/// Set by LoadDisplay; every loader, toggle and schedule method dereferences it, so none of
	/// them may run before a cargo bay is loaded.
	/// </summary>
	CargoBayController cargoBay;
	#endregion
	#region References to UI elements
	Transform scheduleList;
	#endregion
	#region Checkin generation
	public GameObject cargoBayContainerPrefab;
	/// <summary>
	/// Scratch references reused on each container or flight iteration; they carry no state between
	/// calls.
	/// </summary>
	CargoBayContainerUI tempCargoBayContainerUI;
	CommercialFlightModel tempFlight;
	#endregion
	#region Connection lines handling
	/// <summary>
	/// Refilled from scratch on each LoadConnectionLines call, so objects built or removed since
	/// the last call are picked up.
	/// </summary>
	List<PlaceableObject> allConnectableObjectsList;
	PlaceableObject tempConnectedObject;
	Color lineColor;
	#endregion

	#endregion

	#region Core

	/// <summary>
	/// Initializes the script and its references
	/// </summary>
	public void Initialize()
	{
		scheduleList = transform.Find("ContainerList").Find("List").transform;

		gameObject.SetActive(true);

		allConnectableObjectsList = new List<PlaceableObject>();
	}

	/// <summary>
	/// Loads the object's display information
	/// </summary>
	/// <param name="cargoBay">Cargo bay controller.</param>
	public void LoadDisplay(CargoBayController cargoBay)
	{
		// Stored before the loaders run, because both read this field.
		this.cargoBay = cargoBay;

		ObjectPanelUI.Instance.Width = 0f;

		LoadButtonsAndMessages();
		LoadConnectionLines();

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Loads the buttons and messages.
	/// </summary>
	private void LoadButtonsAndMessages()
	{
		ObjectPanelUI.Instance.DestoryAllObjectPanelUIPrefabChildren();

		if(cargoBay.isActivated)
			ObjectPanelUI.Instance.SpawnButton("DEACTIVATE", DataPlaceholderColors.Instance.flatRedColor, () => ToggleActivateDeactivate(), true);
		else
			ObjectPanelUI.Instance.SpawnButton("ACTIVATE", DataPlaceholderColors.Instance.flatGreenColor, () => ToggleActivateDeactivate(), true);

		ObjectPanelUI.Instance.SpawnNbrOfStationedEmployeesSelector(cargoBay, "Ramp Agents");

		if(AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
		{
			if(cargoBay.isActivated)
				ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connections", "This cargo bay is active and can transfer baggage.", DataPlaceholderColors.Instance.flatGreenColor);
			else
				ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connections", "This cargo bay is deactivated and cannot transfer baggage.", DataPlaceholderColors.Instance.flatRedColor);
		}
		else
			ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connections", "Airport baggage handling service is disabled. This cargo bay cannot transfer baggage.", DataPlaceholder.Instance.lightGreyColor);
	}

	/// <summary>
	/// Connects the cargo bay to a check-in desk.
	/// </summary>
	public void ConnectToCheckinDesk()
	{
		// Passes the reload method as a callback so the buttons and lines are rebuilt once a new
		// desk link is made.
		ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.CheckInDesk, cargoBay.transform.position, cargoBay as IObjectConnectable, ReloadObjectPanelPrefabChildren);
	}

	/// <summary>
	/// Removes all check-in desk connections.
	/// </summary>
	public void RemoveAllCheckinDesks()
	{
		List<CheckInDeskController> allCheckInDesks = BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk);
		// Keeps only the desks whose stored cargo bay ID equals this bay's reference ID.
		allCheckInDesks = allCheckInDesks.Where(d => d.connectedCargoBayReferenceID == cargoBay.GetReferenceID()).ToList();

		for(int i = 0; i < allCheckInDesks.Count; i++)
		{
			// Each removal is given the reload callback, so the panel is rebuilt once per removed
			// desk.
			ObjectPanelUI.Instance.RemoveConnectableObjectConnection(allCheckInDesks[i].connectedCargoBayReferenceID, allCheckInDesks[i], ReloadObjectPanelPrefabChildren);
		}
	}

	/// <summary>
	/// Reloads the object panel prefab children.
	/// </summary>
	public void ReloadObjectPanelPrefabChildren()
	{
		LoadButtonsAndMessages();
		LoadConnectionLines();
	}
		
	/// <summary>
	/// Loads the connection lines that connect the cargo bay to check-in desks, stands and baggage claim areas.
	/// </summary>
	private void LoadConnectionLines()
	{
		// Lines from any earlier selection are cleared first, so only this bay's links stay drawn.
		ConnectionLineHandler.Instance.DestroyAllConnectionLines();

		#region Get Lists !
		allConnectableObjectsList.Clear();
		allConnectableObjectsList.AddRange(BuildingController.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk).Cast<PlaceableObject>().ToList());
		allConnectableObjectsList.AddRange(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand).Cast<PlaceableObject>().ToList());
		allConnectableObjectsList.AddRange(BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea).Cast<PlaceableObject>().ToList());
		allConnectableObjectsList.AddRange(BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.InternationalBaggageClaimArea).Cast<PlaceableObject>().ToList());
		#endregion

		for(int i = 0; i < allConnectableObjectsList.Count; i++)
		{
			// Only the first connection entry of each desk, stand or claim area is compared
			// against this bay.
			string connectedReferenceID = (allConnectableObjectsList[i] as IObjectConnectable).GetConnectedObjects()[0].connectedObjectReferenceID;

			if(connectedReferenceID != null && connectedReferenceID.Equals(cargoBay.GetReferenceID()))
			{				
				// The colour is picked in priority order. A deactivated bay gives light red and a
				// disabled baggage system gives grey. Otherwise the linked object decides: light
				// red if it is inactive, yellow if it is a desk, stand or room.
				if(!cargoBay.isActivated)
					lineColor = DataPlaceholder.Instance.lightRedColor;
				else if(!AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
					lineColor = DataPlaceholder.Instance.lightGreyColor;
				else
				{
					tempConnectedObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(allConnectableObjectsList[i].GetReferenceID());

					if(!tempConnectedObject.isActivated)
						lineColor = DataPlaceholder.Instance.lightRedColor;
					else if(tempConnectedObject is CheckInDeskController)
						lineColor = DataPlaceholder.Instance.yellowColor;
					else if(tempConnectedObject is StandModel)
						lineColor = DataPlaceholder.Instance.yellowColor;
					else if(tempConnectedObject is PlaceableRoom)
						lineColor = DataPlaceholder.Instance.yellowColor;
				}
					
				ConnectionLineHandler.Instance.SpawnConnectionLine(cargoBay.transform.position, BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(allConnectableObjectsList[i].GetReferenceID()).transform.position, lineColor);
			}
		}
	}

	/// <summary>
	/// Updates the info panel.
	/// </summary>
	public void UpdatePanel()
	{
		GenerateCheckInScheduleContainers();
	}

	/// <summary>
	/// Hides the panel.
	/// </summary>
	public void HidePanel()
	{
		DestroyContainers();
	}

	/// <summary>
	/// Toggles the activation / deactivation.
	/// </summary>
	public void ToggleActivateDeactivate()
	{
		// Deactivation is always allowed, but activation needs IsFullyConnected to pass; otherwise
		// the player only gets a dialog and the state is left as it was.
		if(cargoBay.isActivated)
			cargoBay.ToggleActivation(false);
		else
		{
			if(cargoBay.IsFullyConnected())
				cargoBay.ToggleActivation(true);
			else
				DialogPanel.Instance.ShowMessagePanel("Verify that this baggage bay is connected to a check-in desk, a stand, a baggage claim area and service road before activating!");
		}

		// The panel is reloaded either way, so the button label and line colours match the bay's
		// state after the toggle.
		LoadButtonsAndMessages();
		LoadConnectionLines();
	}

	/// <summary>
	/// Generates the check-in schedule containers.
	/// </summary>
	public void GenerateCheckInScheduleContainers()
	{
		// first destroy it all!
		DestroyContainers();

		if(AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
		{
			// Jobs are listed only while the airport baggage system is enabled. Each flight is
			// checked against this bay twice: once for arrival unloading at its stand's bay, once
			// for departure loading at its departure bay.
			foreach(KeyValuePair<string, FlightModel> val in AirTrafficController.Instance.GetFlightList())
			{
				if(val.Value is CommercialFlightModel)
				{
					tempFlight = val.Value as CommercialFlightModel;

					// Skips flights with no stand or no allocation, and flights whose stand has no
					// cargo bay set.
					if(tempFlight == null || tempFlight.Stand == null)
						continue;
					else if(!tempFlight.isAllocated || tempFlight.Stand.connectedCargoBayReferenceID.Equals(string.Empty))
						continue;
					else if(tempFlight.departureTimeDT.AddHours(4) < TimeController.Instance.GetCurrentContinuousTime())
						continue;
					else
					{
						// Both checks can match, so one flight can add an Unloading and a Loading
						// row to this bay.
						if(tempFlight.Stand.connectedCargoBayReferenceID.Equals(cargoBay.GetReferenceID()))
							GenerateContainer(tempFlight.arrivalFlightNbr, "Unloading", "Scheduled");

						if(tempFlight.departureCargoBayReferenceID.Equals(cargoBay.GetReferenceID()))
							GenerateContainer(tempFlight.departureFlightNbr, "Loading", "Scheduled");
					}
				}
			}
		}
	}

	/// <summary>
	/// Generates a single container object in the schedule list.
	/// </summary>
	/// <param name="flightNbr">Flight number.</param>
	/// <param name="direction">Loading or unloading.</param>
	/// <param name="status">Status text.</param>
	private void GenerateContainer(string flightNbr, string direction, string status) 
	{
		GameObject instance = Instantiate(cargoBayContainerPrefab);
		tempCargoBayContainerUI = instance.GetComponent<CargoBayContainerUI>();
		// The container is initialized before its values are set, and it is parented to the
		// schedule list so it appears there.
		tempCargoBayContainerUI.Initialize();

		instance.GetComponent<RectTransform>().localScale = Utils.GetRectTransformCanvasSize();
		instance.transform.SetParent(scheduleList);
		tempCargoBayContainerUI.SetContainerValues(flightNbr, direction, status);
	}

	/// <summary>
	/// Destroys the containers.
	/// </summary>
	private void DestroyContainers()
	{
		// Unity's Destroy is deferred to the end of the frame, so childCount does not shrink
		// during the loop and every child index is visited.
		for(int i = 0; i < scheduleList.childCount; i++)
		{
			Destroy(scheduleList.GetChild(i).gameObject);
		}
	}

	#endregion
}
