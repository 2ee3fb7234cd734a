/*
 * Saves a belt scanner's base placeable data plus its scannerType, which
 * ConveyorBeltScannerController.SetObjectFromSerializer restores before its base load.
 */
using System;

[Serializable]
public class ConveyorBeltScannerControllerSerializable : PlaceableItemSerializable
{
	public Enums.DeliveryContentType scannerType;
	public ConveyorBeltScannerControllerSerializable() { }

	public void SetObjectForSerializer(ConveyorBeltScannerController conveyorBeltScanner)
	{
		base.SetObjectForSerializer(conveyorBeltScanner);
		scannerType = conveyorBeltScanner.scannerType;
	}


}
