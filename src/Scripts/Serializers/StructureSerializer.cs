/*
 * Saves placed structures to a StructureData.json file under the user's saved data folder and
 * rebuilds them from that file. Saving takes a snapshot of the building controller's cached
 * structures and skips null and fixed entries. It sorts each remaining structure into one typed
 * list of a StructureWrapper by its runtime type, adds earth patch positions and taxiway nodes,
 * and writes the wrapper as JSON. Loading reads the file back and restores earth patches first. It
 * then rebuilds each category in a fixed order, either by instantiating a prefab or by taking a
 * pooled object, applies the saved data, and marks the object placed. Both entry points store the
 * debug flag and save path in static fields that the private passes read.
 */
using static Enums;
using Nodes;
using System.Linq;
using UnityEngine;

namespace Serializers
{
    public static class StructureSerializer
    {

        /// <summary>
        /// When true, each pass logs an object count after it finishes; every entry point
        /// overwrites it.
        /// </summary>
        private static bool debugPrints;
        /// <summary>
        /// Appended to the user saved data search path with nothing inserted between them, so the
        /// file path is that path, then this value, then "/StructureData.json".
        /// </summary>
        private static string savePath;

        /// <summary>
        /// ToList copies the dictionary's values into a new list, so the save loop walks a fixed
        /// snapshot rather than the live dictionary.
        /// </summary>
        public static void StartStructureSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            SerializeStructures(Singleton<BuildingController>.Instance.cachedStructures.Values.ToList());
        }
        /// <summary>
        /// Nothing here removes structures already in the scene; loaded structures are added
        /// alongside whatever exists.
        /// </summary>
        public static void StartStructuresDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            DeserializeStructures();
        }


        /// <summary>
        /// Each structure is matched against a chain of type checks and lands in the list of the
        /// first type it fits; if one listed type derives from another listed earlier, its objects
        /// go to the earlier list. Anything matching none of them goes into the generic structures
        /// list.
        /// </summary>
        private static void SerializeStructures(System.Collections.Generic.List<PlaceableStructure> structureList)
        {
            StructureWrapper structureWrapper = new StructureWrapper();
            PlaceableStructure placeableStructure = null;
            for(int i = 0;i < structureList.Count; i++)
            {
                placeableStructure = structureList[i];
                // Null entries are skipped before any type check or serializer call.
                if (placeableStructure == null) continue;

                // Fixed objects are written to no list, so loading never recreates them from this
                // file.
                if (placeableStructure.isFixedObject) continue;

                // This is reassigned for every structure that passes the two checks above, so the
                // saved value comes from the last call. If no structure passes, earthPatches stays
                // the empty list the wrapper's constructor created.
                structureWrapper.earthPatches = Singleton<EnvironmentController>.Instance.GetAllEarthPatchPositions();
                if (placeableStructure is EnvironmentTerrainObject)
                {
                    EnvironmentTerrainObjectSerializable environmentTerrainObjectSerializable = new EnvironmentTerrainObjectSerializable();
                    environmentTerrainObjectSerializable.SetObjectForSerializer(placeableStructure as EnvironmentTerrainObject);
                    structureWrapper.environmentTerrainObjects.Add(environmentTerrainObjectSerializable);

                } else if(placeableStructure is PlaceableTerminal)
                {
                    PlaceableTerminalSerializable placeableTerminalSerializable = new PlaceableTerminalSerializable();
                    placeableTerminalSerializable.SetObjectForSerializer(placeableStructure as PlaceableTerminal);
                    structureWrapper.terminalFoundations.Add(placeableTerminalSerializable);
                } else if(placeableStructure is PlaceableRoad)
                {
                    PlaceableRoadSerializable placeableRoadSerializable = new PlaceableRoadSerializable();
                    placeableRoadSerializable.SetObjectForSerializer(placeableStructure as PlaceableRoad);
                    structureWrapper.roads.Add(placeableRoadSerializable);
                } else if(placeableStructure is RunwayModel)
                {
                    RunwayModelSerializeable runwayModelSerializeable = new RunwayModelSerializeable();
                    runwayModelSerializeable.SetObjectForSerializer(placeableStructure as RunwayModel);
                    structureWrapper.runways.Add(runwayModelSerializeable);
                } else if (placeableStructure is TaxiwayModel)
                {
                    TaxiwayModelSerializable taxiwayModelSerializable = new TaxiwayModelSerializable();
                    taxiwayModelSerializable.SetObjectForSerializer(placeableStructure as TaxiwayModel);
                    structureWrapper.taxiways.Add(taxiwayModelSerializable);
                } else if (placeableStructure is StandModel)
                {
                    StandModelSerializable standModelSerializable = new StandModelSerializable();
                    standModelSerializable.SetObjectForSerializer(placeableStructure as StandModel);
                    structureWrapper.stands.Add(standModelSerializable);
                } else if(placeableStructure is TransitStructureController)
                {
                    TransitStructureControllerSerializable transitStructureControllerSerializable = new TransitStructureControllerSerializable();
                    transitStructureControllerSerializable.SetObjectForSerializer(placeableStructure as TransitStructureController);
                    structureWrapper.personTransitStructures.Add(transitStructureControllerSerializable);
                } else if(placeableStructure is VehicleDepotController)
                {
                    VehicleDepotSerializable vehicleDepotSerializable = new VehicleDepotSerializable();
                    vehicleDepotSerializable.SetObjectForSerializer(placeableStructure as VehicleDepotController);
                    structureWrapper.vehicleDepotStructures.Add(vehicleDepotSerializable);
                } else if(placeableStructure is FuelDepotController)
                {
                    FuelDepotSerializable fuelDepotSerializable = new FuelDepotSerializable();
                    fuelDepotSerializable.SetObjectForSerializer(placeableStructure as FuelDepotController);
                    structureWrapper.fuelDepotStructures.Add(fuelDepotSerializable);
                } else if(placeableStructure is AttachableFuelTankController)
                {
                    AttachableFuelTankSerializable attachableFuelTankSerializable = new AttachableFuelTankSerializable();
                    attachableFuelTankSerializable.SetObjectForSerializer(placeableStructure as AttachableFuelTankController);
                    structureWrapper.attachableFuelTankStructures.Add(attachableFuelTankSerializable);
                } else if (placeableStructure != null)
                {
                    // Reached by any structure that fits none of the types above; on load it is
                    // rebuilt from the prefab for its saved structureType.
                    PlaceableStructureSerializable placeableStructureSerializable = new PlaceableStructureSerializable();
                    placeableStructureSerializable.SetObjectForSerializer(placeableStructure);
                    structureWrapper.structures.Add(placeableStructureSerializable);
                }
            }
            // Taxiway nodes are taken once after the loop, straight from the taxiway controller,
            // and do not depend on which structures were saved.
            structureWrapper.taxiwayNodes = TaxiwayController.Instance.GetTaxiwayNodeList();
            // JsonUtility writes the wrapper's public fields; the private totalObjectsCount field
            // and the TotalObjectsCount property are not written.
            string json = JsonUtility.ToJson(structureWrapper);
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/StructureData.json"); //save json file
            // The logged count includes earth patches but not taxiway nodes; for example, 3 roads,
            // 2 stands and 10 earth patches log 15.
            if(debugPrints) Debug.Log(structureWrapper.TotalObjectsCount + " Structures were serialized");

        }

        /// <summary>
        /// Categories are restored in this order: earth patches, terrain objects, terminals, roads,
        /// runways, taxiway nodes, taxiways, stands, transit structures, vehicle depots, fuel
        /// depots, attachable fuel tanks, then generic structures. This order differs from the
        /// order the save pass checks types in. Every object gets its saved data before
        /// ChangeToPlaced(true) is called.
        /// </summary>
        private static void DeserializeStructures()
        {
            StructureWrapper structureWrapper = StructureWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/StructureData.json")); //open json file

            // These locals are reused across the loops and are overwritten on each iteration.
            GameObject structureObject = null;
            PlaceableTerminal placeableTerminal = null;
            PlaceableRoad placeableRoad = null;
            RunwayModel runwayModel = null;
            TaxiwayModel taxiwayModel = null;
            StandModel standModel = null;
            TransitStructureController transitStructureController = null;
            VehicleDepotController vehicleDepotController = null;
            FuelDepotController fuelDepotController = null;
            AttachableFuelTankController attachableFuelTankController = null;
            EnvironmentTerrainObject environmentTerrainObject = null;
            PlaceableStructure placeableStructure = null;

            // Earth patches are regenerated before any structure object is created.
            Singleton<EnvironmentController>.Instance.RegenerateSerializedEarthPatchPositions(structureWrapper.earthPatches);

            for (int i = 0;i < structureWrapper.environmentTerrainObjects.Count; i++)
            {
                // The prefab is looked up by the saved structureType and spawned at the saved
                // position and rotation.
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.environmentTerrainObjects[i].structureType), structureWrapper.environmentTerrainObjects[i].position, structureWrapper.environmentTerrainObjects[i].rotation);
                environmentTerrainObject = structureObject.GetComponent<EnvironmentTerrainObject>();
                environmentTerrainObject.SetObjectFromSerializer(structureWrapper.environmentTerrainObjects[i]);
                environmentTerrainObject.ChangeToPlaced(true);
            }

            for(int i = 0; i < structureWrapper.terminalFoundations.Count; i++)
            {
                // Terminals come from the object pool rather than a prefab, so no position or
                // rotation is passed here; placement can come only from the saved data applied
                // next.
                structureObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.TerminalFoundation, true);
                placeableTerminal = structureObject.GetComponent<PlaceableTerminal>();
                placeableTerminal.SetObjectFromSerializer(structureWrapper.terminalFoundations[i]);
                placeableTerminal.ChangeToPlaced(true);
            }

            for(int i = 0; i < structureWrapper.roads.Count; i++)
            {
                // A NormalRoad takes an object from the GenericRoad pool; every other road type
                // takes one from the ServiceRoad pool.
                if(structureWrapper.roads[i].roadType == RoadType.NormalRoad)
                {
                    structureObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.GenericRoad, true);
                } else
                {
                    structureObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.ServiceRoad, true);
                }
                

                placeableRoad = structureObject.GetComponent<PlaceableRoad>();
                placeableRoad.SetObjectFromSerializer(structureWrapper.roads[i]);
                placeableRoad.ChangeToPlaced(true);
                // Quaternion.Euler(Vector3.zero) is the identity rotation; because this runs after
                // the saved data and ChangeToPlaced, it replaces any rotation those steps set on
                // the road's transform.
                structureObject.transform.rotation = Quaternion.Euler(Vector3.zero);
            }

            for(int i = 0; i < structureWrapper.runways.Count; i++)
            {
                // Runways, like stands, use the lookup that also takes the saved size.
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.runways[i].structureType, structureWrapper.runways[i].size), structureWrapper.runways[i].position, structureWrapper.runways[i].rotation);
                runwayModel = structureObject.GetComponent<RunwayModel>();
                runwayModel.SetObjectFromSerializer(structureWrapper.runways[i]);
                runwayModel.ChangeToPlaced(true);
            }

            // The deserialized node objects themselves are handed to the taxiway controller; each
            // is then cleared of occupancy and its world position is passed through
            // RoundVectorByValue with 0.5.
            for (int i = 0; i < structureWrapper.taxiwayNodes.Count; i++)
            {
                TaxiwayController.Instance.AddToTaxiwayList(structureWrapper.taxiwayNodes[i]);
                structureWrapper.taxiwayNodes[i].ClearAllOccupied();
                structureWrapper.taxiwayNodes[i].worldPosition = Utils.RoundVectorByValue(structureWrapper.taxiwayNodes[i].worldPosition, 0.5f);
            }

            for(int i = 0;i < structureWrapper.taxiways.Count; i++)
            {
                // Every taxiway is spawned from the same taxiwayFoundation prefab, whatever its
                // saved type; only position and rotation come from the saved entry.
                structureObject = GameObject.Instantiate(DataPlaceholderStructures.Instance.taxiwayFoundation, structureWrapper.taxiways[i].position, structureWrapper.taxiways[i].rotation);
                taxiwayModel = structureObject.GetComponent<TaxiwayModel>();
                taxiwayModel.SetObjectFromSerializer(structureWrapper.taxiways[i]);
                taxiwayModel.ChangeToPlaced(true);
            }

            // Runs once, after both the taxiway nodes and the taxiway models are restored and
            // before stands are created.
            TaxiwayController.Instance.CleanTaxiwayList();

            for (int i = 0; i < structureWrapper.stands.Count; i++)
            {
                // Stands use the saved structureType and size to pick the prefab.
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.stands[i].structureType, structureWrapper.stands[i].size), structureWrapper.stands[i].position, structureWrapper.stands[i].rotation);
                standModel = structureObject.GetComponent<StandModel>();
                standModel.SetObjectFromSerializer(structureWrapper.stands[i]);
                standModel.ChangeToPlaced(true);
            }

            for (int i = 0;i < structureWrapper.personTransitStructures.Count; i++)
            {
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.personTransitStructures[i].structureType), structureWrapper.personTransitStructures[i].position, structureWrapper.personTransitStructures[i].rotation);
                transitStructureController = structureObject.GetComponent<TransitStructureController>();
                transitStructureController.SetObjectFromSerializer(structureWrapper.personTransitStructures[i]);
                transitStructureController.ChangeToPlaced(true);
            }

            for (int i = 0;i < structureWrapper.vehicleDepotStructures.Count; i++)
            {
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.vehicleDepotStructures[i].structureType), structureWrapper.vehicleDepotStructures[i].position, structureWrapper.vehicleDepotStructures[i].rotation);
                vehicleDepotController = structureObject.GetComponent<VehicleDepotController>();
                vehicleDepotController.SetObjectFromSerializer(structureWrapper.vehicleDepotStructures[i]);
                vehicleDepotController.ChangeToPlaced(true);
            }

            for(int i = 0; i < structureWrapper.fuelDepotStructures.Count; i++)
            {
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.fuelDepotStructures[i].structureType), structureWrapper.fuelDepotStructures[i].position, structureWrapper.fuelDepotStructures[i].rotation);
                fuelDepotController = structureObject.GetComponent<FuelDepotController>();
                fuelDepotController.SetObjectFromSerializer(structureWrapper.fuelDepotStructures[i]);
                fuelDepotController.ChangeToPlaced(true);
            }

            for(int i = 0; i < structureWrapper.attachableFuelTankStructures.Count; i++)
            {

                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.attachableFuelTankStructures[i].structureType), structureWrapper.attachableFuelTankStructures[i].position, structureWrapper.attachableFuelTankStructures[i].rotation);
                attachableFuelTankController = structureObject.GetComponent<AttachableFuelTankController>();
                attachableFuelTankController.SetObjectFromSerializer(structureWrapper.attachableFuelTankStructures[i]);
                attachableFuelTankController.ChangeToPlaced(true);
            }

            for(int i = 0; i < structureWrapper.structures.Count; i++)
            {
                
                // Generic structures are restored last, through the base component.
                structureObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetStructureGameObject(structureWrapper.structures[i].structureType), structureWrapper.structures[i].position, structureWrapper.structures[i].rotation);
                placeableStructure = structureObject.GetComponent<PlaceableStructure>();
                placeableStructure.SetObjectFromSerializer(structureWrapper.structures[i]);
                placeableStructure.ChangeToPlaced(true);
            }
            // The same count as on saving: earth patches are included and taxiway nodes are not.
            if (debugPrints) Debug.Log(structureWrapper.TotalObjectsCount + " Structures were deseraliazed");
                
        }
    }
}

