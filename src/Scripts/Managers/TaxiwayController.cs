using System.Collections.Generic;
using UnityEngine;
using static Enums;
using System.Linq;
using Nodes;

/// <summary>
/// This class will handle the taxiway network, all taxiway nodes registry
/// </summary>
public class TaxiwayController : MonoBehaviour {

    //  ---------- TRACK VARIABLES AND REFERENCES ---------------

    // The instance reference.
    public static TaxiwayController Instance;

    /// <summary>
    /// The three registries hold at most one entry per 2D position. Adding at a position already
    /// taken is ignored, so the first entry stays until it is removed.
    /// </summary>
    private Dictionary<Vector2, TaxiwayNode> taxiwayNodesList;
    private Dictionary<Vector2, TaxiwayBuilderNode> taxiwayBuilderNodesList;
    public Dictionary<Vector2, TaxiwayNodeAttacher> taxiwayNodeAttacherNodesList;

    /// <summary>
    /// These are scratch fields shared by the lookups below. Each call overwrites them, so read the
    /// return value rather than keeping the field.
    /// </summary>
    private TaxiwayBuilderNode taxiwayBuilderNode;

    private TaxiwayNode taxiwayNode;

    /// <summary>
    /// Awake creates the dictionaries, so any call made before it throws NullReferenceException. A
    /// later instance's Awake replaces Instance.
    /// </summary>
    private void Awake () {

        // Set the instance.
        Instance = this;

        // Make new node lists.
        taxiwayNodesList = new Dictionary<Vector2, TaxiwayNode>();

        taxiwayBuilderNodesList = new Dictionary<Vector2, TaxiwayBuilderNode>();

        taxiwayNodeAttacherNodesList = new Dictionary<Vector2, TaxiwayNodeAttacher>();

    }

    // Get Taxiway Builder Node at position.
    public TaxiwayBuilderNode GetBuilderNodeAtPostion (Vector2 pos) {
        taxiwayBuilderNode = null;
        taxiwayBuilderNodesList.TryGetValue(pos.RoundVectorByValue(0.5f), out taxiwayBuilderNode);
        return taxiwayBuilderNode;
    }

    // Get Taxiway Node Attacher at position
    public TaxiwayNodeAttacher GetNodeAttacherAtPosition (Vector2 pos) {
        TaxiwayNodeAttacher tna = null;
        taxiwayNodeAttacherNodesList.TryGetValue(pos.RoundVectorByValue(0.5f), out tna);
        return tna;
    }

    // Add to taxiway node attacher list.
    public void AddToTaxiwayNodeAttacherList (TaxiwayNodeAttacher tna) {
        // Vector3 converts implicitly to Vector2 here and drops z, so attachers that differ only
        // in z share one key.
        if (!taxiwayNodeAttacherNodesList.ContainsKey(tna.transform.position)) {
            taxiwayNodeAttacherNodesList.Add(tna.transform.position, tna);
        }
    }

    // Toogle taxiway overlay.
    public void ToggleTaxiwayOverlay(bool value) {
        foreach (KeyValuePair<Vector2, TaxiwayNodeAttacher> kvp in taxiwayNodeAttacherNodesList) {
            kvp.Value.ToggleOverlay(value);
        }
    }

    // Remove taxiway node attacher from list.
    public void RemoveTaxiwayNodeAttacher (TaxiwayNodeAttacher tna) {
        if (taxiwayNodeAttacherNodesList.ContainsKey(tna.transform.position)) {
            taxiwayNodeAttacherNodesList.Remove(tna.transform.position);
        }
    }

    // Update all taxiways on the list.
    public void UpdateAllTaxiways () {
        foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {
            kvp.Value.UpdateTaxiwayNode();
        }
    }

    // Search through every taxiway node available for that with the nearest distance from the pos
    public TaxiwayNode SearchForNearest (float refDistance, Vector3 position) {
        // refDistance is both the cut-off and the running best. With <=, a tie goes to the node
        // met later in the dictionary: with a cut-off of 10 and two nodes at 4, the second is
        // returned. Returns null when the registry is empty or nothing lies within the cut-off.
        taxiwayNode = null;

        foreach (KeyValuePair<Vector2, TaxiwayNode> tn in taxiwayNodesList) {
            if (tn.Value != null) {
                float dist = Vector3.Distance(tn.Value.worldPosition, position);
                if (dist <= refDistance) {
                    refDistance = dist;
                    taxiwayNode = tn.Value;
                }
            }
        }
        return taxiwayNode;
    }

    // Get the node at that position or null.
    public TaxiwayNode GetNodeAtPosition (Vector2 pos) {
        taxiwayNode = null;
        // Lookups round the position with RoundVectorByValue(0.5f), while adds store worldPosition
        // as given. A hit needs the stored key to match the rounded form.
        taxiwayNodesList.TryGetValue(pos.RoundVectorByValue(0.5f), out taxiwayNode);
        return taxiwayNode;
    }

    // Returns true if node exist here and false otherwise.
    public bool TaxiwayNodeExist (TaxiwayNode node) {
        if (node == null) {
            return false;
        }
        return taxiwayNodesList.ContainsKey(node.worldPosition);
    }

