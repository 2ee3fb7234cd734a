/*
 * Lets the player place structures, items, zones and rooms on the grid. Each Set method checks its
 * input, instantiates and configures a copy of the prefab, then starts the matching Place
 * coroutine. That coroutine snaps the copy to the mouse, shows overlays and the grid, and picks a
 * placement strategy. It then waits on the strategy's PlaceObject, passing a Set method as its
 * callback. State shared across calls is the current strategy, the remembered zone and room types
 * that the rotation-only overloads reuse, and the static hasAttemptedBuild flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectPlacementController : MonoBehaviour {
	/// <summary>
	/// Replaced by every Place coroutine, so it only ever refers to the strategy of the most recent
	/// placement.
	/// </summary>
	private IPlaceableObjectStrategy placementStrategy;

	/// <summary>
	/// These four fields remember the last zone or room kind so that SetZone(GameObject, int) and
	/// SetRoom(GameObject, int) can rebuild the same kind without being told it again.
	/// </summary>
	private Enums.GenericZoneType currentGenericZoneType;
	private Enums.SpecificZoneType currentSpecificZoneType;
	private Enums.ZoneType currentZoneType;
	private Enums.RoomType currentRoomType;

	/// <summary>
	/// Static and shared by every placement kind; true from just before a strategy starts until one
	/// frame after it finishes.
	/// </summary>
	public static bool hasAttemptedBuild = false;
	
	/// <summary>
	/// A null prefab cancels placement by stopping the grid and hiding the panel. So does a missing
	/// delivery site, unless the structure being placed is itself a DeliverySite. The error message
	/// appears only in the delivery-site case. The null check comes first, so GetComponent is never
	/// called on a null prefab.
	/// </summary>
	public void SetStructure (GameObject structure, int rotation) {
		// Plop up error message if trying to place a structure without a delivery site
		if (structure == null || (!AirportController.Instance.hasDeliverySite && structure.GetComponent<PlaceableStructure>().structureType != Enums.StructureType.DeliverySite)) {
			EnvironmentController.Instance.StopDrawGrid();
			GameMessagePanelUI.Instance.HidePanel();

			if (!AirportController.Instance.hasDeliverySite) {
				GameMessagePanelUI.Instance.ShowTextDuration("Cannot place a structure without a delivery site!", Color.white, true, DataPlaceholderColors.Instance.notLegalOverlayColor, 2f);
			}

			return;
		}

		GameObject o = Instantiate(structure);
		PlaceableStructure plsScript = o.GetComponent<PlaceableStructure>();

		// Rotation is applied to the new copy before it is named and shown, so the object starts
		// out already turned.
		plsScript.CorrectObjectRotation(rotation);
		o.name = plsScript.structureType.ToString();

		plsScript.ToggleSprite(true);

		StartCoroutine(PlaceStructure(o, plsScript));
	}

	/// <summary>
	/// Positions and readies the copy, waits one frame, then chooses a strategy from placementType.
	/// NonDragable and LineDragable get their own strategies; any other value falls through to
	/// square drag.
	/// </summary>
	IEnumerator PlaceStructure (GameObject currentObject, PlaceableStructure pls) {
		pls.isPlaced = false;

		// The copy is moved to the snapped mouse position before the first yield, so it starts at
		// the cursor and not at the prefab's origin.
		currentObject.transform.position = CameraController.Instance.GetMousePostionSnapped(pls.snapSize, pls.snapOffset);
		
		if (pls.hasOverlaySprite) {
			pls.overlay.TogglePlacementOverlayActivationStatus(true);
			pls.overlay.ToggleConstructionOverlayActivationStatus(false);
		}

		// Objects with variations take the index currently selected in VariationsHandler.
		if (pls is IVariation) {
			(pls as IVariation).SetVariation(VariationsHandler.currentVariationArrayIndex);
		}

		// Zones and rooms are shown only while placing a wall; queue overlays and conveyor belts
		// are always hidden for structures.
		UIController.Instance.ShowHideZones(pls is PlaceableWall);
		UIController.Instance.ShowHideRooms(pls is PlaceableWall);
		UIController.Instance.ShowHideQueueOverlays(false);
		UIController.Instance.ShowHideConveyorBelts(false);

		EnvironmentController.Instance.StartDrawGrid();
		
		// Waits one frame between the setup above and creating the strategy.
		yield return null;

		if (pls.placementType == Enums.PlacementType.NonDragable) {
			placementStrategy = new PlacementStrategies.PlaceObjectNonDrag();
		} else if (pls.placementType == Enums.PlacementType.LineDragable) {
			placementStrategy = new PlacementStrategies.PlaceObjectLineDrag();
		} else {
			placementStrategy = new PlacementStrategies.PlaceObjectSquareDrag();
		}

		hasAttemptedBuild = true;

		// Blocks until the strategy's coroutine ends; SetStructure is handed over so the strategy
		// can call back with a prefab and a rotation.
		yield return StartCoroutine(placementStrategy.PlaceObject(currentObject, pls, SetStructure));

		// One more frame passes before the panel is hidden and the flag is cleared.
		yield return null;

		GameMessagePanelUI.Instance.HidePanel();

		hasAttemptedBuild = false;
	}

	/// <summary>
	/// Unlike SetStructure, this has no exception for any item type: every item needs a delivery
	/// site first.
	/// </summary>
	public void SetItem (GameObject item, int rotation) {
		// Plop up error message if trying to place an item without a delivery site
		if (item == null || !AirportController.Instance.hasDeliverySite) {
			EnvironmentController.Instance.StopDrawGrid();
			GameMessagePanelUI.Instance.HidePanel();

			if (!AirportController.Instance.hasDeliverySite) {
				GameMessagePanelUI.Instance.ShowTextDuration("Cannot place an item without a delivery site!", Color.white, true, DataPlaceholderColors.Instance.notLegalOverlayColor, 2f);
			}

			return;
		}

		GameObject o = Instantiate(item);
		PlaceableItem pliScript = o.GetComponent<PlaceableItem>();

		pliScript.CorrectObjectRotation(rotation);
		o.name = pliScript.itemType.ToString();
		
		pliScript.ToggleSprite(true);

		StartCoroutine(PlaceItem(o, pliScript));
	}

	IEnumerator PlaceItem (GameObject currentObject, PlaceableItem pli) {
		pli.isPlaced = false;

		currentObject.transform.position = CameraController.Instance.GetMousePostionSnapped(pli.snapSize, pli.snapOffset);
		
		if (pli.hasOverlaySprite) {
			pli.overlay.TogglePlacementOverlayActivationStatus(true);
			pli.overlay.ToggleConstructionOverlayActivationStatus(false);
		}

		if (pli is IVariation) {
			(pli as IVariation).SetVariation(VariationsHandler.currentVariationArrayIndex);
		}

		// A queue point hides its own child named QueueOverlay while it is being placed, even
		// though all other queue overlays are shown below.
		if (pli.itemType == Enums.ItemType.QueuePoint) {
			pli.gameObject.transform.Find("QueueOverlay").gameObject.SetActive(false);
		}

		// Items show every overlay layer, unlike structures, which hide queue overlays and belts.
		UIController.Instance.ShowHideZones(true);
		UIController.Instance.ShowHideRooms(true);
		UIController.Instance.ShowHideQueueOverlays(true);
		UIController.Instance.ShowHideConveyorBelts(true);

		EnvironmentController.Instance.StartDrawGrid();
		
		yield return null;

		if (pli.placementType == Enums.PlacementType.NonDragable) {
			placementStrategy = new PlacementStrategies.PlaceObjectNonDrag();
		} else if (pli.placementType == Enums.PlacementType.LineDragable) {
			placementStrategy = new PlacementStrategies.PlaceObjectLineDrag();
		} else {
			placementStrategy = new PlacementStrategies.PlaceObjectSquareDrag();
		}

		hasAttemptedBuild = true;

		yield return StartCoroutine(placementStrategy.PlaceObject(currentObject, pli, SetItem));

		yield return null;

		hasAttemptedBuild = false;

		GameMessagePanelUI.Instance.HidePanel();
	}

	/// <summary>
	/// Records the generic zone kind and sets currentZoneType. A later SetZone(GameObject, int)
	/// call then rebuilds a zone of this same kind.
	/// </summary>
	public void SetZone (GameObject zone, Enums.GenericZoneType genericZoneType) {
		if (zone == null) {
			EnvironmentController.Instance.StopDrawGrid();
			GameMessagePanelUI.Instance.HidePanel();
			return;
		}

		GameObject o = Instantiate(zone);
		GenericZone zsScript = o.GetComponent<GenericZone>();

		currentZoneType = Enums.ZoneType.GenericZoneType;

		zsScript.genericZoneType = genericZoneType;
		currentGenericZoneType = genericZoneType;
		zsScript.SetZoneValues(genericZoneType);
		o.name = zsScript.genericZoneType.ToString();

		StartCoroutine(PlaceZone(o, zsScript));
	}

	/// <summary>
	/// Sets currentZoneType to SpecificZoneType, so the rotation overload switches to building
	/// specific zones until a generic one is chosen again.
	/// </summary>
	public void SetZone (GameObject zone, Enums.SpecificZoneType specificZoneType) {
		GameObject o = Instantiate(zone);
		SpecificZone zsScript = o.GetComponent<SpecificZone>();

		currentZoneType = Enums.ZoneType.SpecificZoneType;

		zsScript.specificZoneType = specificZoneType;
		currentSpecificZoneType = specificZoneType;
		zsScript.SetZoneValues(specificZoneType);
		o.name = zsScript.specificZoneType.ToString();

		StartCoroutine(PlaceZone(o, zsScript));
	}
	
	/// <summary>
	/// The rotation argument is not used. The zone kind comes entirely from currentZoneType and the
	/// remembered generic or specific type. This is the overload whose (GameObject, int) shape
	/// matches the callback passed in PlaceZone.
	/// </summary>
	public void SetZone (GameObject zone, int rotation) {
		GameObject o = Instantiate(zone);

		if (currentZoneType == Enums.ZoneType.GenericZoneType) {
			GenericZone zsScript = o.GetComponent<GenericZone>();

			currentZoneType = Enums.ZoneType.GenericZoneType;

			zsScript.genericZoneType = currentGenericZoneType;
			zsScript.SetZoneValues(currentGenericZoneType);
			o.name = zsScript.genericZoneType.ToString();

			StartCoroutine(PlaceZone(o, zsScript));
		} else if (currentZoneType == Enums.ZoneType.SpecificZoneType) {
			SpecificZone zsScript = o.GetComponent<SpecificZone>();

			currentZoneType = Enums.ZoneType.SpecificZoneType;

			zsScript.specificZoneType = currentSpecificZoneType;
			zsScript.SetZoneValues(currentSpecificZoneType);
			o.name = zsScript.specificZoneType.ToString();

			StartCoroutine(PlaceZone(o, zsScript));
		}
	}

	/// <summary>
	/// Zones always use square drag. Their overlay is switched on without the hasOverlaySprite
	/// check used for structures and items.
	/// </summary>
	IEnumerator PlaceZone (GameObject currentObject, PlaceableZone plz) {
		plz.isPlaced = false;

		currentObject.transform.position = CameraController.Instance.GetMousePostionSnapped(plz.snapSize, plz.snapOffset);
		
		plz.overlay.TogglePlacementOverlayActivationStatus(true);

		UIController.Instance.ShowHideZones(true);
		UIController.Instance.ShowHideRooms(true);
		UIController.Instance.ShowHideQueueOverlays(true);
		UIController.Instance.ShowHideConveyorBelts(true);

		EnvironmentController.Instance.StartDrawGrid();
		
		yield return null;

		placementStrategy = new PlacementStrategies.PlaceObjectSquareDrag();

		hasAttemptedBuild = true;

		yield return StartCoroutine(placementStrategy.PlaceObject(currentObject, plz, SetZone));

		yield return null;

		hasAttemptedBuild = false;

		GameMessagePanelUI.Instance.HidePanel();
	}

	/// <summary>
	/// Stores the room type in currentRoomType before starting placement, so repeated placements
	/// through the rotation overload keep the same type and color.
	/// </summary>
	public void SetRoom (GameObject room, Enums.RoomType roomType) {
		if (room == null) {
			EnvironmentController.Instance.StopDrawGrid();
			GameMessagePanelUI.Instance.HidePanel();
			return;
		}

		GameObject o = Instantiate(room);
		PlaceableRoom plrScript = o.GetComponent<PlaceableRoom>();

		plrScript.roomType = roomType;
		currentRoomType = plrScript.roomType;

		plrScript.SetColorAccordingToType(plrScript.roomType);
		o.name = plrScript.roomType.ToString();

		StartCoroutine(PlaceRoom(o, plrScript));
	}
	
	/// <summary>
	/// The rotation is discarded; this overload simply repeats the last room type through
	/// SetRoom(GameObject, RoomType), including its null check.
	/// </summary>
	public void SetRoom (GameObject room, int rotation) {
		SetRoom(room, currentRoomType);
	}

	/// <summary>
	/// Follows the same sequence as PlaceZone: snap, overlay, show all layers, draw grid, one
	/// frame, then square drag with SetRoom as the callback.
	/// </summary>
	IEnumerator PlaceRoom (GameObject currentObject, PlaceableRoom plr) {
		plr.isPlaced = false;

		currentObject.transform.position = CameraController.Instance.GetMousePostionSnapped(plr.snapSize, plr.snapOffset);
		
		plr.overlay.TogglePlacementOverlayActivationStatus(true);

		UIController.Instance.ShowHideZones(true);
		UIController.Instance.ShowHideQueueOverlays(true);
		UIController.Instance.ShowHideRooms(true);
		UIController.Instance.ShowHideConveyorBelts(true);

		EnvironmentController.Instance.StartDrawGrid();
		
		yield return null;

		placementStrategy = new PlacementStrategies.PlaceObjectSquareDrag();

		hasAttemptedBuild = true;

		yield return StartCoroutine(placementStrategy.PlaceObject(currentObject, plr, SetRoom));

		yield return null;

		hasAttemptedBuild = false;

		GameMessagePanelUI.Instance.HidePanel();
	}
}