/// <summary>
/// Gives StructureData.json its shape: one list per structure category, plus earth patch positions
/// and taxiway nodes.
/// </summary>
[System.Serializable]
public class StructureWrapper
{
    public System.Collections.Generic.List<PlaceableStructureSerializable> structures;
    public System.Collections.Generic.List<TransitStructureControllerSerializable> personTransitStructures;
    public System.Collections.Generic.List<VehicleDepotSerializable> vehicleDepotStructures;
    public System.Collections.Generic.List<FuelDepotSerializable> fuelDepotStructures;
    public System.Collections.Generic.List<AttachableFuelTankSerializable> attachableFuelTankStructures;
    public System.Collections.Generic.List<RunwayModelSerializeable> runways;
    public System.Collections.Generic.List<PlaceableRoadSerializable> roads;
    public System.Collections.Generic.List<PlaceableTerminalSerializable> terminalFoundations;
    public System.Collections.Generic.List<StandModelSerializable> stands;
    public System.Collections.Generic.List<TaxiwayModelSerializable> taxiways;
    /// <summary>
    /// Holds the node objects directly rather than a separate serializable copy.
    /// </summary>
    public System.Collections.Generic.List<TaxiwayNode> taxiwayNodes;
    public System.Collections.Generic.List<Vector2> earthPatches;
    public System.Collections.Generic.List<EnvironmentTerrainObjectSerializable> environmentTerrainObjects;

