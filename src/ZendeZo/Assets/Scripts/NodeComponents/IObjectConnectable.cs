/*
 * Contract for objects linked to others by reference ID: connect one, check for an existing link
 * or whether several of a type are allowed, list links and remove one.
 */
using System.Collections.Generic;

public interface IObjectConnectable
{
    bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType);
    bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType);
    void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType);
    List<ConnectedObjectDataPackage> GetConnectedObjects();
    void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove);
}
