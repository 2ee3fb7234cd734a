/*
 * Drives the flight schedule grid, which has one row per stand; flight slot containers are dropped
 * onto the rows. Rows are kept in flightScheduleRows in creation order, with alternating
 * background colours. A dropped slot snaps to the nearest row, is clamped inside the display width
 * and takes that row's stand reference ID. The size and boarding-desk checks look up the row's
 * stand through BuildingController by that ID. The x axis is in minutes of the day, so a full day
 * spans 1440 units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FlightScheduleDisplayController : MonoBehaviour 
{
	public static FlightScheduleDisplayController Instance;

	Transform flightScheduleRowList;

	public Color darkRowColor;
	public Color lightRowColor;
	public RectTransform rectTransform;

	public GameObject flightScheduleRowContainerPrefab;

	/// <summary>
	/// The slot that ClearUnConfirmedFlights resets; when null, that method does nothing.
	/// </summary>
	public FlightSlotContainerUI currentPlacedFlightSlot;

	List<Row> flightScheduleRows;

	/// <summary>
	/// Scratch fields reused by the stand checks; they hold the last row and stand looked up.
	/// </summary>
	Row tempRow;
	StandModel tempRowStand;

	void Awake () 
	{
		Instance = this;
		flightScheduleRowList 	= transform.Find("FlightScheduleRowList").transform;
		rectTransform 			= GetComponent<RectTransform>();
		flightScheduleRows		= new List<Row>();
	}

	public void GenerateFlightScheduleRow(string standReferenceID, string standName, Color backgroundColor)
	{
		GameObject flightScheduleContainer 		= GameObject.Instantiate(flightScheduleRowContainerPrefab, flightScheduleRowList);
		// Forces the new row's local scale back to 1.
		flightScheduleContainer.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
		FlightScheduleRowContainerUI row		= flightScheduleContainer.GetComponent<FlightScheduleRowContainerUI>();
		row.InitializeContainer();
		row.SetContainerValues(standName, backgroundColor);


		// The first row is dark, and each later row takes the opposite of the previous row's
		// colour. If the previous colour matches neither, the new row keeps the colour set above.
		if (flightScheduleRows.Count == 0)
			row.SetRowBackgroundColor(darkRowColor);
		else
		{
			if (flightScheduleRows[flightScheduleRows.Count - 1].flightScheudleRowContainer.GetRowBackgroundColor() == darkRowColor)
				row.SetRowBackgroundColor(lightRowColor);
			else if (flightScheduleRows[flightScheduleRows.Count - 1].flightScheudleRowContainer.GetRowBackgroundColor() == lightRowColor)
				row.SetRowBackgroundColor(darkRowColor);
		}

		Row newRow = new Row(flightScheduleContainer.transform, standReferenceID, row);
		flightScheduleRows.Add(newRow);
	}

	public void SnapFlightSlotContainerToRow(FlightSlotContainerUI flightSlot)
	{
		// Requires at least one row, because GetNearestSnappingRow returns null when there are
		// none; CanSnapToRow tests this.
		flightSlot.flight.allocationProcessStarted = true;

		Row nearestRow =	GetNearestSnappingRow(flightSlot.transform.position);
		// Keeps the slot's x and takes the row's world y, so the slot lines up with the row.
		flightSlot.transform.position = new Vector3 (flightSlot.transform.position.x, nearestRow.transform.position.y);

		// Treats anchoredPosition.x as the slot's centre. For example, a 120-wide slot at x=40 has
		// its left edge at -20, so x becomes 60. The right edge is clamped the same way against
		// the display width.
		if (flightSlot.rectTransform.anchoredPosition.x - flightSlot.rectTransform.rect.width / 2 < 0)
		{
			flightSlot.rectTransform.anchoredPosition = new Vector3 (flightSlot.rectTransform.rect.width / 2, flightSlot.rectTransform.anchoredPosition.y);
		}
		else if (flightSlot.rectTransform.anchoredPosition.x + flightSlot.rectTransform.rect.width / 2 > rectTransform.rect.width)
		{
			flightSlot.rectTransform.anchoredPosition = new Vector3 (rectTransform.rect.width - flightSlot.rectTransform.rect.width / 2, flightSlot.rectTransform.anchoredPosition.y);
		}


		flightSlot.SetFlightSlotContainerRowStandReferenceID(nearestRow.standReferenceID);

		// SetParent keeps the world position just set; the row's name display is then moved to the
		// last sibling.
		flightSlot.transform.SetParent(nearestRow.transform);

		nearestRow.transform.GetComponent<FlightScheduleRowContainerUI>().SetNameDisplayAsLastSibling();
	}

	public Row GetNearestSnappingRow(Vector3 flightSlotContainerPosition)
	{
		if (flightScheduleRows.Count > 0)
			return flightScheduleRows.OrderBy(row => Vector2.Distance(flightSlotContainerPosition,  row.transform.position)).ToList()[0];

		return null;
	}

	public TimeSpan GetMinuteValueFromRectTransform(float xValue)
	{
		// The cast truncates toward zero to whole minutes, e.g. 90.7 becomes 01:30.
		return TimeSpan.FromMinutes((int)xValue);
	}

	public float GetContainerXPositionFromDateTime(DateTime flightTime)
	{
		// Minutes since midnight, e.g. 14:35 gives 875.
		return flightTime.Hour * 60 + flightTime.Minute;
	}

	public Row GetRowTransformByStandReferenceID(string assignedStandReferenceID)
	{
		// Go through each row in the schedule display and find the one assigned to the given stand
		for (int j = 0; j < flightScheduleRows.Count; j++)
		{
			// Returns the first row whose ID matches exactly, or null if no row matches.
			if (flightScheduleRows[j].standReferenceID.Equals(assignedStandReferenceID))
				return flightScheduleRows[j];
		}

		return null;
	} 

	public Row GetRowBasedOnPosition(Vector2 position)
	{
		for (int i = 0; i < flightScheduleRows.Count; i++)
		{
			// Matches when y lies strictly within 30 units of a row's world y; if bands overlap,
			// the earlier row in the list wins.
			if (position.y < flightScheduleRows[i].transform.position.y + 30)
			{
				if (position.y > flightScheduleRows[i].transform.position.y - 30)
				{
					return flightScheduleRows[i];
				}
			}
		}

		return null;
	}


	public bool CanSnapToRow(Vector3 flightSlotContainerPosition)
	{
		return (GetNearestSnappingRow(flightSlotContainerPosition) != null);
	}

	public bool IsRowStandCompatibleWithFlightWeightClass(Vector3 flightSlotContainerPosition, Enums.ThreeStepScale aircraftSize)
	{
		tempRow = GetNearestSnappingRow(flightSlotContainerPosition); 

		if (tempRow != null)
		{
			// Get the stand
			tempRowStand = Singleton<BuildingController>.Instance.GetObjectByReferenceID<StandModel>(tempRow.standReferenceID);

			// Only an exact match between stand size and aircraft size passes.
			if (tempRowStand.size != aircraftSize)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}

	public bool DoesStandHaveBoardingDesk(Vector3 flightSlotContainerPosition)
	{
		tempRow = GetNearestSnappingRow(flightSlotContainerPosition);

		if (tempRow != null)
		{
			// Get the stand
			tempRowStand = Singleton<BuildingController>.Instance.GetObjectByReferenceID<StandModel>(tempRow.standReferenceID);

		
			// A stand needs at least one boarding desk to pass.
			if (tempRowStand.BoardingDesks.Count < 1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Darkens the rows whose stand size differs from the flight's and restores the others;
	/// ResetAllRows restores all of them.
	/// </summary>
	public void HideUnAllocatableRows(Enums.ThreeStepScale flightWeight)
	{
		StandModel standModel;
		for (int i = 0; i < flightScheduleRows.Count; i++)
		{
			standModel = Singleton<BuildingController>.Instance.GetObjectByReferenceID<StandModel>(flightScheduleRows[i].standReferenceID);
			if (standModel.size != flightWeight)
				flightScheduleRows[i].flightScheudleRowContainer.DarkenColor();
			else
				flightScheduleRows[i].flightScheudleRowContainer.ResetColor();
		}
	}

	public void ResetAllRows()
	{
		for (int i = 0; i < flightScheduleRows.Count; i++)
		{
			flightScheduleRows[i].flightScheudleRowContainer.ResetColor();
		}
	}

	/// <summary>
	/// Checks the request's edges against every child of the nearest row except the last one. For
	/// example, a request at 100–160 against a slot at 140–200 matches the left-side case. The
	/// comparisons are strict, so slots that only touch are not flagged. A child with exactly the
	/// request's edges, such as the request itself after it is parented to the row, is not counted
	/// either.
	/// </summary>
	public bool IsContainerOverlapping(FlightSlotContainerUI requestFlightSlotContainer)
	{
		bool isContainerOverlapping = false;

		FlightSlotContainerUI tempFlightSlot;
		Row row 					= GetNearestSnappingRow(requestFlightSlotContainer.transform.position);
		List<CommercialFlightModel> allocatedFlights = new List<CommercialFlightModel>();
		float requestContainerLeft 	= requestFlightSlotContainer.GetContainerEdgePosition(Enums.DirectionNonCompass.Left);
		float requestContainerRight = requestFlightSlotContainer.GetContainerEdgePosition(Enums.DirectionNonCompass.Right);

		float containerLeft 		= 0;
		float containerRight 		= 0;

		for (int i = 0; i < row.transform.childCount - 1; i++)
		{
			tempFlightSlot = row.transform.GetChild(i).GetComponent<FlightSlotContainerUI>();
			containerLeft  = tempFlightSlot.GetContainerEdgePosition(Enums.DirectionNonCompass.Left);
			containerRight = tempFlightSlot.GetContainerEdgePosition(Enums.DirectionNonCompass.Right);

			if (requestContainerRight > containerLeft && requestContainerLeft < containerLeft) // on the left side
			{
				isContainerOverlapping = true;
			}
			else if (requestContainerLeft < containerRight && requestContainerRight > containerRight) // on the right side
			{
				isContainerOverlapping = true;
			}
			else if (requestContainerRight > containerRight && requestContainerLeft < containerLeft) // inside
			{
				isContainerOverlapping = true;
			}
			else if (requestContainerRight < containerRight && requestContainerLeft > containerLeft) // outside
			{
				isContainerOverlapping = true;
			}
		}

		// The warning is set only on overlap; it is not cleared when there is no overlap.
		if (isContainerOverlapping)
			requestFlightSlotContainer.SetMessageDisplay("CAN'T BE PLACED HERE, OVERLAPS WITH ADJACENT SLOT!", true);

		return isContainerOverlapping;
	}

	public void ClearScheduleDisplayList()
	{
		for (int i = 0; i < flightScheduleRows.Count; i++)
		{
			// Destroying a row also destroys any slots parented to it.
			Destroy(flightScheduleRows[i].transform.gameObject);
		}

		flightScheduleRows.Clear();
	}

	public void ClearUnConfirmedFlights()
	{
		if (currentPlacedFlightSlot == null)
			return;

		// Resets the pending slot's message and colours, then returns it to its allocation-panel
		// state; the field itself stays assigned.
		currentPlacedFlightSlot.ResetMessageDisplay();
		currentPlacedFlightSlot.ResetContainerColors();
		currentPlacedFlightSlot.SetContainerForAllocationPanel();
		currentPlacedFlightSlot.SetContainerColorsByPlacementStatus(true);
	}
}

/// <summary>
/// Links a row's transform to its stand ID and its UI container; instances are created by
/// GenerateFlightScheduleRow.
/// </summary>
public class Row
{
	public Transform transform;
	public string standReferenceID;
	public FlightScheduleRowContainerUI flightScheudleRowContainer;

	public Row(Transform transform, string standReferenceID, FlightScheduleRowContainerUI flightScheudleRowContainer)
	{
		this.transform = transform;
		this.standReferenceID = standReferenceID;
		this.flightScheudleRowContainer = flightScheudleRowContainer;
	}

	public float GetSnappingXAxis(int min)
	{
		// Scales minutes to the row's width at width/1440 per minute. For example, a 2880-wide row
		// gives 2 per minute, so 90 minutes becomes 180.
		return transform.GetComponent<RectTransform>().sizeDelta.x	 / 24 /*hours*/ / 60 /*minutes*/ * min;
	}
}