    private int totalObjectsCount;
    /// <summary>
    /// Every list starts empty, so the save pass can add to any category without null checks.
    /// </summary>
    public StructureWrapper()
    {
        structures = new System.Collections.Generic.List<PlaceableStructureSerializable>();
        personTransitStructures = new System.Collections.Generic.List<TransitStructureControllerSerializable>();
        vehicleDepotStructures = new System.Collections.Generic.List<VehicleDepotSerializable>();
        fuelDepotStructures = new System.Collections.Generic.List<FuelDepotSerializable>();
        attachableFuelTankStructures = new System.Collections.Generic.List<AttachableFuelTankSerializable>();
        runways = new System.Collections.Generic.List<RunwayModelSerializeable>();
        roads = new System.Collections.Generic.List<PlaceableRoadSerializable>();
        terminalFoundations = new System.Collections.Generic.List<PlaceableTerminalSerializable>();
        stands = new System.Collections.Generic.List<StandModelSerializable>();
        taxiways = new System.Collections.Generic.List<TaxiwayModelSerializable>();
        taxiwayNodes = new System.Collections.Generic.List<TaxiwayNode>();
        earthPatches = new System.Collections.Generic.List<Vector2>();
        environmentTerrainObjects = new System.Collections.Generic.List<EnvironmentTerrainObjectSerializable>();
    }

    /// <summary>
    /// Sums 12 of the 13 lists; taxiwayNodes is the one left out.
    /// </summary>
    public int TotalObjectsCount
    {
        get { return structures.Count + personTransitStructures.Count + vehicleDepotStructures.Count + fuelDepotStructures.Count + attachableFuelTankStructures.Count + runways.Count + roads.Count + terminalFoundations.Count + taxiways.Count + stands.Count + earthPatches.Count + environmentTerrainObjects.Count; }
    }

    /// <summary>
    /// JsonUtility builds the wrapper and fills its public fields from the JSON text.
    /// </summary>
    public static StructureWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<StructureWrapper>(jsonString);
    }
}
