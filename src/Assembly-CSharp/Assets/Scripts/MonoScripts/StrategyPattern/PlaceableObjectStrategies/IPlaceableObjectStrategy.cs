/*
 * A contract for placing an object over frames, with a callback for repeat placement.
 */
using System;
using System.Collections;
using UnityEngine;

public interface IPlaceableObjectStrategy
{
    IEnumerator PlaceObject(GameObject currentObject, PlaceableObject plo, Action<GameObject, int> repeatPlacementAction);
}
