/*
 * Pairs a connectable object's type with its reference ID so a connection travels as one value.
 */
using UnityEngine;
using static Enums;

public class ConnectedObjectDataPackage
{
	public ConnectableObjectType connectedObjectType;
	public string connectedObjectReferenceID;

	public ConnectedObjectDataPackage(ConnectableObjectType connectedObjectType, string connectedObjectReferenceID)
	{
		this.connectedObjectType = connectedObjectType;
		this.connectedObjectReferenceID = connectedObjectReferenceID;
	}
}
