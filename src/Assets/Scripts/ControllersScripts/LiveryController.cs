/*
 * Picks a livery prefab for an aircraft from lists set up per aircraft type on this singleton.
 * GetLivery matches by aircraft type and airline name, and "GA" draws a random livery of the type
 * instead. When nothing matches it falls back to GetCleanLivery, which returns the first livery
 * flagged clean, or null if there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LiveryController : Singleton<LiveryController>
{
    /// <summary>
    /// Searched in order: for "GA" only the first entry of a type is used, while name and clean
    /// searches scan every entry of that type.
    /// </summary>
    public List<AirlineLivery> allLiveriesList;

    private void Awake()
    {
        base.Awake();
    }

    public GameObject GetLivery(Enums.AircraftType aircraftType, string airlineName)
    {
        // Only the exact, case-sensitive "GA" takes the random branch, unlike the airline
        // comparison below, which ignores case.
        if (airlineName.Equals("GA")) {
            for (int i = 0; i < allLiveriesList.Count; i++) {
                if (allLiveriesList[i].aircraftType == aircraftType) {
                    return allLiveriesList[i].liveries[Utils.RandomRangeI(0, allLiveriesList[i].liveries.Count-1)];
                }
            }
        }
        else {
            for (int i = 0; i < allLiveriesList.Count; i++) {
                if (allLiveriesList[i].aircraftType == aircraftType) {
                    for (int j = 0; j < allLiveriesList[i].liveries.Count; j++) {
                        // Both names are upper-cased, so "delta" matches "DELTA"; the first match
                        // across the type's entries wins.
                        if (allLiveriesList[i].liveries[j].GetComponent<Livery>().airlineName.ToUpper().Equals(airlineName.ToUpper())) {
                            return allLiveriesList[i].liveries[j];
                        }
                    }
                }
            }
        }
        
        // Default
        return GetCleanLivery(aircraftType);
    }
    public GameObject GetCleanLivery(Enums.AircraftType aircraftType) {
        for (int i = 0; i < allLiveriesList.Count; i++) {
            if (allLiveriesList[i].aircraftType == aircraftType) {
                for (int j = 0; j < allLiveriesList[i].liveries.Count; j++) {
                    if (allLiveriesList[i].liveries[j].GetComponent<Livery>().isClean) {
                        return allLiveriesList[i].liveries[j];
                    }
                }
            }
        }
        // Reached when no entry of this type has a clean livery, so GetLivery returns null too.
        return null;
    }
}

[Serializable]
public class AirlineLivery
{
    public Enums.AircraftType aircraftType;
    public List<GameObject> liveries;
}
