using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A one way passage from the secure zone to the open zone. Each lane has an entry point on the secure side and an exit point on the open side with the same index.
/// </summary>
public class SecurityAreaExitController : PlaceableItem
{
    [Space]
    [Header("--- Security Area Exit ---")]
    public List<Transform> entryPoints;
    public List<Transform> exitPoints;
    public int passingPersons;

    public override void ChangeToPlaced(bool setFolder)
    {
        base.ChangeToPlaced(setFolder);

        Singleton<GridController>.Instance.TryCreateAreaFromItem(this);
    }

    public int GetEntryExitPointIndex()
    {
        return Utils.RandomRangeI(0, Mathf.Min(entryPoints.Count, exitPoints.Count) - 1);
    }

    public Transform GetEntryPointByIndex(int index)
    {
        return entryPoints[index];
    }

    public Transform GetExitPointByIndex(int index)
    {
        return exitPoints[index];
    }
}