    // Return an nearest node (or null) for that position. Will consider the World Diagonal for the distance search.
    public TaxiwayNode GetNearestNode (Vector3 position) {
        taxiwayNode = null;
        // Using the world diagonal as the cut-off lets any node inside the world bounds qualify.
        float worldDiagonal = GridController.Instance.WorldDiagonal;            // Well diagonal distance of the world to search for to assert
                                                                                // distance operations

        taxiwayNode = TaxiwayController.Instance.SearchForNearest(worldDiagonal, ((Vector2)position).RoundVectorByValue(0.5f));

        return taxiwayNode;
    }

    // Add to Taxiway Node List.
    public void AddToTaxiwayList (TaxiwayNode tn) {
        // Check for null and if its already in the list.
        if (tn != null && !taxiwayNodesList.ContainsKey(tn.worldPosition)) {
            taxiwayNodesList.Add(tn.worldPosition, tn);
        }
    }

    // Create new Node if it doesnt exist yet and add to list.
    public TaxiwayNode CreateNewNode (Vector3 position, StructureType taxiwayNodeType) {
        TaxiwayNode node = null;
        // An existing node is returned as it is; taxiwayNodeType is not applied to it.
        if (!taxiwayNodesList.ContainsKey(position)) {
            node = new TaxiwayNode(position, taxiwayNodeType);
            AddToTaxiwayList(node);
        } else {
            node = GetNodeAtPosition(position);
        }
        return node;
    }

    // Remove node from list.
    public void RemoveNode (TaxiwayNode tn) {
        if (tn != null) {
            taxiwayNodesList.Remove(tn.worldPosition);
        }
    }

    // Remove from TaxiwayNodeList.
    public void RemoveNodeAtPosition(Vector2 position, StructureType nodeType) {
        taxiwayNode = null;

        taxiwayNodesList.TryGetValue(position.RoundVectorByValue(0.5f), out taxiwayNode);

        // Removes only when the node at that position has the given type; otherwise nothing
        // changes.
        if (taxiwayNode != null && taxiwayNode.structureType == nodeType) {
            RemoveNode(taxiwayNode);
        }
    }

    // Release all nodes with this reference.
    public void ReleaseAllNodes (string referenceId) {
        foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {
            kvp.Value.RemoveFromOccupeeList(referenceId);
        }
    }

    // Release all nodes aircrafts, from all.
    public void ReleaseAllNodes () {
        foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {
            kvp.Value.ClearAllOccupied();
        }
    }

    // Turns the TaxiwayNodeList dictionary into a list and return all items.
    public List<TaxiwayNode> GetTaxiwayNodeList () {
        // Returns a new list, so callers may reorder or trim it without touching the registry; the
        // nodes themselves are shared.
        return taxiwayNodesList.Values.ToList();
    }

    // Get the amount of taxiway nodes registered.
    public int GetTaxiwayNodeCount () {
        return taxiwayNodesList.Count;
    }

    // Clear the taxiway nodes list.
    public void ClearTaxiwayNodesList () {
        taxiwayNodesList.Clear();
    }

    // Truck the ground structure node list.
    public void CleanTaxiwayList () {
        // Removals are collected first, because removing from a Dictionary while enumerating it
        // throws InvalidOperationException.
        List<TaxiwayNode> toRemove = new List<TaxiwayNode>();
        bool isUsed = false;

        // Iterate thought the ground structure node list and check if there are any nodes start or end nodes with it.
        foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {

            // Set is used to false.
            isUsed = false;

            // Check if there is an taxiway or runway node on it position.
            if (GridController.Instance.CheckIfStructureTypeExistOnPos(kvp.Value.worldPosition, StructureType.Taxiway) 
                || GridController.Instance.CheckIfStructureTypeExistOnPos(kvp.Value.worldPosition, StructureType.Runway)) {
                // A node survives only if a Taxiway or Runway structure stands on its position;
                // any other structure type does not keep it.
                isUsed = true;
            }

            // If not found runway or taxiway node for any of the two taxiway nodes, add this node to the remove list.
            if (!isUsed) {
                toRemove.Add(kvp.Value);
            }
        }

        // Remove all the ground structure nodes for the remove list.
        for (int i = 0; i < toRemove.Count; i++) {
            taxiwayNodesList.Remove(toRemove[i].worldPosition);
        }
    }

    // Returns true if an holding point exists on the taxiway network.
    public bool HoldingPointExists () {
        foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {
            if (kvp.Value.isHoldingPoint) {
                return true;
            }
        }
        return false;
    }

