// The build menu of the SandboxWorld scene: a button in a viewport of the placeable panel for each object the player places,
// carrying the BuildButtonAssigner that starts placing it, and the button label.
using UnityEngine;
using UnityEngine.UI;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        private static Transform placeablePanel;

        // A build button in the named viewport (Structures, Infrastructure, Items, Areas) of the placeable panel.
        private static BuildButtonAssigner BuildButton(string viewport, string name, Enums.ObjectType objectType, params string[] searchTags)
        {
            var button = Tree(Node(placeablePanel, viewport + "Viewport/" + name + "Button"), "Text:Text", ":Button,BuildButtonAssigner,BuildButtonTextManager")
                .GetComponent<BuildButtonAssigner>();
            button.GetComponentInChildren<Text>(true).text = name;
            button.objectType = objectType;
            button.searchTags.AddRange(searchTags);
            return button;
        }

        // The build button of a structure or item prefab, with the type, size and road type that BuildingController looks the prefab up by.
        private static BuildButtonAssigner BuildButton(string viewport, GameObject prefab, params string[] searchTags)
        {
            var placeable = prefab.GetComponent<PlaceableObject>();
            var button = BuildButton(viewport, placeable.objectName, placeable is PlaceableItem ? Enums.ObjectType.Item : Enums.ObjectType.Structure, searchTags);
            if (placeable is PlaceableItem item) button.itemType = item.itemType;
            if (placeable is PlaceableStructure structure) button.structureType = structure.structureType;
            if (placeable is PlaceableRoad road) button.roadType = road.roadType;
            if (placeable.GetType().GetField("size")?.GetValue(placeable) is Enums.ThreeStepScale size) button.structureSize = size;
            return button;
        }
    }
}
