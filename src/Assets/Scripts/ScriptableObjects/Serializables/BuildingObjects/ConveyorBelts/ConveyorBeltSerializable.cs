/*
 * Saves a conveyor belt's node state from its ConveyorBeltNode: operational flag, rotation, type,
 * sorting setting and diverted-cargo flag.
 */
using System;
using Nodes;
using UnityEngine;

[Serializable]
public class ConveyorBeltModelSerializable : InteractionItemSerializable
{
	public bool isOperational;
	public Vector3 beltRotation;
    public Enums.ConveyorBeltNodeType conveyorBeltNodeType;
	public Enums.ConveyorBeltSortingSetting conveyorBeltSortingSetting;
	public bool hasDivertedCargo;

	public ConveyorBeltModelSerializable() { }

	public void SetObjectForSerializer(ConveyorBeltModel conveyorBeltModel)
	{
		base.SetObjectForSerializer(conveyorBeltModel);
		// Saved here, but ConveyorBeltModel.SetObjectFromSerializer sets isOperational to true
		// instead of reading it.
		isOperational = conveyorBeltModel.ConveyorBeltNode.isOperational;
		beltRotation = conveyorBeltModel.ConveyorBeltNode.beltRotation;
        conveyorBeltNodeType = conveyorBeltModel.ConveyorBeltNode.conveyorBeltNodeType;
        // Escalator nodes are written as UndergroundBelt, matching the same remap applied when
        // loading.
        if (conveyorBeltModel.ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator)
            conveyorBeltNodeType = Enums.ConveyorBeltNodeType.UndergroundBelt;
		conveyorBeltSortingSetting = conveyorBeltModel.ConveyorBeltNode.conveyorBeltSortingSetting;
		hasDivertedCargo = conveyorBeltModel.ConveyorBeltNode.hasDivertedCargo;
	}
}
