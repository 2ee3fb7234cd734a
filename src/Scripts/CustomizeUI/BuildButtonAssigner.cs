/*
 * Turns a click on a build panel button into a spawn request to BuildingController, and shows the
 * object's description while the pointer is over the button. The enum fields together describe one
 * object: objectType picks which of them matter, and for structures and zones a second field picks
 * the spawn or description overload. Awake caches the button, remembers the parent it starts under
 * and lowercases the search tags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A button of the placeable panel that starts placing the object it is assigned to
[RequireComponent(typeof(Button))]
public class BuildButtonAssigner : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Picks the branch in both switches; each other type field is read only for its matching
    /// object type.
    /// </summary>
    public Enums.ObjectType objectType;
    public Enums.StructureType structureType;
    /// <summary>
    /// Read only for runways and aircraft stands.
    /// </summary>
    public Enums.ThreeStepScale structureSize;
    /// <summary>
    /// Read only when structureType is Road.
    /// </summary>
    public Enums.RoadType roadType;
    public Enums.ItemType itemType;
    /// <summary>
    /// For spawning, GenericZoneType sends genericZoneType to SpawnZone and any other zone type
    /// sends specificZoneType; the description lookup receives all three fields.
    /// </summary>
    public Enums.ZoneType zoneType;
    public Enums.GenericZoneType genericZoneType;
    public Enums.SpecificZoneType specificZoneType;
    public Enums.RoomType roomType;

    public List<string> searchTags = new List<string>();

    /// <summary>
    /// Set in Awake to the parent the button has at that moment.
    /// </summary>
    public Transform originalTransform;

    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        originalTransform = transform.parent;
        // Replaces the list with lowercased copies, so tags set in the Inspector are all lowercase
        // from here on.
        searchTags = searchTags.ConvertAll(searchTag => searchTag.ToLower());

        button.onClick.AddListener(delegate { ClickOnBuildButton(); });
    }

    private void ClickOnBuildButton()
    {
        // An objectType with no case spawns nothing, but the description panel is still hidden
        // below.
        switch (objectType)
        {
            case Enums.ObjectType.Structure:
                if (structureType == Enums.StructureType.Runway || structureType == Enums.StructureType.AircraftStand)
                    Singleton<BuildingController>.Instance.SpawnStructure(structureType, structureSize);
                else if (structureType == Enums.StructureType.Road)
                    Singleton<BuildingController>.Instance.SpawnStructure(structureType, roadType);
                else
                    Singleton<BuildingController>.Instance.SpawnStructure(structureType);
                break;
            case Enums.ObjectType.Item:
                Singleton<BuildingController>.Instance.SpawnItem(itemType);
                break;
            case Enums.ObjectType.Zone:
                if (zoneType == Enums.ZoneType.GenericZoneType)
                    Singleton<BuildingController>.Instance.SpawnZone(genericZoneType);
                else
                    Singleton<BuildingController>.Instance.SpawnZone(specificZoneType);
                break;
            case Enums.ObjectType.Room:
                Singleton<BuildingController>.Instance.SpawnRoom(roomType);
                break;
        }

        // Runs after every click, whatever was spawned.
        ObjectDescriptionPanelUI.Instance.HidePanel();
    }

    private PlaceableObject GetObjectDescription()
    {
        switch (objectType)
        {
            case Enums.ObjectType.Structure:
                if (structureType == Enums.StructureType.Runway || structureType == Enums.StructureType.AircraftStand)
                    return ObjectDescriptionController.Instance.GetObjectDescription(structureType, structureSize);
                else if (structureType == Enums.StructureType.Road)
                    return ObjectDescriptionController.Instance.GetObjectDescription(roadType);
                // Any other structure type is described by its type alone, matching the spawn
                // switch.
                return ObjectDescriptionController.Instance.GetObjectDescription(structureType);
            case Enums.ObjectType.Item:
                return ObjectDescriptionController.Instance.GetObjectDescription(itemType);
            case Enums.ObjectType.Zone:
                return ObjectDescriptionController.Instance.GetObjectDescription(zoneType, genericZoneType, specificZoneType);
            case Enums.ObjectType.Room:
                return ObjectDescriptionController.Instance.GetObjectDescription(roomType);
            // An unhandled object type gives null, which OnPointerEnter passes to ShowPanel as is.
            default:
                return null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Anchors the description panel at this button.
        ObjectDescriptionPanelUI.Instance.ShowPanel(transform, GetObjectDescription());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ObjectDescriptionPanelUI.Instance.HidePanel();
    }
}
