/*
 * Builds the object panel for a selected desk: its buttons, status messages and map connection
 * lines, chosen by the desk's item type. LoadDisplay stores the desk in a field that every other
 * method reads, so it must run before any button handler or reload, and it also switches on the
 * attached queue's overlay. LoadButtonsAndMessages and LoadConnectionLines each start with a call
 * that destroys the previous panel children or lines, then spawn fresh ones, so they can be rerun
 * whenever state changes. The connect and clear handlers pass ReloadObjectPanelPrefabChildren to
 * ObjectPanelUI as a callback, so the panel is rebuilt once the connection has changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DeskUI : MonoBehaviour, IObjectPanel
{
    /// <summary>
    /// The desk being shown. LoadDisplay sets it and every other method reads it, casting it to
    /// CheckInDeskController or BoardingDeskController when the item type calls for that.
    /// </summary>
    private DeskController desk;

    // Public methods
    //-----------------

        public virtual void Initialize()
        {

        }

        /// <summary>
        /// Entry point when the panel opens for a desk. It stores the desk, builds the panel
        /// contents and connection lines, then turns on the overlay of desk.attachedQueue.
        /// attachedQueue is used without a null check, so every desk shown here needs one.
        /// </summary>
        public void LoadDisplay(DeskController desk)
        {
            this.desk = desk;
            LoadButtonsAndMessages();
            LoadConnectionLines();

            // Activate Queue Overlay Mode
            desk.attachedQueue.ActivateDeactivateQueueOverlay(true);
        }

        /// <summary>
        /// Rebuilds the panel in a fixed order: activation toggle, staff selector, queue button,
        /// then a status block for the item type. For example, a BoardingDesk gets only the staff
        /// selector and the stand block, while a SecurityStation gets the toggle, the queue button
        /// and the security message but no staff selector.
        /// </summary>
        private void LoadButtonsAndMessages()
        {
            // Destroy old messages and buttons
            ObjectPanelUI.Instance.DestoryAllObjectPanelUIPrefabChildren();

            // Boarding desks get no activate/deactivate button. Every other type gets one whose
            // label and colour match the current isActivated state and whose handler flips it.
            if (desk.itemType != Enums.ItemType.BoardingDesk)
            {
                // Activate or Deactivate button
                if (desk.isActivated == true)
                {
                    ObjectPanelUI.Instance.SpawnButton("DEACTIVATE", Singleton<DataPlaceholderColors>.Instance.defaultButtonColorRed, ToggleActivateDeactivate, true);
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnButton("ACTIVATE", Singleton<DataPlaceholderColors>.Instance.defaultButtonColorGreen, ToggleActivateDeactivate, true);
                }
            }

            // Spawn staff count
            if (desk.itemType != Enums.ItemType.SecurityStation)
            {
                // Skipped only for the large SecurityStation; SmallSecurityStation and all other
                // types still get the selector.
                ObjectPanelUI.Instance.SpawnNbrOfStationedEmployeesSelector(desk, "Airport Staff");
            }

            // Queue building button (not applicable for boarding desks)
            if (desk.itemType != Enums.ItemType.BoardingDesk)
            {
                ObjectPanelUI.Instance.SpawnButton("BUILD QUEUE", Singleton<DataPlaceholder>.Instance.whiteColor, BuildQueue, true);
            }

            // Unstaffed Security or Activation status
            if (desk.itemType == Enums.ItemType.SecurityStation || desk.itemType == Enums.ItemType.SmallSecurityStation)
            {
                // Checked in order, so being operated wins over activation. An activated but
                // unoperated station shows orange, and a deactivated unoperated one shows red.
                if (desk.isOperated == true)
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This security station is operated and can process persons.", Singleton<DataPlaceholderColors>.Instance.flatGreenColor);
                }
                else if(desk.isActivated == true)
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This security station is not operated and cannot process persons.", Singleton<DataPlaceholderColors>.Instance.flatOrangeColor);
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This security station is deactivated and cannot process persons.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                }
            }
            // Baggage Bay Connection (Check-In Desks)
            else if(desk.itemType == Enums.ItemType.CheckInDesk)
            {
                // Baggage Bay Connection Indicator
                if (desk.isActivated == true)
                {
                    // The message depends on three states checked in turn: desk activation, the
                    // airport-wide baggage handling flag, then whether a cargo bay reference ID is
                    // set.
                    if (Singleton <AirportController>.Instance.AirportData.baggageHandlingSystemEnabled == true)
                    {
                        // A null ID and an empty ID both count as not connected. The buttons below
                        // repeat the same test.
                        if ((desk as CheckInDeskController).connectedCargoBayReferenceID == null || (desk as CheckInDeskController).connectedCargoBayReferenceID.Equals(string.Empty))
                        {
                            ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This check-in desk is not connected to a baggage bay and cannot accept baggage.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                        }
                        else
                        {
                            ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This check-in desk is connected to a baggage bay and can accept baggage.", Singleton<DataPlaceholderColors>.Instance.flatGreenColor);
                        }
                    }
                    else
                    {
                        ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "Airport baggage handling service is disabled. This check-in desk cannot accept baggage.", Singleton<DataPlaceholder>.Instance.lightGreyColor);
                    }
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This check-in desk is deactivated and cannot accept baggage.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                }

                // Baggage Bay Connection Buttons
                if ((desk as CheckInDeskController).flightReferenceIDs.Count == 0)
                {
                    if ((desk as CheckInDeskController).connectedCargoBayReferenceID == null || (desk as CheckInDeskController).connectedCargoBayReferenceID.Equals(string.Empty))
                    {
                        ObjectPanelUI.Instance.SpawnButton("CONNECT BAGGAGE BAY", Singleton<DataPlaceholder>.Instance.whiteColor, ConnectToCargoBay, true);
                    }
                    else
                    {
                        // When a bay is already set, the same connect handler serves for
                        // reconnecting, and a clear button is added beside it.
                        ObjectPanelUI.Instance.SpawnButton("RECONNECT BAGGAGE BAY", Singleton<DataPlaceholder>.Instance.whiteColor, ConnectToCargoBay, true);
                        ObjectPanelUI.Instance.SpawnButton("CLEAR BAGGAGE BAY", Singleton<DataPlaceholder>.Instance.whiteColor, RemoveCargoBayConnection, true);
                    }
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "Can't change baggage bay connection with scheduled flights.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                }
            }
            // Stand Connection (Boarding Desk)
            else if(desk.itemType == Enums.ItemType.BoardingDesk)
            {
                // Stand Connection Indicator/buttons

                if ((desk as BoardingDeskController).ConnectedStand == null)
                {
                    // Create message
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Stand Connection", "This boarding desk is not connected to a stand and cannot board passengers.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);

                    // Create connect button
                    ObjectPanelUI.Instance.SpawnButton("CONNECT STAND", Singleton<DataPlaceholder>.Instance.whiteColor, ConnectToStand, true);
                }
                else if ((desk as BoardingDeskController).ConnectedStand.isActivated == false)
                {
                    // Create message
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Stand Connection", "This boarding desk's stand is deactivated and cannot board passengers.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);

                    // Create reconnect and clear buttons
                    ObjectPanelUI.Instance.SpawnButton("RECONNECT STAND", Singleton<DataPlaceholder>.Instance.whiteColor, ConnectToStand, true);
                    // A deactivated stand offers reconnect and clear straight away. The flight
                    // checks below apply only to an activated stand.
                    ObjectPanelUI.Instance.SpawnButton("CLEAR STAND", Singleton<DataPlaceholder>.Instance.whiteColor, RemoveStandConnection, true);
                }
                else
                {
                    // Create message
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Stand Connection", "This boarding desk's stand is activated and can board passengers.", Singleton<DataPlaceholderColors>.Instance.flatGreenColor);

                    // Create reconnect and clear buttons (if no flights scheduled and stand is not handling a flight)
                    if ((desk as BoardingDeskController).ConnectedStand.IsHandlingFlight == true)
                    {
                        // An activated stand that is handling a flight gets this message and no
                        // buttons at all.
                        ObjectPanelUI.Instance.SpawnMessageDisplay("Stand Connection", "Can't change or clear stand connection while stand has active flight.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                    }
                    else
                    {
                        // The next boarding flight is looked up by the desk's
                        // assignedStandReferenceID, not through ConnectedStand. Any non-null
                        // result blocks reconnecting and clearing.
                        if(Singleton<AirTrafficController>.Instance.GetNextBoardingFlightByStand((desk as BoardingDeskController).assignedStandReferenceID) != null)
                        {
                            ObjectPanelUI.Instance.SpawnMessageDisplay("Stand Connection", "Can't change or clear stand connection while stand has scheduled flights.", Singleton<DataPlaceholderColors>.Instance.flatRedColor);
                        }
                        else
                        {
                            ObjectPanelUI.Instance.SpawnButton("RECONNECT STAND", Singleton<DataPlaceholder>.Instance.whiteColor, ConnectToStand, true);
                            ObjectPanelUI.Instance.SpawnButton("CLEAR STAND", Singleton<DataPlaceholder>.Instance.whiteColor, RemoveStandConnection, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the map lines for the desk after removing the old ones. Check-in desks link to
        /// their cargo bay, boarding desks to their assigned stand, and security stations to each
        /// matching stand. Other item types draw nothing.
        /// </summary>
        private void LoadConnectionLines()
        {
            // Destroy old connection lines
            ConnectionLineHandler.Instance.DestroyAllConnectionLines();

            // Check-In Desks
            if (desk.itemType == Enums.ItemType.CheckInDesk)
            {
                // Get connected Baggage Bay
                Color lineColor;
                // The lookup runs even when the reference ID is null or empty. Drawing is still
                // gated by the ID test further down.
                PlaceableObject cargoBay = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>((desk as CheckInDeskController).connectedCargoBayReferenceID);
                if (cargoBay != null)
                {
                    // Colour order: red if either end is deactivated, grey if baggage handling is
                    // off airport-wide, otherwise yellow.
                    if (desk.isActivated == false || cargoBay.isActivated == false)
                    {
                        lineColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
                    }
                    else if(Singleton<AirportController>.Instance.AirportData.baggageHandlingSystemEnabled == false)
                    {
                        lineColor = Singleton<DataPlaceholder>.Instance.lightGreyColor;
                    }
                    else
                    {
                        lineColor = Singleton<DataPlaceholder>.Instance.yellowColor;
                    }

                    // Spawn line
                    if ((desk as CheckInDeskController).connectedCargoBayReferenceID != null && (desk as CheckInDeskController).connectedCargoBayReferenceID.Equals(string.Empty) == false)
                    {
                        ConnectionLineHandler.Instance.SpawnConnectionLine(desk.transform.position, cargoBay.transform.position, lineColor);
                    }
                }
            }
            // Security desks
            else if(desk.itemType == Enums.ItemType.SecurityStation || desk.itemType == Enums.ItemType.SmallSecurityStation)
            {
                // Find all aircraft stands
                Color lineColor;
                // Every aircraft-stand structure is cast to StandModel. Enumerable.Cast throws on
                // an entry of any other type, while null entries pass through and are skipped
                // below.
                List<StandModel> allStands = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand).Cast<StandModel>().ToList();
                for (int i = 0; i < allStands.Count; i++)
                {
                    // Nulls
                    if (allStands[i] == null)
                        continue;
                    
                    // Stands with no boarding desks are skipped, so a security station only links
                    // to stands that have at least one boarding desk.
                    if (allStands[i].BoardingDesks.Count < 1)
                        continue;

                    // Check if they are in the same security area
                    if (GridController.Instance.GetSecurityAreaNumberFromPosition(allStands[i].boardingDeskConnector.transform.position) == GridController.Instance.GetSecurityAreaNumberFromPosition(desk.transform.position))
                    {
                        // Color
                        if (desk.isActivated == false)
                        {
                            // A stand matches when the security area number at its
                            // boardingDeskConnector equals the number at the desk's position, but
                            // the line is drawn to the stand's own transform. The line is red if
                            // either the desk or the stand is deactivated, and light blue
                            // otherwise.
                            lineColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
                        }
                        else if (allStands[i].isActivated == false)
                        {
                            lineColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
                        }
                        else
                        {
                            lineColor = Singleton<DataPlaceholder>.Instance.lightBlueColor;
                        }

                        // Spawn line
                        ConnectionLineHandler.Instance.SpawnConnectionLine(desk.transform.position, allStands[i].transform.position, lineColor);
                    }
                }
            }
            // Boarding Desks
            else if(desk.itemType == Enums.ItemType.BoardingDesk)
            {
                // Go through relevant stand
                Color lineColor;
                // The stand is resolved through assignedStandReferenceID, while the panel messages
                // read ConnectedStand.
                PlaceableObject stand = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>((desk as BoardingDeskController).assignedStandReferenceID);
                if (stand != null)
                {
                    // Red if either end is deactivated, green otherwise. There is no grey case
                    // here, unlike the cargo bay line.
                    if (desk.isActivated == false || stand.isActivated == false)
                    {
                        lineColor = Singleton<DataPlaceholder>.Instance.lightRedColor;
                    }
                    else
                    {
                        lineColor = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                    }

                    // Spawn line
                    if ((desk as BoardingDeskController).assignedStandReferenceID != null && (desk as BoardingDeskController).assignedStandReferenceID.Equals(string.Empty) == false)
                    {
                        ConnectionLineHandler.Instance.SpawnConnectionLine(desk.transform.position, stand.transform.position, lineColor);
                    }
                }
            }
        }

        /// <summary>
        /// Left empty. The desk panel only changes when LoadDisplay, a button handler or
        /// ReloadObjectPanelPrefabChildren rebuilds it.
        /// </summary>
        public virtual void UpdatePanel()
        {
            
        }

        /// <summary>
        /// Closing the panel resets the connection line handler and clears PlacementController's
        /// performedBuild flag.
        /// </summary>
        public virtual void HidePanel()
        {
            ConnectionLineHandler.Instance.ResetConnectionLine();
            PlacementController.Instance.performedBuild = false;
        }

        /// <summary>
        /// Used as the completion callback for the connect and clear actions. It rebuilds both the
        /// panel content and the lines for the same stored desk.
        /// </summary>
        public void ReloadObjectPanelPrefabChildren()
        {
            LoadButtonsAndMessages();
            LoadConnectionLines();
        }

    // Public button handling methods
    //--------------------------------

        public void ToggleActivateDeactivate()
        {
            // Flips activation through ToggleActivation. The panel is then rebuilt so the button
            // label and status messages match the new state.
            if (desk.isActivated == true)
            {
                desk.ToggleActivation(false);
            }
            else
            {
                desk.ToggleActivation(true);
            }

            // Lines are redrawn here only when this component is a CheckInDeskUI. For other desk
            // panels only the buttons and messages are rebuilt.
            if (this is CheckInDeskUI)
            {
                (this as CheckInDeskUI).LoadConnectionLines();
            }

            LoadButtonsAndMessages();
        }

        /// <summary>
        /// Hides the panel before starting placement of a QueuePoint item, so the placement runs
        /// with the panel closed.
        /// </summary>
        private void BuildQueue()
        {
            ObjectPanelUI.Instance.HidePanel();
            BuildingController.Instance.SpawnItem(Enums.ItemType.QueuePoint);
        }
        private void BuildPriorityQueue()
        {
            ObjectPanelUI.Instance.HidePanel();
            BuildingController.Instance.SpawnItem(Enums.ItemType.QueuePoint);
        }
        private void BuildStaffQueue()
        {
            ObjectPanelUI.Instance.HidePanel();
            BuildingController.Instance.SpawnItem(Enums.ItemType.QueuePoint);
        }
        /// <summary>
        /// Starts the interactive connect flow for a cargo bay from the desk's position. The desk
        /// is passed as IObjectConnectable, and the panel reloads when ObjectPanelUI calls back.
        /// </summary>
        public void ConnectToCargoBay()
        {
            ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.CargoBay, desk.transform.position, desk as IObjectConnectable, ReloadObjectPanelPrefabChildren);
        }
        /// <summary>
        /// Same flow as the cargo bay one, but it targets aircraft stands.
        /// </summary>
        public void ConnectToStand()
        {
            ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.AircraftStand, desk.transform.position, desk as IObjectConnectable, ReloadObjectPanelPrefabChildren);
        }
        /// <summary>
        /// Passes the current cargo bay reference ID so ObjectPanelUI can remove that link, then
        /// reloads through the callback.
        /// </summary>
        public void RemoveCargoBayConnection()
        {
            ObjectPanelUI.Instance.RemoveConnectableObjectConnection((desk as CheckInDeskController).connectedCargoBayReferenceID, desk as IObjectConnectable, ReloadObjectPanelPrefabChildren);
        }
        public void RemoveStandConnection()
        {
            ObjectPanelUI.Instance.RemoveConnectableObjectConnection((desk as BoardingDeskController).assignedStandReferenceID, desk as IObjectConnectable, ReloadObjectPanelPrefabChildren);
        }
}
