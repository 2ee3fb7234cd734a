using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlightSlotContainerInteractionHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

    private FlightSlotContainerUI flightSlotContainer;
    private Vector3 startPosition;

    private void Awake() {
        flightSlotContainer = transform.GetComponent<FlightSlotContainerUI>();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        
        // Stops dragging from beginning if the flight is already allocated
        if (!flightSlotContainer.flight.isAllocated && !flightSlotContainer.flight.isCanceled) { 

            // Starting to drag a different flight throws away the previous placed-but-unconfirmed
            // slot. The same slot keeps its pending placement.
            if (FlightScheduleDisplayController.Instance.currentPlacedFlightSlot != null && flightSlotContainer != null) { 

                if (!FlightScheduleDisplayController.Instance.currentPlacedFlightSlot.GetInstanceID().Equals(flightSlotContainer.GetInstanceID())) {
                    FlightScheduleDisplayController.Instance.ClearUnConfirmedFlights();
                    FlightScheduleDisplayController.Instance.currentPlacedFlightSlot = null;
                }
            }

            flightSlotContainer.flightTimeDisplay.gameObject.SetActive(true);
            flightSlotContainer.SetContainerForFlightSchedulePanel(false);
            flightSlotContainer.draggingIsAllowed = true;
            // Remembered so that a failed drop or a right click can return the slot here.
            startPosition = transform.position;
            FlightInformationDisplayUI.Instance.HidePanel(); 

        } else {
            // draggingIsAllowed is the gate that OnDrag and OnEndDrag check, so locked flights
            // cannot be moved at all.
            flightSlotContainer.draggingIsAllowed = false;
        }

    }

    public void OnDrag(PointerEventData eventData) {

        if (flightSlotContainer.draggingIsAllowed) {
            
            flightSlotContainer.isBeingDragged = true;

            // Get the nearest row
            Row nearestRow = FlightScheduleDisplayController.Instance.GetRowBasedOnPosition(Input.mousePosition);
            // Away from any row, the snap step is 1 and the slot follows the mouse height freely.
            float rowCheck = nearestRow != null ? nearestRow.GetSnappingXAxis(5) : 1f; 
            float rowPositionY = nearestRow != null ? nearestRow.transform.position.y : Input.mousePosition.y;

            // Hides rows on which the dragged flight slot is undroppable
            FlightScheduleDisplayController.Instance.HideUnAllocatableRows(flightSlotContainer.flight.weightClass);

            // Move flight container
            transform.position = new Vector2(Utils.RoundToNearestGivenNumber(Input.mousePosition.x, rowCheck), rowPositionY);

            // Sets the probable stand that the flight will be allocated to
            flightSlotContainer.probableRowStandReferenceID = FlightScheduleDisplayController.Instance.GetNearestSnappingRow(transform.position).standReferenceID;

            // Colors the flight container according to if the position is legal or not
            flightSlotContainer.SetContainerColorsByPlacementStatus(flightSlotContainer.IsContainerPositionLegal());

            // Update the flight time display
            flightSlotContainer.UpdateFlightTimeDisplayValues();
        }

    }

    public void OnEndDrag(PointerEventData eventData) {

        if (flightSlotContainer.draggingIsAllowed) {

            flightSlotContainer.isBeingDragged = false;

            // If the dragged flight is dropped onto a valid position
            if (flightSlotContainer.IsContainerPositionLegal()) {
                
                flightSlotContainer.ResetContainerColors();

                // Set the current position as the new start position
                startPosition = transform.position;

                // Snaps to closest row
                FlightScheduleDisplayController.Instance.SnapFlightSlotContainerToRow(flightSlotContainer);

                // Display the flight information
                FlightInformationDisplayUI.Instance.LoadPanel(flightSlotContainer);


            } else { 

                // Resets the flight slot back to its original location or to the allocation panel
                if (flightSlotContainer.flight.allocationProcessStarted) { 
                    transform.position = startPosition;
                    flightSlotContainer.SetContainerColorsByPlacementStatus(true);
                    flightSlotContainer.ResetContainerColors();
                } else {
                    flightSlotContainer.SetContainerForAllocationPanel();
                }
            }

            // Hide flight time display value
            flightSlotContainer.ResetMessageDisplay();

        } else {
            // Left empty on purpose
        }

        // Resets ALL rows back to visible
        FlightScheduleDisplayController.Instance.ResetAllRows();

    }

    public void OnPointerEnter(PointerEventData eventData) {

        // The hover highlight and info panel are skipped while dragging, so they do not fight the
        // placement colours.
        if (!flightSlotContainer.isBeingDragged) {
            flightSlotContainer.containerImage.color = flightSlotContainer.currentHighlightColor;
            FlightInformationDisplayUI.Instance.LoadPanel(flightSlotContainer);
        }

    }

    public void OnPointerClick(PointerEventData eventData) {

        // Sets the container back to allocation panel if clicked with right mouse button
        if (eventData.button == 
            PointerEventData.InputButton.Right && !flightSlotContainer.flight.isAllocated) { 
            transform.position = startPosition;
            flightSlotContainer.SetContainerColorsByPlacementStatus(true);
            flightSlotContainer.ResetContainerColors();
            flightSlotContainer.SetContainerForAllocationPanel();
        } 

        // Hide the flight information panel
        if (!flightSlotContainer.flight.isAllocated) {
            FlightInformationDisplayUI.Instance.HidePanel();
        }
        else {
            // Marks the slot so that OnPointerExit keeps the info panel open for allocated
            // flights.
            flightSlotContainer.hasBeenClicked = true;
            FlightInformationDisplayUI.Instance.LoadPanel(flightSlotContainer);
        }

    }

    public void OnPointerExit(PointerEventData eventData) {

        flightSlotContainer.UpdateContainerColors();

        if (!flightSlotContainer.hasBeenClicked) {
            FlightInformationDisplayUI.Instance.HidePanel();
        }

    }

}
