using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnvironmentController : Singleton<EnvironmentController>, IObserverMinutesTime, IObserverHoursTime
{
    GameObject tempTerrainObject;

    [Space]
    [Header("Environment Prefabs")]
    public GameObject grid;
    public GameObject earthPatch;
    [Space]
    public SpriteRenderer groundOverlay;
    public SpriteRenderer groundOverlayLarge;

    [Space]
    [Header("Environment Vegetation Colors")]
    SpriteRenderer[] gridList;

    [Space]
    [Header("Positioning Variables")]
    public float offsetSize;
    public const int nbrOfGrids = 20;

    [Space]
    [Header("Generation Bools")]
    public bool generateObjects;
    bool gridIsDrawing;

    [Space]
    [Header("Spawn Percentages")]
    [Range(0, 100)] public int treeSpawnPercent;
    [Range(0, 100)] public int bushSpawnPercent;
    [Range(0, 100)] public int rockSpawnPercent;
    [Range(0, 100)] public int patchesSpawnPercent;

    public GameObject road;
    public Transform roadFolder;

    int currentSunAngle;
    double julianDate;
    double julianCenturies;
    double siderealTimeHours;
    double siderealTimeUT;
    double siderealTime;
    double meanLongitude;
    double meanAnomaly;
    double equationOfCenter;
    double elipticalLongitude;
    double obliquity;
    double rightAscension;
    double declination;
    double hourAngle;
    double altitude;
    double aziNom;
    double aziDenom;
    double azimuth;

    const double Deg2Rad = Math.PI / 180.0;
    const double Rad2Deg = 180.0 / Math.PI;

    Transform gridFolder;
    Transform groundFolder;
    Transform patchesFolder;
    MeshRenderer summerOverlayMesh;
    MeshRenderer winterOverlayMesh;
    MeshRenderer springOverlayMesh;
    MeshRenderer autumOverlayMesh;
    MeshRenderer summerBackgroundOverlayMesh;
    MeshRenderer winterBackgroundOverlayMesh;
    MeshRenderer springBackgroundOverlayMesh;
    MeshRenderer autumBackgroundOverlayMesh;

    public List<Transform> allEarthPatches;
    public List<EnvironmentTerrainObject> allEnvironmentTerrainObjects;
    List<Transform> earthPatchesToRemove;
    List<EnvironmentTerrainObject> environmentTerrainObjectsToRemove;

    Transform leftArea;
    Transform topLeftArea;
    Transform topArea;
    Transform topRightArea;
    Transform rightArea;
        
    [Space]
    public bool debugSeasons;
    [Range(0, 12f)] public float seasonValue;
    public AnimationCurve summerLayover;
    public AnimationCurve springLayover;
    public AnimationCurve winterLayover;
    public AnimationCurve autumLayover;

    Color hidden = new Color(1f, 1f, 1f, 0f);
    Color displayed = new Color(1f, 1f, 1f, 1f);
    Color32 overlayColorSummer = new Color32(200, 255, 140, 55);
    Color32 overlayColorWinter = new Color32(255, 255, 255, 55);

    /// <summary>
    /// MonoBehaviour override, Do not edit!
    /// </summary>
    public void Awake()
    {
        base.Awake();

        allEarthPatches = new List<Transform>();
        allEnvironmentTerrainObjects = new List<EnvironmentTerrainObject>();
        earthPatchesToRemove = new List<Transform>();
        environmentTerrainObjectsToRemove = new List<EnvironmentTerrainObject>();

        gridFolder = transform.Find("Grid");
        groundFolder = transform.Find("Ground");
        patchesFolder = groundFolder.Find("Patches");
        summerOverlayMesh = groundFolder.Find("SummerOverlay").GetComponent<MeshRenderer>();
        winterOverlayMesh = groundFolder.Find("WinterOverlay").GetComponent<MeshRenderer>();
        springOverlayMesh = groundFolder.Find("SpringOverlay").GetComponent<MeshRenderer>();
        autumOverlayMesh = groundFolder.Find("AutumOverlay").GetComponent<MeshRenderer>();
        summerBackgroundOverlayMesh = groundFolder.Find("BackgroundSummerOverlay").GetComponent<MeshRenderer>();
        winterBackgroundOverlayMesh = groundFolder.Find("BackgroundWinterOverlay").GetComponent<MeshRenderer>();
        springBackgroundOverlayMesh = groundFolder.Find("BackgroundSpringOverlay").GetComponent<MeshRenderer>();
        autumBackgroundOverlayMesh = groundFolder.Find("BackgroundAutumOverlay").GetComponent<MeshRenderer>();
        groundOverlay = transform.Find("GroundOverlay").GetComponent<SpriteRenderer>();
        groundOverlayLarge = transform.Find("GroundOverlayLarge").GetComponent<SpriteRenderer>();

        Transform unlockableAreas = transform.Find("UnlockableAreas");
        leftArea = unlockableAreas.Find("Left");
        topLeftArea = unlockableAreas.Find("TopLeft");
        topArea = unlockableAreas.Find("Top");
        topRightArea = unlockableAreas.Find("TopRight");
        rightArea = unlockableAreas.Find("Right");

        TimeController.Instance.Subscribe(this as IObserverMinutesTime);
        TimeController.Instance.Subscribe(this as IObserverHoursTime);
    }

    /// <summary>
    /// Runs every frame. 
    /// </summary>
    void Update()
    {
        if (debugSeasons)
        {
            UpdateSeasons();
        }
    }

    /// <summary>
    /// Initialize the environment
    /// </summary>
    public void InitializeEnvironment()
    {
        InstantiateGrid();

        if (generateObjects)
        {
            if (SaveLoadGameDataController.Instance.inputGameLoadSetting == Enums.GameLoadSetting.NewGame ||
                SaveLoadGameDataController.Instance.inputGameLoadSetting == Enums.GameLoadSetting.EditorNewGame)
            {
                PlaceTerrainObjects();
                SpawnStarterStructures();
            }            
        }

        float newScaleX = GridController.Instance.WorldSize.x / 3f;
        float newScaleY = GridController.Instance.WorldSize.y / 2f;
        Vector3 areaScale = new Vector3(newScaleX, newScaleY, 1f);

        if (AirportController.Instance.AirportData.HasUnlock(Enums.CornerType.Left))
        {
            leftArea.gameObject.SetActive(false);
        }
        else
        {
            leftArea.localScale = areaScale;
            leftArea.position = new Vector3(newScaleX / 2f, newScaleY / 2f, 0f);
        }

        if (AirportController.Instance.AirportData.HasUnlock(Enums.CornerType.TopLeft))
        {
            topLeftArea.gameObject.SetActive(false);
        }
        else
        {
            topLeftArea.localScale = areaScale;
            topLeftArea.position = new Vector3(newScaleX / 2f, newScaleY + newScaleY / 2, 0f);
        }

        if (AirportController.Instance.AirportData.HasUnlock(Enums.CornerType.Front))
        {
            topArea.gameObject.SetActive(false);
        }
        else
        {
            topArea.localScale = areaScale;
            topArea.position = new Vector3(newScaleX + newScaleX / 2, newScaleY + newScaleY / 2, 0f);
        }

        if (AirportController.Instance.AirportData.HasUnlock(Enums.CornerType.TopRight))
        {
            topRightArea.gameObject.SetActive(false);
        }
        else
        {
            topRightArea.localScale = areaScale;
            topRightArea.position = new Vector3(newScaleX * 2f + newScaleX / 2f, newScaleY + newScaleY / 2f, 0f);
        }

        if (AirportController.Instance.AirportData.HasUnlock(Enums.CornerType.Right))
        {
            rightArea.gameObject.SetActive(false);
        }
        else
        {
            rightArea.localScale = areaScale;
            rightArea.position = new Vector3(newScaleX * 2f + newScaleX / 2, newScaleY / 2, 0f);
        }

        summerOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize, 1f);
        summerOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.1f);

        winterOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize, 1f);
        winterOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.1f);

        autumOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize, 1f);
        autumOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.1f);

        springOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize, 1f);
        springOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.1f);



        summerBackgroundOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize * 2f, 1f);
        summerBackgroundOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.2f);

        winterBackgroundOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize * 2f, 1f);
        winterBackgroundOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.2f);

        springBackgroundOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize * 2f, 1f);
        springBackgroundOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.2f);

        autumBackgroundOverlayMesh.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize * 2f, 1f);
        autumBackgroundOverlayMesh.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.2f);

        groundFolder.gameObject.SetActive(true);

                
        groundOverlay.gameObject.SetActive(true);
        groundOverlay.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize, 1f);
        groundOverlay.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.05f);

        groundOverlayLarge.gameObject.SetActive(true);
        groundOverlayLarge.transform.localScale = Utils.ConvertToVector3(GridController.Instance.WorldSize * 2f, 1f);
        groundOverlayLarge.transform.position = new Vector3(GridController.Instance.WorldSize.x / 2f, GridController.Instance.WorldSize.y / 2f, 0.15f);

        TrafficController.Instance.GenerateWorldConnectionPoints();
        BuildOffWorldRoads();

        NotifyHourHasPassed();
    }    

    public void NotifyHourHasPassed()
    {
        if (!debugSeasons)
        {
            seasonValue = TimeController.Instance.GetCurrentWorldTime().day + 2 + (TimeController.Instance.GetCurrentContinuousTime().Hour / 24f);
            UpdateSeasons();
        }
    }

    void UpdateSeasons()
    {
        // Update Summer season overlays
        float summerValue = summerLayover.Evaluate(seasonValue);

        if (summerValue == 0f)
        {
            Utils.AttemptEnableDisableGameObject(summerOverlayMesh.gameObject, false);
            Utils.AttemptEnableDisableGameObject(summerBackgroundOverlayMesh.gameObject, false);
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(summerOverlayMesh.gameObject, true);
            Utils.AttemptEnableDisableGameObject(summerBackgroundOverlayMesh.gameObject, true);
        }

        if (summerOverlayMesh.gameObject.activeInHierarchy)
        {
            summerOverlayMesh.material.color = new Color(1f, 1f, 1f, summerValue);
        }

        if (summerBackgroundOverlayMesh.gameObject.activeInHierarchy)
        {
            summerBackgroundOverlayMesh.material.color = new Color(1f, 1f, 1f, summerValue);
        }

        // Update Winter season overlays
        float winterValue = winterLayover.Evaluate(seasonValue);

        if (winterValue == 0f)
        {
            Utils.AttemptEnableDisableGameObject(winterOverlayMesh.gameObject, false);
            Utils.AttemptEnableDisableGameObject(winterBackgroundOverlayMesh.gameObject, false);
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(winterOverlayMesh.gameObject, true);
            Utils.AttemptEnableDisableGameObject(winterBackgroundOverlayMesh.gameObject, true);
        }

        if (winterOverlayMesh.gameObject.activeInHierarchy)
        {
            winterOverlayMesh.material.color = new Color(1f, 1f, 1f, winterValue);
        }

        if (winterBackgroundOverlayMesh.gameObject.activeInHierarchy)
        {
            winterBackgroundOverlayMesh.material.color = new Color(1f, 1f, 1f, winterValue);
        }

        // Update Spring season overlays
        float springValue = springLayover.Evaluate(seasonValue);

        if (springValue == 0f)
        {
            Utils.AttemptEnableDisableGameObject(springOverlayMesh.gameObject, false);
            Utils.AttemptEnableDisableGameObject(springBackgroundOverlayMesh.gameObject, false);
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(springOverlayMesh.gameObject, true);
            Utils.AttemptEnableDisableGameObject(springBackgroundOverlayMesh.gameObject, true);
        }

        if (springOverlayMesh.gameObject.activeInHierarchy)
        {
            springOverlayMesh.material.color = new Color(1f, 1f, 1f, springValue);
        }

        if (springBackgroundOverlayMesh.gameObject.activeInHierarchy)
        {
            springBackgroundOverlayMesh.material.color = new Color(1f, 1f, 1f, springValue);
        }

        // Update Autum season overlays
        float autumValue = autumLayover.Evaluate(seasonValue);

        if (autumValue == 0f)
        {
            Utils.AttemptEnableDisableGameObject(autumOverlayMesh.gameObject, false);
            Utils.AttemptEnableDisableGameObject(autumBackgroundOverlayMesh.gameObject, false);
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(autumOverlayMesh.gameObject, true);
            Utils.AttemptEnableDisableGameObject(autumBackgroundOverlayMesh.gameObject, true);
        }

        if (autumOverlayMesh.gameObject.activeInHierarchy)
        {
            autumOverlayMesh.material.color = new Color(1f, 1f, 1f, autumValue);
        }

        if (autumBackgroundOverlayMesh.gameObject.activeInHierarchy)
        {
            autumBackgroundOverlayMesh.material.color = new Color(1f, 1f, 1f, autumValue);
        }

        for (int i = 0; i < allEnvironmentTerrainObjects.Count; i++)
        {
            if (allEnvironmentTerrainObjects[i] == null)
            {
                continue;
            }

            if (allEnvironmentTerrainObjects[i].gameObject == null)
            {
                continue;
            }

            allEnvironmentTerrainObjects[i].spriteRenderer.color = Color.Lerp(allEnvironmentTerrainObjects[i].originalColor, Color.white, winterValue);
        }
    }

    public void AttemptPlaceRandomEarthPatch(Vector2 position, Vector2 size)
    {
        Vector2 startPosition = new Vector2(position.x - size.x / 2, position.y + size.y / 2);
        int maxX = (int)size.x / 4;
        int maxY = (int)size.y / 4;

        int randomX = Utils.RandomRangeI(0, maxX);
        int randomY = Utils.RandomRangeI(0, maxY);

        for (int i = randomX; i < maxX; i++)
        {

            for (int j = randomY; j < maxY; j++)
            {
                if (EarthPathDoesNotExistAtPosition(new Vector2(startPosition.x + 2 + (i * 4), startPosition.y - 2 - (j * 4))))
                {
                    tempTerrainObject = Instantiate(earthPatch, new Vector2(startPosition.x + 2 + (i * 4), startPosition.y - 2 - (j * 4)), earthPatch.transform.rotation);
                    tempTerrainObject.transform.SetParent(patchesFolder);

                    tempTerrainObject.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Zones";
                    tempTerrainObject.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;


                    allEarthPatches.Add(tempTerrainObject.transform);
                    i = maxX;
                    j = maxY;
                    break;
                }
            }
        }
    }

    public void PlaceEarthPatches(Vector2 position, Vector2 size)
    {
        Vector2 startPosition = new Vector2(position.x - size.x / 2, position.y + size.y / 2);
        int maxX = (int)size.x / 4;
        int maxY = (int)size.y / 4;

        for (int i = 0; i < maxX; i++)
        {

            for (int j = 0; j < maxY; j++)
            {
                tempTerrainObject = Instantiate(earthPatch, new Vector2(startPosition.x + 2 + (i * 4), startPosition.y - 2 - (j * 4)), earthPatch.transform.rotation);
                tempTerrainObject.transform.SetParent(patchesFolder);

                tempTerrainObject.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Zones";
                tempTerrainObject.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;


                allEarthPatches.Add(tempTerrainObject.transform);
            }
        }
    }



    public void AttemptRemoveEarthPatches(PlaceableObject plo)
    {
        earthPatchesToRemove.Clear();
        Vector2 areaSize = plo.GetAdjustedObjectAreaSize();
        areaSize = new Vector2(areaSize.x * 1.25f, areaSize.y * 1.25f);

        for (int i = 0; i < allEarthPatches.Count; i++)
        {
            if(allEarthPatches[i] == null)
            {
                continue;
            }

            if (Utils.IsPositionWithinArea(plo.transform.position, areaSize, allEarthPatches[i].transform.position))
            {
                earthPatchesToRemove.Add(allEarthPatches[i]);
            }
        }

        for (int i = 0; i < earthPatchesToRemove.Count; i++)
        {
            allEarthPatches.Remove(earthPatchesToRemove[i]);
            Destroy(earthPatchesToRemove[i].gameObject);
        }
    }

    public bool EarthPathDoesNotExistAtPosition(Vector2 position)
    {
        for (int j = 0; j < allEarthPatches.Count; j++)
        {
            if (allEarthPatches[j].position.ConvertToVector2() == position)
            {
                return false;
            }
        }

        return true;
    }

    public List<Vector2> GetAllEarthPatchPositions()
    {
        List<Vector2> earthPatchPositions = new List<Vector2>();

        for (int i = 0; i < allEarthPatches.Count; i++)
        {
            earthPatchPositions.Add(allEarthPatches[i].position);
        }

        return earthPatchPositions;
    }

    public void RegenerateSerializedEarthPatchPositions(List<Vector2> serializedEarthPatchPositions)
    {
        for (int i = 0; i < serializedEarthPatchPositions.Count; i++)
        {
            PlaceEarthPatches(serializedEarthPatchPositions[i], new Vector2(4, 4));
        }
    }

    public void AddEnvironmentTerrainObjectToList(EnvironmentTerrainObject environmentTerrainObject)
    {
        allEnvironmentTerrainObjects.Add(environmentTerrainObject);
    }

    void PlaceTerrainObjects()
    {
        List<Vector2> elevationPoints = new List<Vector2>();
        int maxNumberOfElevationPoints = Utils.RandomRangeI(25, 35);
        EnvironmentTerrainObject tempEnvironmentTerrainObject;

        Vector2 offset = new Vector2(offsetSize / 2, offsetSize / 2);
        int gridSizeX = (int)((GridController.Instance.WorldSize.x / 100f) * 2f);
        int gridSizeY = (int)((GridController.Instance.WorldSize.y / 100f) * 2f);

        //DETERMINE ELEVATION CENTERS
        for (int i = 0; i < gridSizeX; i++)
        {
            for (int j = 0; j < gridSizeY; j++)
            {
                if(Utils.ChanceOccured(0.07f) && elevationPoints.Count < maxNumberOfElevationPoints)
                {
                    elevationPoints.Add(new Vector2(offset.x + offsetSize * i + Utils.RandomRangeI(-50, 50), offset.y + offsetSize * j + Utils.RandomRangeI(-50, 50)));
                }
            }
        }

        //SPAWN VEGETATION AROUND ELEVATION CENTERS
        for (int i = 0; i < elevationPoints.Count; i++)
        {
            int randomAmountOfObjects = Utils.RandomRangeI(10, 75);

            for (int j = 0; j < randomAmountOfObjects; j++)
            {
                tempTerrainObject = Instantiate(BuildingController.Instance.GetStructureGameObject(Enums.StructureType.Vegetation));
                tempTerrainObject.transform.position = new Vector2(elevationPoints[i].x + Utils.RandomRangeI(-50, 50), elevationPoints[i].y + Utils.RandomRangeI(-50, 50));

                tempEnvironmentTerrainObject = tempTerrainObject.GetComponent<EnvironmentTerrainObject>();
                tempEnvironmentTerrainObject.isBuilt = true;
                tempEnvironmentTerrainObject.isNotPlacedByPlayer = true;
                tempEnvironmentTerrainObject.ChangeToPlaced(true);
            }
        }

        //SPAWN RANDOM VEGETATION
        for (int i = 0; i < gridSizeX; i++)
        {
            for (int j = 0; j < gridSizeY; j++)
            {
                tempTerrainObject = Instantiate(BuildingController.Instance.GetStructureGameObject(Enums.StructureType.Vegetation));
                tempTerrainObject.transform.position = new Vector2(offset.x + offsetSize * i + Utils.RandomRangeF(-25f, 25f), offset.y + offsetSize * j + Utils.RandomRangeF(-25f, 25f));

                tempEnvironmentTerrainObject = tempTerrainObject.GetComponent<EnvironmentTerrainObject>();
                tempEnvironmentTerrainObject.isBuilt = true;
                tempEnvironmentTerrainObject.isNotPlacedByPlayer = true;
                tempEnvironmentTerrainObject.ChangeToPlaced(true);
            }
        }
    }

    public void AttemptRemoveTerrainObjects(PlaceableObject plo)
    {
        environmentTerrainObjectsToRemove.Clear();
        Vector2 areaSize = plo.GetAdjustedObjectAreaSize();
        areaSize = new Vector2(areaSize.x * 1.25f, areaSize.y * 1.25f);

        for (int i = 0; i < allEnvironmentTerrainObjects.Count; i++)
        {
            if (allEnvironmentTerrainObjects[i] == null)
            {
                continue;
            }

            if (Utils.IsPositionWithinArea(plo.transform.position, areaSize, allEnvironmentTerrainObjects[i].transform.position))
            {
                environmentTerrainObjectsToRemove.Add(allEnvironmentTerrainObjects[i]);
            }
        }

        for (int i = 0; i < environmentTerrainObjectsToRemove.Count; i++)
        {
            allEnvironmentTerrainObjects.Remove(environmentTerrainObjectsToRemove[i]);
            DemolitionController.Instance.DemolishObjectDirectly(environmentTerrainObjectsToRemove[i]);
        }
    }

    void BuildOffWorldRoads()
    {
        Vector2 startPosition = Singleton<TrafficController>.Instance.eastVehicleExitPoint.transform.position;
        GameObject tempRoad;
        PlaceableRoad tempPlaceableObject = null;

        int nbrOfRoads;
        if(Singleton<GridController>.Instance.WorldSize.y > 400f)
        {
            nbrOfRoads = 52;
        }
        else
        {
            nbrOfRoads = 60;
        }

        for (int i = 0; i < nbrOfRoads; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                tempRoad = Instantiate(road, new Vector2(startPosition.x + (j * 4), startPosition.y + (i * 4)), road.transform.rotation);
                tempRoad.transform.SetParent(roadFolder);

                tempPlaceableObject = tempRoad.GetComponent<PlaceableRoad>();
                tempPlaceableObject.isFixedObject = true;                
                tempPlaceableObject.isBuilt = true;
                tempPlaceableObject.isNotPlacedByPlayer = true;
                tempPlaceableObject.SetFoundationType(Enums.FoundationType.Asphalt);
                tempPlaceableObject.ChangeToPlaced(false);
            }
        }
        TrafficController.Instance.UpdateAllRoadNodes();
        BuildingController.Instance.UpdateBuilderByType<RoadBuilder, PlaceableRoad>(BuildingController.Instance.cachedRoads.Values.ToList());
    }

    public void BuildRemainingRoads()
    {
        Vector2 startPosition = Singleton<TrafficController>.Instance.eastVehicleExitPoint.transform.position;
        Vector2 secondaryStartPosition = new Vector2(startPosition.x, startPosition.y + 208);
        GameObject tempRoad;
        PlaceableRoad tempPlaceableObject = null;

        int nbrOfRoads;
        if (Singleton<GridController>.Instance.WorldSize.y > 400f)
        {
            nbrOfRoads = 28;
        }
        else
        {
            nbrOfRoads = 60;
        }

        for (int i = 0; i < nbrOfRoads; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                tempRoad = Instantiate(road, new Vector2(secondaryStartPosition.x + (j * 4), secondaryStartPosition.y + (i * 4)), road.transform.rotation);
                tempRoad.transform.SetParent(roadFolder);

                tempPlaceableObject = tempRoad.GetComponent<PlaceableRoad>();                
                tempPlaceableObject.isBuilt = true;
                tempPlaceableObject.isNotPlacedByPlayer = true;
                tempPlaceableObject.SetFoundationType(Enums.FoundationType.Asphalt);
                tempPlaceableObject.ChangeToPlaced(false);
            }
        }

        TrafficController.Instance.UpdateAllRoadNodes();
        BuildingController.Instance.UpdateBuilderByType<RoadBuilder, PlaceableRoad>(BuildingController.Instance.cachedRoads.Values.ToList());
    }

    public void SpawnStarterStructures()
    {
        Vector2 worldSize = GridController.Instance.WorldSize;
        Vector2 worldCenter = new Vector2((GridController.Instance.WorldSize.x / 2f), (GridController.Instance.WorldSize.y / 2f));
        Vector2 worldBottomLeft = new Vector2(worldCenter.x - worldSize.x / 2, worldCenter.y - worldSize.y / 2);


        //DELIVERY SITES
        Vector2 middlePosition = new Vector2(worldCenter.x - 3.5f, 94.5f);

        GameObject tempStartingObject = Instantiate(BuildingController.Instance.GetStructureGameObject(Enums.StructureType.ContractorDeliverySite));
        tempStartingObject.transform.position = middlePosition;
        tempStartingObject.transform.SetParent(FolderController.Instance.GetFolder(Enums.StructureType.ContractorDeliverySite));
        tempStartingObject.transform.eulerAngles = new Vector3(0f, 0f, 90f);

        PlaceableObject plo = tempStartingObject.GetComponent<PlaceableObject>();
        plo.isBuilt = true;
        plo.ChangeToPlaced(false);

        Vector2 rightPosition = new Vector2(worldCenter.x - 3.5f, 110.5f);
        GameObject tempStartingObject2 = Instantiate(BuildingController.Instance.GetStructureGameObject(Enums.StructureType.DeliverySite));
        tempStartingObject2.transform.position = rightPosition;
        tempStartingObject2.transform.SetParent(FolderController.Instance.GetFolder(Enums.StructureType.ContractorDeliverySite));
        tempStartingObject2.transform.eulerAngles = new Vector3(0f, 0f, 90f);

        PlaceableObject plo2 = tempStartingObject2.GetComponent<PlaceableObject>();
        plo2.isBuilt = true;
        plo2.ChangeToPlaced(false);

        BuildingController.Instance.UpdateBuilderByType<RoadBuilder, PlaceableRoad>(BuildingController.Instance.cachedRoads.Values.ToList());
    }

    public int GetCurrentSunAngle()
    {
        return currentSunAngle;
    }

    public void CalculateSunPosition(DateTime dateTime, double latitude, double longitude)
    {
        // Convert to UTC
        dateTime = dateTime.ToUniversalTime();

        // Calculate the julian date
        julianDate = 367 * dateTime.Year -
            (int)((double)(7 * (dateTime.Year + (int)((dateTime.Month + 9) / (double)12))) * 0.25) +
            (int)(275 * dateTime.Month / (double)9) +
            dateTime.Day - 730531.5;

        julianCenturies = julianDate / 36525.0;

        // Calculate the sidereal time
        siderealTimeHours = 6.6974 + 2400.0513 * julianCenturies;

        siderealTimeUT = siderealTimeHours + 1.0027379092558308 * dateTime.TimeOfDay.TotalHours;

        siderealTime = siderealTimeUT * 15 + longitude;

        // Refine to number of days (fractional) to specific time.
        julianDate += dateTime.TimeOfDay.TotalHours / 24.0;
        julianCenturies = julianDate / 36525.0;

        // Calculate solar position
        meanLongitude = CorrectAngle(Deg2Rad * (280.466 + 36000.77 * julianCenturies));
        meanAnomaly = CorrectAngle(Deg2Rad * (357.529 + 35999.05 * julianCenturies));
        equationOfCenter = Deg2Rad * ((1.915 - 0.005 * julianCenturies) * Math.Sin(meanAnomaly) + 0.02 * Math.Sin(2 * meanAnomaly));
        elipticalLongitude = CorrectAngle(meanLongitude + equationOfCenter);
        obliquity = (23.439 - 0.013 * julianCenturies) * Deg2Rad;
        rightAscension = Math.Atan2(Math.Cos(obliquity) * Math.Sin(elipticalLongitude), Math.Cos(elipticalLongitude));
        declination = Math.Asin(Math.Sin(rightAscension) * Math.Sin(obliquity));
        hourAngle = CorrectAngle(siderealTime * Deg2Rad) - rightAscension;

        if (hourAngle > Math.PI)
        {
            hourAngle -= 2 * Math.PI;
        }

        // Calculate sun angles
        altitude = Math.Asin(Math.Sin(latitude * Deg2Rad) * Math.Sin(declination)
            + Math.Cos(latitude * Deg2Rad) * Math.Cos(declination) * Math.Cos(hourAngle));

        // Calculate the azimuth angle
        aziNom = -Math.Sin(hourAngle);
        aziDenom = Math.Tan(declination) * Math.Cos(latitude * Deg2Rad) - Math.Sin(latitude * Deg2Rad) * Math.Cos(hourAngle);
        azimuth = Math.Atan(aziNom / aziDenom);

        if (aziDenom < 0)
        {
            azimuth += Math.PI;
        }
        else if (aziNom < 0)
        {
            azimuth += 2 * Math.PI;
        }

        currentSunAngle = (int)(azimuth * Rad2Deg);        
    }

    /// <summary>
    /// Correct the angle in radians. Make sure it doesn't become negative or greater than 2 * Math.PI
    /// </summary>
    private static double CorrectAngle(double angleInRadians)
    {
        if (angleInRadians < 0)
        {
            return 2 * Math.PI - (Math.Abs(angleInRadians) % (2 * Math.PI));
        }
        else if (angleInRadians > 2 * Math.PI)
        {
            return angleInRadians % (2 * Math.PI);
        }

        return angleInRadians;
    }

    public void StartDrawGrid()
    {
        if (!gridIsDrawing)
        {
            StopDrawGrid();
            StartCoroutine(DrawGridContinously());
            gridIsDrawing = true;
        }
    }

    public void StopDrawGrid()
    {
        StopCoroutine(DrawGridContinously());
        StopAllCoroutines();
        gridIsDrawing = false;

        for (int i = 0; i < gridList.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(gridList[i].gameObject, false);
        }
    }

    private void InstantiateGrid()
    {
        int amountOfGridItems = 0;
        for (int i = -nbrOfGrids; i <= nbrOfGrids; i++)
        {
            for (int j = -nbrOfGrids; j <= nbrOfGrids; j++)
            {
                amountOfGridItems += 1;
            }
        }
        gridList = new SpriteRenderer[amountOfGridItems];

        GameObject tempGrid;
        for (int i = 0; i < amountOfGridItems; i++)
        {            
            tempGrid = Instantiate(grid);
            gridList[i] = tempGrid.GetComponent<SpriteRenderer>();
            Utils.AttemptEnableDisableGameObject(gridList[i].gameObject, false);
            gridList[i].transform.SetParent(gridFolder);
        }
    }

    private IEnumerator DrawGridContinously()
    {
        for (int i = 0; i < gridList.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(gridList[i].gameObject, true);
        }

        Vector2 startPos = Vector2.zero;
        int offset = 4;

        int arrayIndex = 0;

        while (true)
        {
            startPos = CameraController.Instance.GetMousePostionSnapped(offset, new Vector2(4, 4));

            arrayIndex = 0;
            var neutralX = -nbrOfGrids;
            var neutralY = -nbrOfGrids;
            for (int i = (int)startPos.x - nbrOfGrids * offset; i <= (int)startPos.x + nbrOfGrids * offset; i += offset)
            {
                for (int j = (int)startPos.y - nbrOfGrids * offset; j <= (int)startPos.y + nbrOfGrids * offset; j += offset)
                {
                    if (gridList[arrayIndex] != null)
                    {
                        gridList[arrayIndex].transform.position = new Vector3(i + 0.5f, j + 0.5f, 0f);
                        var checkX = neutralX;
                        var checkY = neutralY;

                        //Fix for middle point
                        if (checkX <= 1 && checkX >= -1)
                        {
                            checkX = 2;
                        }

                        if (checkY <= 1 && checkY >= -1)
                        {
                            checkY = 2;
                        }
                        //Fix for middle point end


                        float grad = Mathf.Lerp(1f, -2, (float)(Mathf.Abs(checkX) * Mathf.Abs(checkY)) / (nbrOfGrids * offset));
                        gridList[arrayIndex].color = new Color(0f, 0f, 0f, grad);
                        arrayIndex += 1;
                    }

                    neutralY += 1;
                }
                neutralY = -nbrOfGrids;
                neutralX += 1;
            }

            yield return null;
        }
    }

    public void NotifyMinuteHasPassed()
    {
        if(GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport != null)
        {
            CalculateSunPosition(TimeController.Instance.GetCurrentContinuousTime(), GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.latitude, GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.longitude);
        }        
    }
}