    // Searches for a node on the given direction, on the list of taxiway nodes.
    public TaxiwayNode SearchForNode (float maxOffset, DirectionNonCompass direction, TaxiwayNode node) {
        taxiwayNode = null;
        Vector2 pos = Vector2.zero;
        // Steps by TrafficController.globalRoadNodeOffset from 0 up to maxOffset inclusive. The
        // offset must be positive or i never advances. Example: offset 2 with maxOffset 5 checks
        // distances 0, 2 and 4.
        int offset = TrafficController.globalRoadNodeOffset;

        // Loop from current pos to above.
        for (int i = 0; i <= maxOffset; i += offset) {
            // Front is +y, Right +x, Back -y and Left -x. Any other direction finds nothing, and
            // the method returns null.
            switch (direction) {
                case DirectionNonCompass.Front:
                    pos = new Vector2(node.worldPosition.x, node.worldPosition.y + i).RoundVectorByValue(0.5f);
                    taxiwayNode = GetNodeAtPosition(pos);
                    break;

                case DirectionNonCompass.Right:
                    pos = new Vector2(node.worldPosition.x + i, node.worldPosition.y).RoundVectorByValue(0.5f);
                    taxiwayNode = GetNodeAtPosition(pos);
                    break;

                case DirectionNonCompass.Back:
                    pos = new Vector2(node.worldPosition.x, node.worldPosition.y - i).RoundVectorByValue(0.5f);
                    taxiwayNode = GetNodeAtPosition(pos);
                    break;

                case DirectionNonCompass.Left:
                    pos = new Vector2(node.worldPosition.x - i, node.worldPosition.y).RoundVectorByValue(0.5f);
                    taxiwayNode = GetNodeAtPosition(pos);
                    break;
            }

            // If that node exist on the designated direction, return it.
            if (taxiwayNode != null && taxiwayNode != node) {
                return taxiwayNode;

            }
        }
        // Return null if no taxiway nodes are found.
        return null;
    }

    // Add to the Taxiway Builder List.
    public void AddToTaxiwayBuilderList (TaxiwayBuilderNode tbn) {
        if (tbn != null && !taxiwayBuilderNodesList.ContainsKey(tbn.worldPosition)) {
            taxiwayBuilderNodesList.Add(tbn.worldPosition, tbn);
        }
    }

    // Update the look of all taxiways.
    public void UpdateAllTaxiwayBuilders () {
        foreach (KeyValuePair<Vector2, TaxiwayBuilderNode> kvp in taxiwayBuilderNodesList) {
            kvp.Value.UpdatePiece();
        }
    }

    // Update a Range of Taxiway Builders.
    // Used to update around runway.
    public void UpdateListOfTaxiwayBuilders(List<Vector2> positionList) {
        for (int i = 0; i < positionList.Count; i++) {
            // Positions without a builder node are skipped.
            taxiwayBuilderNode = GetBuilderNodeAtPostion(positionList[i].RoundVectorByValue(0.5f));
            if (taxiwayBuilderNode != null) {
                taxiwayBuilderNode.UpdatePiece();
            }
        }
    }

    // Get amount of Taxiway Builder Node Count.
    public int GetTaxiwayBuilderNodeCount() {
        return taxiwayBuilderNodesList.Count;
    }

    // Checks if a TaxiwayBuilder exist based on position.
    public bool TaxiwayBuilderNodeExist (Vector2 pos) {
        // Unlike the other lookups this one does not round, so pos must equal the stored key
        // exactly.
        if (taxiwayBuilderNodesList.ContainsKey(pos)) {
            return true;
        }
        return false;
    }

    // Clear Taxiway Builder List.
    public void ClearTaxiwayBuildersList() {
        taxiwayBuilderNodesList.Clear();
    }

    // Remove from List.
    public void RemoveBuilderNode (TaxiwayBuilderNode tbn) {
        // tbn must not be null; removing a position that is absent does nothing.
        taxiwayBuilderNodesList.Remove(tbn.worldPosition);
    }

    // Remove from Taxiway Builderist at Position.
    public void RemoveBuilderNodeAtPosition(Vector2 pos) {
        taxiwayBuilderNode = null;
        taxiwayBuilderNodesList.TryGetValue(pos.RoundVectorByValue(0.5f), out taxiwayBuilderNode);

        // If node is not null, remove from list.
        if (taxiwayBuilderNode != null) {
            RemoveBuilderNode(taxiwayBuilderNode);
        }
    }

    //  ---------------------------- END ------------------------------

    #region Debugging

    private void OnDrawGizmos () {

        // OnDrawGizmos can run in the editor before Awake, while the dictionaries are still null.
        if (taxiwayNodesList != null) {
            foreach (KeyValuePair<Vector2, TaxiwayNode> kvp in taxiwayNodesList) {


                // A grey full-size cube marks a holding point. Other nodes draw at two-thirds
                // size, green when activated and red otherwise.
                if (kvp.Value.isHoldingPoint) {
                    Gizmos.color = Color.grey;
                    Gizmos.DrawCube(kvp.Value.worldPosition, Vector3.one);
                } else {
                    if (kvp.Value.activated) {
                        Gizmos.color = Color.green;
                    } else {
                        Gizmos.color = Color.red;
                    }
                    Gizmos.DrawCube(kvp.Value.worldPosition, Vector3.one / 1.5f);
                }

                // Show lines between the nodes.
                foreach (TaxiwayNode adjNode in kvp.Value.GetAdjacentTaxiwayNodes()) {
                    Gizmos.color = Color.black;
                    Gizmos.DrawLine(kvp.Value.worldPosition, adjNode.worldPosition);
                }
            }
        }
    }
    #endregion
}
