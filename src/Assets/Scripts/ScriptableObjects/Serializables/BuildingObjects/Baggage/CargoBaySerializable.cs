/*
 * Snapshot of a cargo bay for saving. SetObjectForSerializer copies the base placeable fields,
 * then the designated flight IDs, the current loading and unloading flight and vehicle IDs, both
 * progress flags and the contained departure cargo IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CargoBaySerializeable : PlaceableItemSerializable
{
	public List<string> designatedFlightReferenceIDs;
	public string currentLoadingFlightReferenceID;
	public bool loadingInProgress;
	public string currentUnloadingFlightReferenceID;
	public bool unloadingInProgress;
	public List<string> containedDepartureCargoReferenceIDs;
	public string currentLoadingVehicleReferenceID;
	public string currentUnloadingVehicleReferenceID;

	public CargoBaySerializeable() { }

	public void SetObjectForSerializer(CargoBayController cargoBay)
	{
		base.SetObjectForSerializer(cargoBay);
		// The two lists are assigned by reference, so the snapshot and the bay share the same list
		// objects.
		designatedFlightReferenceIDs = cargoBay.designatedFlightReferenceIDs;
		loadingInProgress = cargoBay.loadingInProgress;
		currentLoadingFlightReferenceID = cargoBay.currentLoadingFlightReferenceID;
		unloadingInProgress = cargoBay.unloadingInProgress;
		currentUnloadingFlightReferenceID = cargoBay.currentUnloadingFlightReferenceID;
		containedDepartureCargoReferenceIDs = cargoBay.containedDepartureCargoReferenceIDs;
		currentLoadingVehicleReferenceID = cargoBay.currentLoadingVehicleReferenceID;
		currentUnloadingVehicleReferenceID = cargoBay.currentUnloadingVehicleReferenceID;
	}
}
