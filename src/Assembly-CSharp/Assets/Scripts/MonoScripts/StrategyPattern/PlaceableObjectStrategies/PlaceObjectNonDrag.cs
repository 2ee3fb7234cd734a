using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PlacementStrategies
{
    public class PlaceObjectNonDrag : IPlaceableObjectStrategy
    {
        // Vectors
        Vector3[] vectorArray;

        public IEnumerator PlaceObject(GameObject currentObject, PlaceableObject plo, Action<GameObject, int> repeatPlacementAction)
        {
            //Temp Data
            if (currentObject == null)
            {
                yield break;
            }
            // Updated by SetPlacementColors through ref each frame.
            var isLegalPosition = true;

            while (true)
            {
                // Waits a frame at the top of every iteration, so the endless loop runs once per
                // frame instead of blocking.
                yield return null;
                // Player Input handler
                PlacementController.Instance.CheckPlayerInput(plo);

                // If Temp Object is null, stop functions
                if (currentObject == null)
                {
                    yield break;
                }
                // Snaps first, because the border positions and legality below depend on the new
                // position.
                currentObject.transform.position = Singleton<CameraController>.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);

                // If the component borderHandler to check for Terrain is Null, return in order to prevent further errors
                if (plo.boundary == null)
                {
                    // Without a boundary no border positions exist, so placement ends here.
                    PlacementController.Instance.ResetObject(plo);
                    Debug.Log("Add Boundary Handler to object!");
                    yield break;
                }
                // Get array of all adjacent tiles based on objects Collider Boundaries
                vectorArray = plo.boundary.GetAllBorderPositions();

                // Overall placement color handler
                PlacementController.Instance.SetPlacementColors(plo, plo.ObjectCost, ref isLegalPosition, currentObject.transform.position, vectorArray);

                // Player right clicked, cancel any actions/ object builds
                if (Input.GetMouseButtonDown(1))
                {
                    plo.placementInProgress = false;
                    PlacementController.Instance.DisableDragger();
                    PlacementController.Instance.ResetObject(plo);
                    yield break;
                }

                // Handle Left Click Input
                if (Input.GetMouseButtonDown(0))
                {
                    // Check if Left Mouse click was directed over UI -> in which case cancel and return
                    if (Utils.IsMouseOverGameObject())
                    {
                        // A click over UI resets the object but, unlike right-click, keeps this
                        // loop running.
                        PlacementController.Instance.ResetObject(plo);
                        continue;
                    }

                    // Check if position is legal -> if not return
                    if (!PlacementController.Instance.IsHoldingDownControl()
                        && !isLegalPosition)
                    {
                        // Without Control held, an illegal position makes the click do nothing and
                        // keeps the preview active.
                        continue;
                    }

                    // Must be holding control, down
                    if (PlacementController.Instance.IsHoldingDownControl())
                    {
                        // Control-click demolishes instead of building, so legality was not
                        // checked; the flag restarts at true before the next colour pass updates
                        // it through ref.
                        isLegalPosition = true;
                        // Removable objects from every border tile go into one list so demolition
                        // runs as a single call.
                        List<PlaceableObject> allObjects = new List<PlaceableObject>();
                        for (int i = 0; i < vectorArray.Length; i++)
                        {
                            PlacementController.Instance.GetRemovableObjects(plo, vectorArray[i], allObjects);
                        }
                        DemolitionController.Instance.DemolishListOfObjects(allObjects, true);
                    }
                    else
                    {
                        // Place logic
                        PlaceableObject tempPlo = PlacementController.Instance.InstantiateObject(plo, currentObject.transform.position, currentObject.transform.eulerAngles.z);
                        EconomyController.Instance.PayForConstruction(plo.ObjectCost, tempPlo.transform);
                        PlacementController.Instance.StandardPlacementActions();
                        // Road and taxiway updates run one frame after the object is instantiated,
                        // not in the same frame.
                        yield return null;

                        if (plo.affectsRoadNodes)
                        {
                            Singleton<TrafficController>.Instance.UpdateAllRoadNodes();
                            // Only road builders within ten road-node offsets of the placed
                            // position are updated; z is dropped by the Vector2 cast.
                            Singleton<BuildingController>.Instance.UpdateBuildersByTypeAndWithinPos<RoadBuilder, PlaceableStructure>(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.Road),
                                (Vector2)currentObject.transform.position, TrafficController.globalRoadNodeOffset * 10);
                        }

                        // Stand Placement needs special updating, update the taxiway builder of neighnours when a stand is placed
                        if (plo is StandModel)
                        {
                            TaxiwayController.Instance.UpdateAllTaxiwayBuilders();
                        }

                        PlacementController.Instance.performedBuild = false;
                    }
                }
            }
        }
    }
}
